/*
 * Checks LoadedAssemblyResolver.Resolve, an AssemblyResolve handler that returns an assembly
 * already loaded in the domain only when the requested name equals its full name; a bare short
 * name such as "mscorlib" gives null.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Sage.EvtaTra;
using Xunit;

namespace Tests.SmallParts
{
    public class ResolverTests
    {
        [Fact]
        public void LoadedAssembliesResolveByTheirExactFullName()
        {
            Assert.Same(typeof(object).Assembly, LoadedAssemblyResolver.Resolve(null, new ResolveEventArgs(typeof(object).Assembly.FullName)));
            Assert.Null(LoadedAssemblyResolver.Resolve(null, new ResolveEventArgs("mscorlib")));

            // A run-only dynamic assembly cannot be found by Assembly.Load until the handler is
            // attached, which shows that the resolver is what finds it.
            var built = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("ResolverProbe"), AssemblyBuilderAccess.Run);
            Assert.Throws<FileNotFoundException>(() => Assembly.Load(built.FullName));
            AppDomain.CurrentDomain.AssemblyResolve += LoadedAssemblyResolver.Resolve;
            try
            {
                Assert.Same(built, Assembly.Load(built.FullName));
            }
            finally
            {
                // Detaching in finally keeps the handler from serving other tests that run in the
                // same domain.
                AppDomain.CurrentDomain.AssemblyResolve -= LoadedAssemblyResolver.Resolve;
            }
        }
    }
}
