/*
 * Holds an assembly-resolve request and reports whether a loaded assembly's full name exactly
 * matches the requested name.
 */
using System;
using System.Reflection;

namespace Sage.EvtaTra
{
    class AssemblyNameMatchPredicate
    {
        private ResolveEventArgs m_args;

        public AssemblyNameMatchPredicate(ResolveEventArgs args)
        {
            m_args = args;
        }

        public bool CompareAssemblyName(Assembly loadedAssembly)
        {
            // String equality is ordinal and case-sensitive, so any difference in version, culture
            // or key token returns false.
            return loadedAssembly.FullName == m_args.Name;
        }
    }
}
