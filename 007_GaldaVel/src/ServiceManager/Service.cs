using System;
using System.Threading;
using GaldaVel;
using GaldaVel.ComponentModel;
using GaldaVel.Diagnostics;
using GaldaVel.Properties;
using GaldaVel.Threading;

namespace GaldaVel.ServiceManager {
    /// <summary>
    /// This class provides the base implementation for all global services,
    /// local services and non rental services.
    /// </summary>
    public abstract class Service: Component, IService {
        private IServiceSite _oSite;
        private IServiceManager _oManager;
        private RegisteredServices _oRegisteredServices;
        private ServiceProvider _oServiceProvider;
        private SafeLock _oLock;

        #region Constructors
        internal Service(): this((IRegisteredComponentsReader)null) {
        }

        internal Service(IRegisteredComponentsReader registeredServiceReader) {
            Initialise();

            if (registeredServiceReader != null) {
                _oRegisteredServices = new RegisteredServices(registeredServiceReader);
            }
        }


        /// <summary>
        /// Constructor for local instances of services.
        /// </summary>
        /// <param name="serviceManager">This must be an instance of the server service manager.</param>
        protected Service(IServiceManager serviceManager): this(serviceManager, null) {
        }

        protected Service(IServiceManager serviceManager, IRegisteredComponentsReader registeredServiceReader) {
            if (serviceManager == null) {
                throw new ArgumentNullException("serviceManager");
            }

            Initialise();

            // The registered services must exist before Manager is assigned, because the setter
            // passes them to the new service provider.
            if (registeredServiceReader != null) {
                _oRegisteredServices = new RegisteredServices(registeredServiceReader);
            }

            // Assigning Manager also creates the local service provider.
            Manager = serviceManager;
        }

        private void Initialise() {
            // Both constructor paths call this, so the lock used by OnGetService always exists.
            _oLock = new SafeLock();
        }
        #endregion

        #region IServiceProvider Members
        /// <summary>
        /// Return an instance of any service.
        /// </summary>
        /// <typeparam name="TService">The service type is used to find the instance.</typeparam>
        /// <returns>A service or null.</returns>
        public TService GetService<TService>() where TService: IService {
            return GetService<TService>(typeof(TService));
        }


        /// <summary>
        /// Unlike GetService, this never returns null. A missing service is logged and raises
        /// InvalidOperationException.
        /// </summary>
        public TService GetServiceNotNull<TService>() where TService: IService {
            TService oInstance = GetService<TService>(typeof(TService));

            if (oInstance == null) {
                using (DiagnosisBlock oBlock = new DiagnosisBlock("Service::GetServiceNotNull")) {
                    // The message holds the requested type's full name, and it is logged as
                    // critical before the exception is thrown.
                    string sError = string.Format(Resources.ServiceNotFound, typeof(TService).FullName);
                    oBlock.LogCritical(sError);
                    throw new InvalidOperationException(sError);
                }
            }

            return oInstance;
        }

        /// <summary>
        /// Same lookup as GetService&lt;TService&gt;(); the name only makes clear to callers that
        /// null may come back.
        /// </summary>
        public TService GetServiceOrNull<TService>() where TService: IService {
            return GetService<TService>(typeof(TService));
        }

        /// <summary>
        /// Obtain an instance of a service using the specified type.
        /// </summary>
        /// <typeparam name="TService">This specifies the target service of the return value.</typeparam>
        /// <param name="type">The type used to find the instance.</param>
        /// <returns>The service instance requested or null if not found.</returns>
        public TService GetService<TService>(Type type) where TService: IService {
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            // The type's assembly-qualified name is the key used for every lookup.
            return OnGetService<TService>(type.AssemblyQualifiedName);
        }

        /// <summary>
        /// Obtain an instance of a service using the specified type.
        /// </summary>
        /// <typeparam name="TService">This specifies the target service of the return value.</typeparam>
        /// <param name="type">The type used to find the instance.</param>
        /// <returns>The service instance requested or null if not found.</returns>
        public TService GetService<TService>(string type) where TService: IService {
            // An empty string is rejected the same way as null, with ArgumentNullException.
            if (string.IsNullOrEmpty(type)) {
                throw new ArgumentNullException("type");
            }

            return OnGetService<TService>(type);
        }
        #endregion

        #region Public Properties
        public IRegisteredServices RegisteredServices {
            get {
                return _oRegisteredServices;
            }
        }

