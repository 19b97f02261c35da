using System;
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
            AppDomain.CurrentDomain.AssemblyResolve += LoadedAssemblyResolver.Resolve;
            AppDomain.CurrentDomain.AssemblyResolve -= LoadedAssemblyResolver.Resolve;
        }
    }
}
