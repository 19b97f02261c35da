#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Collections.Concurrent;

using GaldaVel.Diagnostics;
using GaldaVel.ComponentModel;
using GaldaVel.Concurrent;
using GaldaVel.Runtime;

#endregion

namespace GaldaVel.ServiceManager
{
    /// <summary>
    /// Represents a provider of services. The servide can be used to check if a service was
    /// registered and get the service.
    /// </summary>
    public class ServiceProvider : SerializableObject, IServiceProvider
    {
        #region Private Vars

        /// <summary>
        /// Type name to service map. Keys ignore case and come from Registration.Implements or from
        /// lookups by assembly-qualified name.
        /// </summary>
        private ConcurrentDictionary<String, Lazy<IService>> _oServiceByTypeName;
        /// <summary>
        /// Services in registration order. Every access locks this list.
        /// </summary>
        private List<IService> _oServices;
        private IServiceManager _oManager;
        private IRegisteredServices _oRegistered;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceManager">The service manager.</param>
        public ServiceProvider(IServiceManager serviceManager)
            : this(serviceManager, default(IRegisteredServices))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceManager">The service manager.</param>
        /// <param name="registered">The service reader.</param>
        public ServiceProvider(
            IServiceManager serviceManager,
            IRegisteredServices registered)
        {
            if (serviceManager == null) 
            {
                throw new ArgumentNullException("serviceManager");
            }

            _oManager = serviceManager;
            // May be null. Then lookups only return services that were registered explicitly, and
            // nothing is created.
            _oRegistered = registered;

            // Create concurrent dictionary (hash table).
            _oServiceByTypeName = new ConcurrentDictionary<String, Lazy<IService>>(
                StringComparer.InvariantCultureIgnoreCase);
            _oServices = new List<IService>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Get all services.
        /// </summary>
        public IService[] Services
        {
            get
            {
                lock (_oServices)
                {
                    // Callers get a copy, so they can iterate while services register or
                    // unregister, because the lock is held only while copying. Changes made later
                    // are not reflected in the array.
                    return _oServices.ToArray();
                }
            }
        }

        /// <summary>
        /// Gets the service for the specified type.
        /// If no service is registered then null is returned.
        /// </summary>
        /// <typeparam name="TService">The type of the service to get.</typeparam>
        /// <returns>The service or null.</returns>
        public TService GetService<TService>() where TService : IService
        {
            // The lookup key is typeof(TService).AssemblyQualifiedName, so Implements entries must
            // use that form to be found directly.
            return this.GetService<TService>(typeof(TService));
        }

        /// <summary>
        /// Gets the service for the specified type.
        /// If no service is registered a instance is created when a service
        /// reader is available. Returns null when no type can be found in the 
        /// service reader for the specified type.
        /// </summary>
        /// <typeparam name="TService">The type of the service to get.</typeparam>
        /// <returns>The service.</returns>
        public TService GetServiceNotNull<TService>() where TService : IService
        {
            TService oResult = this.GetService<TService>(typeof(TService));

            // Thrown after logging, whether the type is neither registered nor in the catalogue,
            // or the catalogue creates nothing for it.
            if (oResult == null)
            {
                using (DiagnosisBlock oBlock = new DiagnosisBlock("Service::GetServiceNotNull"))
                {
                    String sMessage = String.Format(
                        Properties.Resources.ServiceNotFound, typeof(TService).FullName);
                    oBlock.LogCritical(sMessage, LogMessages.Services);

                    throw new InvalidOperationException(sMessage);
                }
            }

            return oResult;
        }

        /// <summary>
        /// Gets the service for the specified type.
        /// If no service is registered a instance is created when a service
        /// reader is available. Returns null when no type can be found in the 
        /// service reader for the specified type.
        /// </summary>
        /// <typeparam name="TService">The type of the service to get.</typeparam>
        /// <returns>The service or null.</returns>
        public TService GetServiceOrNull<TService>() where TService : IService
        {
            return this.GetService<TService>(typeof(TService));
        }

        /// <summary>
        /// Get a service by type.
        /// </summary>
        /// <typeparam name="TService">The service type.</typeparam>
        /// <param name="type">The registered service type.</param>
        /// <returns>The service or null.</returns>
        public TService GetService<TService>(Type type) where TService : IService
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return this.GetService<TService>(type.AssemblyQualifiedName);
        }