        /// <summary>
        /// Gets the service site instance.
        /// </summary>
        public IServiceSite Site {
            get {
                return _oSite;
            }

            set {
                // OnSiteChanged fires only when a different reference is assigned; setting the
                // same site again does nothing.
                if (_oSite != value) {
                    _oSite = value;
                    OnSiteChanged();
                }
            }
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// Gets the service manager.
        /// </summary>
        public IServiceManager Manager {
            get {
                return _oManager;
            }

            internal set {
                // The provider is rebuilt only when the manager actually changes. A null manager
                // leaves any existing provider in place.
                if (_oManager != value) {
                    _oManager = value;

                    if (_oManager != null) {
                        // The provider takes the registered services that exist at the moment the
                        // manager is set.
                        _oServiceProvider = new ServiceProvider(_oManager, _oRegisteredServices);
                    }
                }
            }
        }
        #endregion

        #region Virtual Methods
        /// <summary>
        /// This method is invoked when the service site is changed.
        /// </summary>
        protected virtual void OnSiteChanged() {
        }

        /// <summary>
        /// This method is invoked when requesting an instance of a service.
        /// This method will firstly check the service provider for an instance, if 
        /// none is found it will ask the service site for one.  On failure of 
        /// finding the service instance it will check again within a lock.  
        /// Finally it will invoke the 'OnServiceNotFound' method and return whatever it returns.
        /// </summary>
        /// <typeparam name="TService">The requested service type.</typeparam>
        /// <param name="type">The requested service type.</param>
        /// <returns>An service object of the requested type or null.</returns>
        protected virtual TService OnGetService<TService>(string type) where TService: IService {
            // The first lookup runs without the lock so the common hit path never blocks; only a
            // miss pays for the lock.
            TService oService = GetServiceWorker<TService>(type);

            if (oService == null) {
                bool lockTaken = false;
                SafeLock oLock = null;

                try {
                    // The lock object is copied to a local so the finally block exits the same
                    // object it entered. The lockTaken flag makes sure Exit runs only when Enter
                    // actually acquired the lock.
                    System.Threading.Monitor.Enter(oLock = _oLock, ref lockTaken);
                    // A second lookup under the lock catches a service that another thread
                    // registered between the first miss and taking the lock.
                    oService = GetServiceWorker<TService>(type);

                    if (oService == null) {
              	        // OnServiceNotFound runs while the lock is held, so two threads that miss
              	        // at once cannot both run it for the same request.
              	        oService = OnServiceNotFound<TService>(type);
                    }

                    return oService;
                }
                finally {
                    if (lockTaken) System.Threading.Monitor.Exit(oLock);
                }
            }

            return oService;
        }

        private TService GetServiceWorker<TService>(string type) where TService: IService {
            // The local provider is searched before the site, so a locally registered service
            // hides one of the same type offered by the site. Manager must have been set before
            // any lookup, because the provider is only created in the Manager setter.
            TService oService = _oServiceProvider.GetService<TService>(type);

            if (oService == null) { 
                if (_oSite != null) {
                    oService = ((IServiceProvider)_oSite).GetService<TService>(type);
                }
            }

            return oService;
        }

        /// <summary>
        /// This is invoked before the OnStart method and will create instances of the 
        /// global and local registered services listed in the services attributes.
        /// Once the services are created the corrosponding virtual method is invoked so
        /// that the relevant service(s) can be registered.
        /// </summary>
        protected override void OnBeforeStart() {
            // The attributes are read with inherit set to true, so service attributes declared on
            // base classes are also created here.
            ServiceAttribute[] aoServiceAttributes = (ServiceAttribute[])this.GetType().GetCustomAttributes(typeof(ServiceAttribute), true);

            // Initialize the registered services specified in the attributes.
            if (aoServiceAttributes.Length > 0) {
                using (RegisteredComponentInspector<RegisteredService> oReader = new RegisteredComponentInspector<RegisteredService>()) {
                    string[] asTypes = new string[aoServiceAttributes.Length];

                    for (int nIndex = 0; nIndex < aoServiceAttributes.Length; nIndex++) {
                        asTypes[nIndex] = aoServiceAttributes[nIndex].AssemblyQualifiedName;
                    }

                    // The result is indexed in step with the attribute array, so the reader must
                    // return one entry per requested type, in the same order.
                    RegisteredService[] aoRegisteredServices = oReader.GetRegisteredComponents(asTypes);

                    for (int nIndex = 0; nIndex < aoServiceAttributes.Length; nIndex++) {
                        // Manager must be set at this point; a service built only through the
                        // internal constructors has none until its Manager is assigned.
                        IService oService = Manager.CreateServiceInstance<IService>(aoRegisteredServices[nIndex]);
                        ServiceAttribute oServiceAttribute = aoServiceAttributes[nIndex];
            
                        if (oServiceAttribute is GlobalServiceAttribute) {
                            RegisterGlobalService(oService, oServiceAttribute.StartService);                        
                        }
                        else {
                            RegisterService(oService, oServiceAttribute.StartService);
                        }
                    }
                }
            }

            // Declared services are registered before the base class runs, so they are already in
            // place when later start steps look them up.
            base.OnBeforeStart();
        }

        /// <summary>
        /// When the service is starting, this method is invoked.  This in turn will 
        /// refresh the registered services list and call the service provider 
        /// to start all the current registered service types.
        /// </summary>
        protected override void OnStart() {
            using (new DiagnosisBlock("Service::OnStart", DiagnosticsCategory.Service.Default)) {
                if (_oRegisteredServices != null) {
                    // The registered services list is refreshed before the provider starts, so the
                    // provider starts against the current set of types.
                    _oRegisteredServices.Refresh();
                }

                _oServiceProvider.Start();
                base.OnStart();
            }
        }

        /// <summary>
        /// When the service is stopping, this method is invoked.  It will invoke the 
        /// service provider list and then stop all the registered services.
        /// </summary>
        protected override void OnStop() {
            using (new DiagnosisBlock("Service::OnStop", DiagnosticsCategory.Service.Default)) {
                _oServiceProvider.Stop();
                base.OnStop();
            }
        }

        /// <summary>
        /// When the service is shutting down, this method is invoked.  It will invoke the
        /// service provider Shutdown method.
        /// </summary>
        protected override void OnShutdown() {
            using (new DiagnosisBlock("Service::OnShutdown", DiagnosticsCategory.Service.Default)) {
                _oServiceProvider.Shutdown();
                base.OnShutdown();
            }
        }

        /// <summary>
        /// When the service is pausing, this method is invoked.  It will invoke the
        /// service provider list and then pause all the registered services.
        /// </summary>
        protected override void OnPause() {
            using (new DiagnosisBlock("Service::OnPause", DiagnosticsCategory.Service.Default)) {
                _oServiceProvider.Pause();
                base.OnPause();
            }
        }

        /// <summary>
        /// When the service is continuing, this method is invoked.  It will invoke the
        /// service provider list and then continue all the registered services.
        /// </summary>
        protected override void OnContinue() {
            using (new DiagnosisBlock("Service::OnContinue", DiagnosticsCategory.Service.Default)) {
                _oServiceProvider.Continue();
                base.OnContinue();
            }
        }

        /// <summary>
        /// This is a convenience method that registers the service with the local
        /// service provider.
        /// </summary>
        /// <param name="service">An instance of the service to be registered.</param>
        public void RegisterLocalService(IService service) {
            RegisterService(service);
        }

        /// <summary>
        /// Registers the service with the local service provider.
        /// </summary>
        /// <param name="service">An instance of the service to be registered.</param>
        public void RegisterService(IService service) {
            RegisterService(service, false);
        }

        /// <summary>
        /// Registers the service with the local service provider.  If the startService is set then
        /// the service parameter is also started.
        /// </summary>
        /// <param name="service">An instance of the service to be registered.</param>
        /// <param name="startService">Set to true if the service should be started, once registered.</param>
        public void RegisterService(IService service, bool startService) {
            if (service == null) {
                throw new ArgumentNullException("service");
            }

            OnRegisterService(service, startService);
        }

        /// <summary>
        /// Unregisters the service with the local service provider.
        /// </summary>
        /// <param name="type">The type of service to be unregistered.</param>
        public void UnregisterService(Type type) {
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            UnregisterService(type.AssemblyQualifiedName);
        }

        /// <summary>
        /// Unregisters the service with the local service provider.
        /// </summary>
        /// <param name="type">The type of service to be unregistered.</param>
        public void UnregisterService(string type) {
            if (string.IsNullOrEmpty(type)) {
                throw new ArgumentNullException("type");
            }

            // The lookup goes through OnGetService, so it also searches the site and may call
            // OnServiceNotFound. When nothing is found, the method returns without doing anything.
            IService oService = GetService<IService>(type);

            if (oService != null) {
                UnregisterService(oService);
            }
        }

        /// <summary>
        /// Unregisters the service with the local service provider.
        /// </summary>
        /// <param name="service">An instance of the service to be unregistered.</param>
        public void UnregisterService(IService service) {
            UnregisterService(service, false);
        }

        /// <summary>
        /// Unregisters the service with the local service provider.  If the stopService is set then
        /// the service parameter is also stopped.
        /// </summary>
        /// <param name="service">An instance of the service to be unregistered.</param>
        /// <param name="stopService">Set to true if the service should be stopped, once unregistered.</param>
        public void UnregisterService(IService service, bool stopService) {
            if (service == null) {
                throw new ArgumentNullException("service");
            }

            OnUnregisterService(service, stopService);
        }

        /// <summary>
        /// Registers a global service with the global service manager.
        /// </summary>
        /// <param name="service">An instance of the service to be registered.</param>
        public void RegisterGlobalService(IService service) {
            RegisterGlobalService(service, false);
        }

        /// <summary>
        /// Registers a global service with the global service manager.  If the startservice is set
        /// then the service parameter is also started.
        /// </summary>
        /// <param name="service">An instance of the service to be registered.</param>
        /// <param name="startService">Set to true if the service should be started, once registered.</param>
        public void RegisterGlobalService(IService service, bool startService) {
            if (service == null) {
                throw new ArgumentNullException("service");
            }

            OnRegisterGlobalService(service, startService);
        }

        /// <summary>
        /// Unregisters a global service with the service manager.
        /// </summary>
        /// <param name="service">The service to unregister.</param>
        public void UnregisterGlobalService(IService service) {
            UnregisterGlobalService(service, false);
        }

        /// <summary>
        /// Unregisters a global service with the service manager.  If the stopService is set
        /// then the service parameter is also stopped.
        /// </summary>
        /// <param name="service">The service to unregister.</param>
        /// <param name="stopService">Set to true if the service should be stopped, once unregistered.</param>
        public void UnregisterGlobalService(IService service, bool stopService) {
            if (service == null) {
                throw new ArgumentNullException("service");
            }

            OnUnregisterGlobalService(service, stopService);
        }

        /// <summary>
        /// Invoked when this service cannot find an instance of a requested service.
        /// By default it returns null.  This method is invoked within a lock.
        /// </summary>
        /// <typeparam name="TService">The target service to return.</typeparam>
        /// <param name="type">The requested service type.</param>
        /// <returns>Null if none found else an instance of the requested service.</returns>
        protected virtual TService OnServiceNotFound<TService>(string type) where TService: IService {
            return default(TService);
        }

        /// <summary>
        /// Invoked when this service registers a global service.  By default it    
        /// adds the service to the Service Manager service list, and potentially starts the 
        /// specified service.
        /// </summary>
        /// <param name="service">The instance of the service to be registered.</param>
        /// <param name="startService">Set to true if the service should be started, once registered.</param>
        protected virtual void OnRegisterGlobalService(IService service, bool startService) {
            // Without a manager, the service is neither registered nor started, and no error is
            // raised.
            if (Manager != null) {
                Manager.RegisterService(service);

                if (startService) {
                    service.StartService();
                }
            }
        }

        /// <summary>
        /// Invoked when this service unregisters a global service.  By default it removes
        /// the global service from the service manager service list, and potentially stops 
        /// it, if stopservice is set to true.
        /// </summary>
        /// <param name="service">The instance of the service to be unregistered.</param>
        /// <param name="stopService">Set to true if the service should be stopped, once unregistered.</param>
        protected virtual void OnUnregisterGlobalService(IService service, bool stopService) {
            if (Manager != null) {
                // The service is unregistered before it is stopped, so nothing can look it up
                // while it is shutting down.
                Manager.UnregisterService(service);

                if (stopService) {
                    service.StopService();
                }
            }
        }

        /// <summary>
        /// This method is invoked to register an instance of a service with the local 
        /// service provider, and potentially starts the specified service.
        /// </summary>
        /// <param name="service">An instance of the service to be registered.</param>
        /// <param name="startService">Set to true if the service should be started, once registered.</param>
        protected virtual void OnRegisterService(IService service, bool startService) {
            // The service is registered before it starts, so it can already be found while
            // StartService is running.
            _oServiceProvider.RegisterService(service);

            if (startService) {
                service.StartService();
            }
        }

        /// <summary>
        /// This method is invoked to unregister an instance of a service with the local 
        /// service provider, and potentially stops the specified service.
        /// </summary>
        /// <param name="service">An instance of the service to be unregistered.</param>
        /// <param name="stopService">Set to true if the service should be stopped, once unregistered.</param>
        protected virtual void OnUnregisterService(IService service, bool stopService) {
            // The service is removed before it is stopped, mirroring the order used when
            // registering.
            _oServiceProvider.UnregisterService(service);
            
            if (stopService) {
                service.StopService();
            }
        }

        /// <summary>
        /// This method is invoked when the service is disposed, it will also dispose 
        /// of the registered services and the service provider and clear those members.
        /// </summary>
        /// <param name="disposing">Set to true if the service is disposing, else false.</param>
        protected override void Dispose(bool disposing) {
            // The base class is disposed first, and only then are the registered services and the
            // provider released.
            base.Dispose(disposing);

            if (_oRegisteredServices != null) {
                _oRegisteredServices.Dispose();
                // Fields are cleared after disposal, so a second Dispose skips them.
                _oRegisteredServices = null;
            }

            if (_oServiceProvider != null) {
                _oServiceProvider.Dispose();
                _oServiceProvider = null;
            }
        }
        #endregion
    }
}
