using System;
using Sage.EvtaTra;

namespace Examples
{
    /// <summary>
    /// resolve NAME: asks the resolver for an assembly by its full name, as an AssemblyResolve handler would be asked.
    /// </summary>
    public static class ResolveExample
    {
        public static void Run(string[] args)
        {
            var name = args.Length > 0 ? args[0] : typeof(object).Assembly.FullName;
            AppDomain.CurrentDomain.AssemblyResolve += LoadedAssemblyResolver.Resolve;
            var assembly = LoadedAssemblyResolver.Resolve(AppDomain.CurrentDomain, new ResolveEventArgs(name));
            Console.WriteLine(assembly == null ? "not loaded: " + name : "resolved: " + assembly.FullName + " from " + assembly.Location);
            AppDomain.CurrentDomain.AssemblyResolve -= LoadedAssemblyResolver.Resolve;
        }
    }
}
