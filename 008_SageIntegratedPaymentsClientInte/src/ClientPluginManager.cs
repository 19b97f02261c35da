namespace Sage.IntegratedPayments.Client.Integration
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using Sage.IntegratedPayments.Client.Model.Plugin;

    /// <summary>
    /// An extendable plug-in manager.
    /// </summary>
    public class ClientPluginManager : IDisposable
    {
        /// <summary>
        /// The match pattern for selecting plug in assemblies.
        /// </summary>
        private const string MatchPattern = "*.dll";

        /// <summary>
        /// Stores the plug in directory.
        /// </summary>
        private string _pluginPath;

        /// <summary>
        /// Stores the plug ins that have been broken down from the assembly/s.
        /// </summary>
        private ISIPSClientPlugIn[] _plugins;

        /// <summary>
        /// Maintines a watch on the directory so that when updates to the plug-in assemblies happen at run time there
        /// is no need to restart the application.
        /// </summary>
        private FileSystemWatcher _watcher;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientPluginManager"/> class.
        /// </summary>
        /// <param name="pluginPath">
        /// Contains the path to the plug-ins.
        /// </param>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the directory doesn't exist.
        /// </exception>
        public ClientPluginManager(string pluginPath)
        {
            // A null or empty path fails this check too and ends in the ArgumentException.
            if (!Directory.Exists(pluginPath))
            {
                throw new ArgumentException("pluginPath");
            }

            this._pluginPath = pluginPath;
            this._plugins = null;
        }

        /// <summary>
        /// Starts the plug-in walker task.
        /// </summary>
        /// <param name="cancelToken">
        /// Contains the cancellation token.
        /// </param>
        /// <returns>
        /// The task result is the plug-in array.
        /// </returns>
        public Task<ISIPSClientPlugIn[]> GetPluginsAsync(CancellationToken cancelToken)
        {
            // GetPlugins checks the token only between files, and the token isn't passed to
            // StartNew. A token that is cancelled before the scan starts therefore yields a
            // completed task with an empty array, not a cancelled task.
            return Task.Factory.StartNew(() =>
            {
                return this.GetPlugins(cancelToken);
            });
        }

        /// <summary>
        /// Parses the plug-in directory for DLLs that are plug-ins.
        /// </summary>
        /// <param name="cancelToken">
        /// Contains the cancellation token.
        /// </param>
        /// <returns>
        /// Contains the plug-ins contained within the packages.
        /// </returns>
        public ISIPSClientPlugIn[] GetPlugins(CancellationToken cancelToken)
        {
            // The lock on the instance also serialises scans from GetPluginsAsync and GetPlugins.
            lock (this)
            {
                // no plug-ins...then fall into it
                if (this._plugins == null)
                {
                    // Watch for changes...
                    if (this._watcher == null)
                    {
                        // The watcher is created on the first scan only and reused afterwards.
                        // Only changes to top-level "*.dll" files reset the cache.
                        this._watcher = new FileSystemWatcher(this._pluginPath, MatchPattern);
                        this._watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite
                            | NotifyFilters.CreationTime;
                        // Only Changed is handled. Creating, deleting or renaming a library raises
                        // other events, so those don't reset the cache.
                        this._watcher.Changed += this._watcher_Changed;
                        this._watcher.EnableRaisingEvents = true;
                    }

                    // Runs under the lock, so concurrent callers wait for one scan and then share
                    // the same cached array. A cancelled scan returns its partial result without
                    // caching it.
                    var result = this.GetPluginsWorker(cancelToken);
                    if (cancelToken.IsCancellationRequested)
                    {
                        return result;
                    }

                    this._plugins = result;
                }

                return this._plugins;
            }
        }

        /// <summary>
        /// Does the plug-in parsing work.
        /// </summary>
        /// <param name="cancelToken">
        /// Contains the cancellation token.
        /// </param>
        /// <returns>
        /// Contains the plug-in list.
        /// </returns>
        private ISIPSClientPlugIn[] GetPluginsWorker(CancellationToken cancelToken)
        {
            var ret = new List<ISIPSClientPlugIn>();
            // Only the top level of the folder is scanned, so libraries in subfolders are never
            // loaded.
            foreach (string file in Directory.EnumerateFiles(this._pluginPath, MatchPattern, 
                SearchOption.TopDirectoryOnly))
            {
                if (cancelToken.IsCancellationRequested)
                {
                    break;
                }

                try
                {
                    // Any failure for a file, whether it won't load, an export lookup fails or a
                    // constructor throws, is swallowed below, and the scan moves on to the next
                    // file. Add-ons already created from an earlier type in the same file stay in
                    // the list.
                    var assembly = Assembly.LoadFile(file);
                    foreach (Type type in assembly.GetExportedTypes())
                    {
                        if (typeof(ISIPSClientPlugIn).IsAssignableFrom(type) && !type.IsAbstract)
                        {
                            // The plug-in type needs a public parameterless constructor. The
                            // interface itself and abstract types are assignable too, so they
                            // are skipped.
                            var plugin = Activator.CreateInstance(type) as ISIPSClientPlugIn;
                            if (plugin != null)
                            {
                                ret.Add(plugin);
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Watchs for assemblies to change.
        /// </summary>
        /// <param name="sender">The object sender.</param>
        /// <param name="e">The file breadcrumb trail.</param>
        private void _watcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Clearing the cache makes the next GetPlugins call rescan the whole folder.
            // Assemblies already loaded stay in the application domain.
            this._plugins = null;
        }

        /// <summary>
        /// Standard <see cref="IDisposable"/> pattern.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Performs object cleanup.
        /// </summary>
        /// <param name="disposing">
        /// Contains whether we are managed resources or unmanaged.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // cleanup all managed resources.
            if (this._watcher != null)
            {
                // The handler is detached before the watcher is disposed, so late events can't
                // clear the cache after cleanup.
                this._watcher.Changed -= this._watcher_Changed;
                this._watcher.EnableRaisingEvents = false;
                this._watcher.Dispose();
                this._watcher = null;
            }
        }
    }
}
