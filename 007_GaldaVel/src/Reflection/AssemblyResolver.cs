/*
 * Hooks the AssemblyResolve event of an application domain when constructed and unhooks it on
 * Dispose, so resolving lasts only between the two. Each failed lookup is answered by probing the
 * startup folder for the simple name with .dll, then .exe.
 */
using System;
using System.IO;
using System.Reflection;
using GaldaVel.Runtime;

namespace GaldaVel.Reflection
{
    /// <summary>
    /// While alive, resolves the assemblies that an application domain (null: the current one) cannot find by
    /// loading <c>&lt;startupPath&gt;/&lt;simple name&gt;.dll</c> or <c>.exe</c>, if present.
    /// </summary>
    public sealed class AssemblyResolver : SerializableObject
    {
        private AppDomain _oAppDomain;
        private readonly string _sStartupPath;

        public AssemblyResolver(AppDomain appDomain, string startupPath)
        {
            // A null domain means the current one; while hooked, the domain's event keeps this
            // instance reachable.
            _oAppDomain = appDomain ?? AppDomain.CurrentDomain;
            _sStartupPath = startupPath;
            _oAppDomain.AssemblyResolve += AppDomain_AssemblyResolve;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _oAppDomain != null)
            {
                _oAppDomain.AssemblyResolve -= AppDomain_AssemblyResolve;
                _oAppDomain = null;
            }

            base.Dispose(disposing);
        }

        private Assembly AppDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (String.IsNullOrEmpty(_sStartupPath))
                return null;

            var name = new AssemblyName(args.Name).Name;
            foreach (var extension in new[] { ".dll", ".exe" })
            {
                var path = Path.Combine(_sStartupPath, name + extension);
                if (File.Exists(path))
                    return Assembly.LoadFrom(path);
            }

            // No file was found, or there is no startup path; null supplies no assembly, so the
            // load fails unless another handler returns one.
            return null;
        }
    }
}
