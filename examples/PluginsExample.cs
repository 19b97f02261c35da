using System;
using System.Threading;
using Sage.IntegratedPayments.Client.Integration;

namespace Examples
{
    /// <summary>
    /// plugins FOLDER: lists the plug-ins found in the DLLs of an absolute folder.
    /// </summary>
    public static class PluginsExample
    {
        public static void Run(string[] args)
        {
            using (var manager = new ClientPluginManager(System.IO.Path.GetFullPath(args.Length > 0 ? args[0] : ".")))
            {
                var plugins = manager.GetPlugins(CancellationToken.None);
                Console.WriteLine("{0} plug-in(s)", plugins.Length);
                foreach (var plugin in plugins)
                    Console.WriteLine(plugin.GetType().AssemblyQualifiedName);
            }
        }
    }
}
