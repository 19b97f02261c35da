/*
 * Checks that ClientPluginManager scans a folder for plug-in types, caches what it finds and
 * rescans once an assembly in that folder changes. The test copies the sample plug-in assembly
 * into a fresh temp folder, next to a file that is not an assembly. It then checks that repeated
 * calls return the same collection and that a new collection appears after the assembly is
 * rewritten. A folder that does not exist is refused when the manager is constructed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Sage.IntegratedPayments.Client.Integration;
using Xunit;

namespace Tests.SmallParts
{
    public class PluginTests
    {
        [Fact]
        public void PlugInsAreFoundCachedAndRescannedAfterAChange()
        {
            // A GUID in the folder name gives each run its own empty folder, so no earlier run's
            // files are scanned.
            var folder = Path.Combine(Path.GetTempPath(), "plugins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var dll = Path.Combine(folder, "PluginSample.dll");
            File.Copy(typeof(PluginSample.SamplePlugIn).Assembly.Location, dll);
            // The scan must skip files that fail to load as assemblies, because the assertion
            // below expects exactly one plug-in.
            File.WriteAllText(Path.Combine(folder, "junk.dll"), "not an assembly");
            using (var manager = new ClientPluginManager(folder))
            {
                var first = manager.GetPlugins(CancellationToken.None);
                Assert.Equal("PluginSample.SamplePlugIn", Assert.Single(first).GetType().FullName);
                // Assert.Same checks that both calls return the same object, so the second call
                // must return the cache rather than scanning again.
                Assert.Same(first, manager.GetPlugins(CancellationToken.None));
                Assert.Single(manager.GetPluginsAsync(CancellationToken.None).Result);

                // Writing the same bytes back changes the file without changing its contents,
                // which is enough to trigger the rescan.
                File.WriteAllBytes(dll, File.ReadAllBytes(dll));
                var watch = Stopwatch.StartNew();
                // The loop polls every 100 ms for up to 10 s, so the rescan does not have to
                // happen during the write itself.
                while (ReferenceEquals(first, manager.GetPlugins(CancellationToken.None)) && watch.ElapsedMilliseconds < 10000)
                    Thread.Sleep(100);
                Assert.NotSame(first, manager.GetPlugins(CancellationToken.None));
            }

            Assert.Throws<ArgumentException>(() => new ClientPluginManager(Path.Combine(folder, "missing")));
        }
    }
}
