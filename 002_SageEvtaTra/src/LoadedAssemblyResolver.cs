using System;
using System.Reflection;

namespace Sage.EvtaTra
{
    /// <summary>
    /// Answers an assembly resolve event with an assembly of the current domain that is already loaded under
    /// exactly the requested name; register it with <c>AppDomain.AssemblyResolve</c>.
    /// </summary>
    public static class LoadedAssemblyResolver
    {
        public static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            return Array.Find(AppDomain.CurrentDomain.GetAssemblies(), new AssemblyNameMatchPredicate(args).CompareAssemblyName);
        }
    }
}