        /// <summary>
        /// Get a service by type.
        /// </summary>
        /// <typeparam name="TService">The service type.</typeparam>
        /// <param name="type">The type of the service to get. This type can be found in IServiceReader.</param>
        /// <returns>The service or null.</returns>
        public TService GetService<TService>(String type) where TService : IService
        {
            // An empty string is rejected the same way as null.
            if (String.IsNullOrEmpty(type))
            {
                throw new ArgumentNullException("type");
            }

            return this.OnGetService<TService>(type);
        }

        /// <summary>
        /// Called when a service is requested.
        /// </summary>
        /// <typeparam name="TService">The service type.</typeparam>
        /// <param name="type">The type of the service.</param>
        /// <returns>The service or null.</returns>
        protected virtual TService OnGetService<TService>(String type) where TService : IService
        {
            // Try get the service from the buffer.
            // If not found, call the get service function.
            IService oResult = (IService)_oServiceByTypeName.GetOrAddSafe(type,
                (String _type) =>
                {
                    // A function to get the service. This is called when the type
                    // is not present in the hash table _oServiceByTypeName.

                    IService oService;

                    // This instance was not found or created. Do linear search.
                    foreach (KeyValuePair<String, Lazy<IService>> oKVP in _oServiceByTypeName)
                    {
                        // Entries still being made (this one among them) and cached misses hold
                        // no instance to look at.
                        if (!oKVP.Value.IsValueCreated || oKVP.Value.Value == null)
                            continue;

                        // Reading Value on each Lazy yields the cached instance. This catches a
                        // request for an interface that a registered service implements but did
                        // not list in Implements.
                        foreach (Type oImplementsType in oKVP.Value.Value.GetType().GetInterfaces())
                        {
                            // This comparison is ordinal and case-sensitive, while the dictionary
                            // keys ignore case.
                            if (oImplementsType.AssemblyQualifiedName == _type)
                            {
                                // Found it.
                                return (IService)oKVP.Value.Value;
                            }
                        }
                    }

                    // When there is no catalogue, or the catalogue has no entry for the type name,
                    // the factory returns null, so the caller gets null.
                    oService = default(TService);
                    if (_oRegistered != null)
                    {
                        // Find the component.
                        IRegisteredComponent oComponent = _oRegistered[_type];
                        if (oComponent != null)
                        {
                            oService = _oManager.CreateServiceInstance<TService>(
                                oComponent);
                        }

                        // Result found?.
                        if (oService != null)
                        {
                            // Registering first gives the service its site before StartService
                            // runs. Registration also maps every type name in Implements to this
                            // instance, so later lookups by any of them hit the map directly.
                            RegisterService(oService);
                            oService.StartService();
                        }
                    }

                    return oService;
                });

            // Null stays null. A found service that does not implement TService throws
            // InvalidCastException here.
            return (TService)oResult;
        }   // Get service.

        /// <summary>
        /// Register a service.
        /// </summary>
        /// <param name="service">The service to register.</param>
        public void RegisterService(IService service)
        {
            this.OnRegisterService(service);
        }

        /// <summary>
        /// Called when a service is registered.
        /// </summary>
        /// <param name="service">The service to register.</param>
        protected virtual void OnRegisterService(IService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }

            // Optional check.
            if ((service.Registration.Implements == null) ||
                (service.Registration.Implements.Length == default(Int32)))
            {
                throw new InvalidOperationException(Properties.Resources.ErrorNoInterfaces);
            }

            // Lock to prevent someone else starts requesting things out
            // before the service has been registered.
            lock (_oServices)
            {
                // Register instance.
                _oServices.Add(service);
            }

            // The indexer overwrites existing keys, so if two services list the same type name,
            // the later registration wins that lookup. Both stay in the service list.
            foreach (String sType in service.Registration.Implements)
            {
                // The Lazy only wraps the instance that already exists, so reading Value never
                // creates anything.
                _oServiceByTypeName[sType] = new Lazy<IService>(() => { return service; });
            }

            // Finally set the site.
            if ((service.Site == null) && (service != _oManager))
            {
                service.Site = new ServiceSite(_oManager, service);
            }
        }   // Register service.

        /// <summary>
        /// Unregister a service.
        /// </summary>
        /// <param name="service">The service to unregister.</param>
        public void UnregisterService(IService service)
        {
            this.OnUnregisterService(service);
        }   

        /// <summary>
        /// Called when a service is unregistered.
        /// </summary>
        /// <param name="service">The service to unregister.</param>
        protected virtual void OnUnregisterService(IService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }

            // Search instances in the concurrent dictionary.
            List<String> oIndexList = new List<String>();
            // Keys are matched by reference to the instance, not by the type names in its
            // Registration, so entries added by lookups are removed too. Removal is done in a
            // second pass.
            foreach (KeyValuePair<String, Lazy<IService>> oKVP in _oServiceByTypeName)
            {
                if (oKVP.Value.Value == service)
                {
                    // Add the service to the removal list.
                    oIndexList.Add(oKVP.Key);
                }
            }
            
