/*
 * Produces RegisteredComponent descriptions for named types or for every type in an assembly. Each
 * request obtains a cached AppDomain for a folder and creates a TypeInspector through that domain
 * to do the reflection. The results are rebuilt as TComponent instances through CopyFrom.
 * Per-assembly results are cached in a ".settings" file beside the assembly and reused while its
 * write time matches the assembly's. Dispose unloads every domain created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using GaldaVel.Properties;
using GaldaVel.Concurrent;
using GaldaVel.Diagnostics;
using GaldaVel.Runtime;

namespace GaldaVel.ComponentModel
{
    /// <summary>
    /// TComponent must derive from RegisteredComponent and have a parameterless constructor, so
    /// Clone can create instances and fill them with CopyFrom.
    /// </summary>
    public class RegisteredComponentInspector<TComponent> : SerializableObject where TComponent : RegisteredComponent, new()
    {
        private const String InspectionAppDomainName = "SFC_ServiceManager.InspectionDomain";
        private const String AssemblySettingsExtension = ".settings";

        /// <summary>
        /// Keys compare case-insensitively, so C:\Bin and c:\bin share one inspection domain.
        /// </summary>
        private ConcurrentDictionary<String, Lazy<AppDomain>> _oInspectionDomains;

        public RegisteredComponentInspector()
        {
            _oInspectionDomains = new ConcurrentDictionary<String, Lazy<AppDomain>>(StringComparer.InvariantCultureIgnoreCase);
        }

        public TComponent GetRegisteredComponent(String assemblyQualifiedName)
        {
            return GetRegisteredComponent(null, assemblyQualifiedName);
        }

        public TComponent GetRegisteredComponent(String folder, String assemblyQualifiedName)
        {
            // The single name becomes a one-element array. The returned component can still be
            // null when that type could not be resolved, because FindWorker leaves its slot empty.
            var registeredComponents = GetRegisteredComponents(folder, new[] { assemblyQualifiedName });
            if (registeredComponents != null && registeredComponents.Length > 0)
                return registeredComponents[0];
            return null;
        }

        public TComponent[] GetRegisteredComponents(String[] assemblyQualifiedNames)
        {
            return GetRegisteredComponents(null, assemblyQualifiedNames);
        }

        public TComponent[] GetRegisteredComponents(String folder, String[] assemblyQualifiedNames)
        {
            using (new DiagnosisBlock("RegisteredComponentInspector::GetRegisteredComponents", DiagnosticsCategory.Component.Registration))
            {
                using (var validator = new ValidationBlock())
                {
                    validator.IsFolder("folder", folder, true, true);
                    foreach (var assemblyQualifiedName in assemblyQualifiedNames)
                    {
                        validator.IsAssemblyQualifiedName("assemblyQualifiedName", assemblyQualifiedName, false);
                    }
                }

                var registeredComponents = default(TComponent[]);

                // A null or empty folder makes GetAppDomain fall back to the current
                // PrivateBinPath, then to the base directory.
                var appDomain = GetAppDomain(folder);
                var typeToExecuteIn = typeof(TypeInspector);
                var inspector = (TypeInspector)appDomain.CreateInstanceAndUnwrap(typeToExecuteIn.Assembly.FullName, typeToExecuteIn.FullName);
                // Results are copied into new TComponent instances, so the caller holds its own
                // objects.
                registeredComponents = Clone(inspector.Find(assemblyQualifiedNames));
                return registeredComponents;
            }
        }

        public TComponent[] GetRegisteredComponents(String file)
        {
            // An empty implements value makes FilterRegisteredComponents return the list
            // unfiltered.
            return GetRegisteredComponentsSupporting(file, String.Empty);
        }

        public TComponent[] GetRegisteredComponentsSupporting(String file, String implements)
        {
            using (new DiagnosisBlock("RegisteredComponentInspector::GetRegisteredComponentsSupporting", DiagnosticsCategory.Component.Registration))
            {
                using (var validator = new ValidationBlock())
                {
                    validator.IsFile("file", file, true, false);
                }

                TComponent[] registeredComponents = null;

                // Only ".dll" and ".settings" extensions pass; for any other file the method
                // returns null.
                if (IncludeFile(file))
                {
                    // Load the registered component information from the Settings file first.
                    var settingsFilename = file + AssemblySettingsExtension;
                    // For Mail.dll the cache file is Mail.dll.settings. When the given file
                    // already ends in ".settings", no inspection or save happens below.
                    var includesSettingsExtension = (String.Compare(Path.GetExtension(file), AssemblySettingsExtension, true) == 0);
                    // Returns null when the cache is missing or older than the assembly, which
                    // triggers re-inspection.
                    registeredComponents = LoadRegisteredComponentFromSettingsFile(settingsFilename);
                    if (registeredComponents == null && !includesSettingsExtension)
                    {
                        /* 
                         * If the Settings file doesn't exist then create a Settings file. 
                         * However, this Settings file should only be created with a file that does 
                         * not include the Settings extension or non-included file extension as might be the case 
                         * when files are including in a file pattern.
                         */
                        var folder = Path.GetDirectoryName(file);
                        // The domain is chosen by the assembly's own folder, so the assembly can
                        // be probed there.
                        var appDomain = GetAppDomain(folder);
                        var typeToExecuteIn = typeof(TypeInspector);
                        var inspector = (TypeInspector)appDomain.CreateInstanceAndUnwrap(typeToExecuteIn.Assembly.FullName, typeToExecuteIn.FullName);
                        registeredComponents = Clone(inspector.LoadFromAssembly(file));
                        // Nothing is saved when the list is empty, so an assembly with no accepted
                        // types is inspected again on every call.
                        SaveRegisteredComponentsToSettingsFile(registeredComponents, settingsFilename);
                    }
                    // The filter runs after saving, so the cached settings file holds every
                    // component and each call filters by its own implements value.
                    registeredComponents = FilterRegisteredComponents(registeredComponents, implements);
                }

                return registeredComponents;
            }
        }

        private TComponent[] Clone(IRegisteredComponent[] source)
        {
            // The output keeps the input's length and order, and null entries stay null, so
            // positions still line up with the requested names. A null source yields an empty
            // array.
            var destination = new TComponent[(source == null ? 0 : source.Length)];
            if (source != null)
            {
                var i = 0;
                foreach (var sourceComponent in source)
                {
                    if (sourceComponent == null)
                    {
                        destination[i++] = null;
                        continue;
                    }
                    var component = new TComponent();
                    component.CopyFrom(sourceComponent);
                    destination[i++] = component;
                }
            }
            return destination;
        }

        private TComponent[] FilterRegisteredComponents(TComponent[] components, String implements)
        {
            /*
             * If no implements was specified then return the components list as is.
             */
            if (String.IsNullOrEmpty(implements) || components == null || components.Length == 0)
                return components;

            var filtered = new List<TComponent>();
            foreach (var component in components)
            {
                var match = false;
                foreach (var implement in component.Implements)
                {
                    // Whole-string, case-insensitive comparison, so a match needs the complete
                    // assembly-qualified name of the class or of one of its interfaces.
                    if (String.Compare(implement, implements, true) == 0)
                    {
                        match = true;
                        break;
                    }
                }
                if (match)
                    filtered.Add(component);
            }
            return filtered.ToArray();
        }

        private TComponent[] LoadRegisteredComponentFromSettingsFile(String settingsFilename)
        {
            if (File.Exists(settingsFilename))
            {
                Boolean upToDate;
                var registeredComponents = RegisteredComponent.Load<TComponent>(settingsFilename, out upToDate);
                // A stale file is ignored, so the caller rebuilds it from the assembly.
                if (upToDate)
                    return registeredComponents;
            }
            return null;
        }

        private void SaveRegisteredComponentsToSettingsFile(TComponent[] components, String filename)
        {
            // Save stamps from components[0], so only a non-empty list is written.
            if (components != null && components.Length > 0)
                RegisteredComponent.Save<TComponent>(components, filename);
        }

        private AppDomain GetAppDomain(String folder)
        {
            // Fallback order for the folder: caller's value, then the current PrivateBinPath, then
            // the base directory.
            var baseFolder = AppDomain.CurrentDomain.BaseDirectory;
            if (String.IsNullOrEmpty(folder))
            {
                folder = AppDomain.CurrentDomain.SetupInformation.PrivateBinPath;
                if (String.IsNullOrEmpty(folder))
                    folder = baseFolder;
            }

            return _oInspectionDomains.GetOrAddSafe(folder, _folder =>
            {
                var setup = new AppDomainSetup();
                setup.ApplicationName = InspectionAppDomainName;
                // All domains share the current ApplicationBase and configuration file; only
                // PrivateBinPath varies, giving each folder its own probing path.
                setup.ApplicationBase = baseFolder;
                setup.PrivateBinPath = _folder;
                // Shadow copying makes the domain load copies of assemblies, leaving the originals
                // in the folder unlocked.
                setup.ShadowCopyFiles = "true";
                setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

                return AppDomain.CreateDomain(InspectionAppDomainName, null, setup);                
            });
        }

        private void DisposeInspectionDomains()
        {
            foreach (var appDomain in _oInspectionDomains.Values)
            {
                // Unloads each cached domain; the cache is then cleared so later calls create
                // fresh ones.
                AppDomain.Unload(appDomain.Value);
            }
            _oInspectionDomains.Clear();
        }

        private Boolean IncludeFile(String file)
        {
            /*
             * Return TRUE to include the assembly or settings in the inspection process.
             * Returning FALSE will exclude the assembly from the inspection process.
             * By default, all ".dll" and ".settings" file extensions are included in 
             * the inspection process.
             */
            var extension = Path.GetExtension(file);
            // The comparison is case-sensitive, so "Mail.DLL" is excluded.
            return (String.Compare(extension, ".dll") == 0) || (String.Compare(extension, AssemblySettingsExtension) == 0);
        }

        private static Boolean IncludeType(Type type)
        {
            /*
             * Return TRUE to include the type in the inspection process and be added to the 
             * registered component settings.  Returning FALSE will exclude the 
             * type from both the inspection process and the registered component settings.
             */
            return (type != null);
        }
        
        private class TypeInspector : SerializableObject
        {
            public TypeInspector()
            {
            }

            public TComponent[] Find(String[] assemblyQualifiedNames)
            {
                return FindWorker(assemblyQualifiedNames);
            }

            public static TComponent[] FindWorker(String[] assemblyQualifiedNames)
            {
                // One slot per requested name. A slot stays null when the name does not resolve or
                // LoadFromType returns false.
                var registeredComponents = new TComponent[assemblyQualifiedNames.Length];

                for (int i = 0; i < assemblyQualifiedNames.Length; i++)
                {
                    using (var diagnosis = new DiagnosisBlock("TypeInspector::FindWorker", DiagnosticsCategory.Component.Registration))
                    {
                        // Get the type
                        var assemblyQualifiedName = assemblyQualifiedNames[i];
                        // This overload returns null rather than throwing for an unknown name; the
                        // name is logged and then skipped, because IncludeType rejects null.
                        var type = Type.GetType(assemblyQualifiedName);
                        if (type == null)
                            diagnosis.LogError(null, String.Format(Resources.ErrorLoadAssembly, assemblyQualifiedName));
                        if (IncludeType(type))
                        {
                            var registeredComponent = new TComponent();
                            if (registeredComponent.LoadFromType(type))
                                registeredComponents[i] = registeredComponent;
                        }
                    }
                }

                return registeredComponents;
            }
            
            public TComponent[] LoadFromAssembly(String file)
            {
                return LoadFromAssemblyWorker(file);
            }

            public static TComponent[] LoadFromAssemblyWorker(String file)
            {
                // Get the assembly
                var assemblyName = AssemblyName.GetAssemblyName(file);
                // The assembly identity is read from the file and then loaded by name, so the load
                // follows this domain's probing paths.
                var assembly = Assembly.Load(assemblyName);

                // Load types as registered components
                var registeredComponents = new ConcurrentBag<TComponent>();
                // Types are inspected in parallel into a ConcurrentBag, so the order of the
                // returned array need not follow GetTypes.
                Parallel.ForEach(assembly.GetTypes(), (type) =>
                {
                    using (new DiagnosisBlock("TypeInspector::LoadFromAssemblyWorker", DiagnosticsCategory.Component.Registration))
                    {
                        if (IncludeType(type))
                        {
                            var registeredComponent = new TComponent();
                            if (registeredComponent.LoadFromType(type))
                                registeredComponents.Add(registeredComponent);
                        }
                    }
                });

                return registeredComponents.ToArray();
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            // Inspection domains are unloaded before the base class disposes.
            DisposeInspectionDomains();
            base.Dispose(disposing);
        }
    }
}
