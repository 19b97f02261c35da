/*
 * Manages services while being a service itself. It creates each service through its own
 * ServiceController, keeps a map from each running service to its controller, and collects
 * application domains freed by services that shut down. A status report of Shutdown removes that
 * service's controller. Any other status change, and the manager's own stop, pause, shutdown and
 * disposal, unload the domains queued so far. Unloading is therefore deferred, because a domain is
 * queued only after its service's shutdown notification has returned.
 */
namespace GaldaVel.ServiceManager
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using GaldaVel.ComponentModel;
    using GaldaVel.Diagnostics;
    using GaldaVel.Properties;
    using GaldaVel.Runtime;

    /// <summary>
    /// Basic implementation of a component manager. 
    /// The component manager provides support of inter component communication and dependency.
    /// </summary>
    public class ServiceManager : Service, IServiceManager
    {
        /// <summary>
        /// Domains handed over by controllers at service shutdown, waiting for RemoveFreeAppDomains
        /// to unload them.
        /// </summary>
        private ConcurrentBag<AppDomain> _oFreeAppDomains;
        /// <summary>
        /// One entry per created service; Running exposes its keys, and an entry leaves only on a
        /// Shutdown status.
        /// </summary>
        private ConcurrentDictionary<IService, IServiceController> _oServiceToController;

        public ServiceManager(IRegisteredComponentsReader registeredServiceReader)
            : base(registeredServiceReader)
        {
            // The manager is its own manager, so dependency lookups in StartService go through it.
            Manager = this;
            _oFreeAppDomains = new ConcurrentBag<AppDomain>();
            _oServiceToController = new ConcurrentDictionary<IService, IServiceController>();
        }

        internal void NotifyFreeAppDomain(AppDomain appDomain)
        {
            _oFreeAppDomains.Add(appDomain);
        }

        protected virtual void RegisterDefaultServices()
        {
        }

        public IEnumerable<IService> Running
        {
            get { return _oServiceToController.Keys; }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public TService CreateServiceInstance<TService>(IRegisteredComponent registeredComponent, params object[] args)
            where TService : IService
        {
            if (registeredComponent == null)
            {
                throw new ArgumentNullException("registeredComponent");
            }

            // A new controller for each instance, since a controller stores the single domain of
            // the service it created.
            var controller = new ServiceController(this);
            var serviceInstance = controller.CreateInstance<TService>(registeredComponent, args);
            // The indexer overwrites an existing entry for the same instance instead of throwing.
            _oServiceToController[serviceInstance] = controller;
            return serviceInstance;
        }

        public void ServiceStatusChanged(IService service)
        {
            OnServiceStatusChanged(service);
        }

        /// <summary>
        /// Override if you want to stop service when underlying app domain is unloaded.
        /// </summary>
        protected virtual void OnServiceStatusChanged(IService service)
        {
            using (DiagnosisBlock diagnosis = new DiagnosisBlock("ServiceManager::OnServiceStatusChanged", DiagnosticsCategory.Service.Default))
            {
                if (service == null)
                {
                    throw new ArgumentNullException("service");
                }

                switch (service.Status)
                {
                    // **************************************************************** //
                    // Erase service controller from map when service is shutdown.
                    // **************************************************************** //
                    case RunningStatus.Shutdown:
                        IServiceController controller;
                        // A missing entry only logs a warning; controller is then null, the
                        // as-cast below yields null and nothing is disposed.
                        if (!_oServiceToController.TryRemove(service, out controller))
                        {
                            diagnosis.LogWarning(string.Format(Resources.ErrorLocateController, service.Registration.Name));
                        }
                        
                        // Dispose app domains.
                        IDisposable asDisposable = controller as IDisposable;
                        // Disposal happens only when the controller implements IDisposable.
                        if (asDisposable != null)
                        {
                            asDisposable.Dispose();
                        }

                        break;

                    // **************************************************************** //
                    // Try to erase contain of free app domains unless we unload app domain now.
                    // **************************************************************** //
                    default:
                        // Any status other than Shutdown unloads domains queued by earlier
                        // shutdowns; the domain of a service that is shutting down is not queued
                        // yet at this point.
                        RemoveFreeAppDomains();
                        break;
                }
            }
        }

        public IServiceController GetServiceController(IService service)
        {
            return OnGetServiceController(service);
        }

        protected virtual IServiceController OnGetServiceController(IService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }

            IServiceController controller;
            // An unknown service yields null rather than an exception.
            if (!_oServiceToController.TryGetValue(service, out controller))
            {
                controller = null;
            }

            return controller;
        }

        protected override void OnStart()
        {
            // Default services are registered before the base start logic runs.
            RegisterDefaultServices();
            base.OnStart();
        }

        protected override void OnStop()
        {
            // Stopping, pausing and shutting down the manager each unload queued domains before
            // the base handling; continuing does not.
            RemoveFreeAppDomains();
            base.OnStop();
        }

        protected override void OnShutdown()
        {
            RemoveFreeAppDomains();
            base.OnShutdown();
        }

        protected override void OnPause()
        {
            RemoveFreeAppDomains();
            base.OnPause();
        }

        protected override void OnContinue()
        {
            base.OnContinue();
        }

        protected override void Dispose(bool disposing)
        {
            using (var diagnosis = new DiagnosisBlock("ServiceManager::Dispose", DiagnosticsCategory.Service.Default))
            {
                // Must be stopped on disposal, while the provider is still there to stop.
                if (this.Status != RunningStatus.Stopped)
                {
                    diagnosis.LogWarning(string.Format(Resources.ErrorDisposeNotStopped, this.Status));
                    // A manager disposed while not Stopped is first stopped with a warning, so the
                    // base disposal sees a stopped service.
                    this.Stop();
                }

                base.Dispose(disposing);
                // Runs after base disposal and unloads whatever is still queued.
                RemoveFreeAppDomains();
            }
        }

        private void RemoveFreeAppDomains()
        {
            using (DiagnosisBlock diagnosis = new DiagnosisBlock("ServiceManager::RemoveFreeAppDomains", DiagnosticsCategory.Service.Default))
            {
                AppDomain appDomain;
                // TryTake drains the bag until it is empty; a domain whose unload fails is logged,
                // is not queued again, and the loop carries on with the rest.
                while (_oFreeAppDomains.TryTake(out appDomain))
                {
                    try
                    {
                        diagnosis.LogInformation(
                            string.Format(
                                Resources.UnloadingAppDomain,
                                appDomain.FriendlyName));
                        AppDomain.Unload(appDomain);
                    }
                    catch (Exception e)
                    {
                        diagnosis.LogError(string.Format(Resources.ErrorUnloadAppDomain, appDomain.FriendlyName, e.GetExceptionDetails()));
                    }
                }
            }
        }
    }
}