            // Remove everything.
            Lazy<IService> oResult;
            foreach (String sType in oIndexList)
            {
                // Remove key from the service map.
                _oServiceByTypeName.TryRemove(sType, out oResult);
            }

            // Remove from list.
            lock(_oServices)
            {
                // Only the first occurrence is removed. A service registered twice stays in the
                // list once.
                _oServices.Remove(service);
            }

            // The site is cleared even when the service was never registered.
            service.Site = null;
        }   // Unregister service.

        /// <summary>
        /// Start the provider.
        /// </summary>
        public void Start()
        {
            this.OnStart();
        }

        /// <summary>
        /// Called when the provider is started.
        /// </summary>
        protected virtual void OnStart()
        {
            using (new DiagnosisBlock(
                "ServiceProvider::OnStart",
                DiagnosticsCategory.Service.Default))
            {
                // Optional event hook.
                if (_oRegistered != null)
                {
                    // Removing the handler before adding it keeps a single subscription when Start
                    // is called more than once.
                    _oRegistered.ContentChanged -= Reader_ContentChanged;
                    _oRegistered.ContentChanged += Reader_ContentChanged;
                }

                // At first start all registered services.
                foreach (IService oService in this.Services)
                {
                    oService.StartService();
                }

                // Get all services that must be started when .NET initializes
                // them. Once the get service request is done they will be added
                // to the service map and started as well.
                if (_oRegistered != null)
                {
                    foreach (IRegisteredComponent oComponent in _oRegistered)
                    {
                        if (oComponent.GetStartupMode() ==
                            StartupMode.Startup)
                        {
                            // A component already in the map is returned without being started
                            // again. The result is not needed; the call exists for its side effect
                            // of creating, registering and starting the component.
                            this.GetService<IService>(oComponent.AssemblyQualifiedName);
                        }
                    }
                }
            } // Start diagnosis block.
        }   // On Start.

        /// <summary>
        /// Stops the provider.
        /// </summary>
        public void Stop()
        {
            this.OnStop();
        }   

        /// <summary>
        /// Called when the provider is stopped.
        /// </summary>
        protected virtual void OnStop()
        {
            using (new DiagnosisBlock(
                "ServiceProvider::OnStop",
                DiagnosticsCategory.Service.Default))
            {
                // Services are only stopped. They stay registered and are found by later lookups.
                foreach (IService oService in this.Services)
                {
                    oService.StopService();
                }

                // Optional event hook.
                if (_oRegistered != null)
                {
                    _oRegistered.ContentChanged -= Reader_ContentChanged;
                }
            } // Stop diagnosis block.
        }   

        /// <summary>
        /// Shuts down the provider.
        /// </summary>
        public void Shutdown()
        {
            this.OnShutdown();
        }  

        /// <summary>
        /// Called when the provider is shutdown.
        /// </summary>
        protected virtual void OnShutdown()
        {
            using (new DiagnosisBlock(
                "ServiceProvider::OnShutdown",
                 DiagnosticsCategory.Service.Default))
            {
                // Shutdown leaves services registered and the catalogue subscription in place.
                foreach (IService oService in this.Services)
                {
                    oService.Shutdown();
                }
            } // Shutdown diagnosis block.
        }  

        /// <summary>
        /// Pause the provider.
        /// </summary>
        public void Pause()
        {
            this.OnPause();
        }   

        /// <summary>
        /// Called when the provider is paused.
        /// </summary>
        protected virtual void OnPause()
        {
            using (new DiagnosisBlock(
                "ServiceProvider::OnPause",
                DiagnosticsCategory.Service.Default))
            {
                foreach (IService oService in this.Services)
                {
                    oService.PauseService();
                }
            } // Pause diagnosis block.
        }   

        /// <summary>
        /// Continues a paused provider.
        /// </summary>
        public void Continue()
        {
            this.OnContinue();
        }   

        /// <summary>
        /// Called when the provider is continued.
        /// </summary>
        protected virtual void OnContinue()
        {
            using (new DiagnosisBlock(
                "ServiceProvider::OnContinue",
                DiagnosticsCategory.Service.Default))
            {
                foreach (IService oService in this.Services)
                {
                    oService.ContinueService();
                }
            } // Continue diagnosis block.
        }   

        #endregion

        #region Private Methods

        void Reader_ContentChanged(object sender, EventArgs e)
        {

        }

        #endregion
    }   // Service Provider.
}   // Namespace.
