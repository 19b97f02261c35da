using System;
using GaldaVel.ComponentModel;
using System.Collections.Generic;

namespace GaldaVel.ServiceManager
{
    /// <summary>
    /// Hosts, creates and tracks registered services. It is itself a service.
    /// </summary>
    public interface IServiceManager : IService, IDisposable
    {
        IRegisteredServices RegisteredServices { get; }

        IEnumerable<IService> Running { get; }

        /// <summary>
        /// creates an instance of the requested type and optionally starts the service
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        TService CreateServiceInstance<TService>(IRegisteredComponent registeredComponent, params object[] args)
            where TService : IService;

        /// <summary>
        /// Called by a service to report that its status has changed.
        /// </summary>
        void ServiceStatusChanged(IService service);

        /// <summary>
        /// return the service controller for a service. this is convenient for requesting service controller
        /// operations that are operating specifically on a service
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        IServiceController GetServiceController(IService service);

        /// <summary>
        /// called by the service initalization to actually register a service once started
        /// </summary>
        /// <param name="service"></param>
        void RegisterService(IService service);

        /// <summary>
        /// unregister an individual service. Generally nobody calls this API,
        /// </summary>
        /// <param name="type"></param>
        void UnregisterService(string type);

        /// <summary>
        /// unregisters a service
        /// </summary>
        /// <param name="service"></param>
        void UnregisterService(IService service);
    }
}
