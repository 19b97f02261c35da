using System;
using GaldaVel.ComponentModel;

namespace GaldaVel.ServiceManager
{
    /// <summary>
    /// Hosts services inside an application domain.
    /// </summary>
    public interface IServiceController
    {
        IService Service { get; set; }

        AppDomain AppDomain { get; }

        /// <summary>
        /// This is called on the service controller and gets the service controller to create a service
        /// in its hosting context
        /// </summary>
        /// <returns></returns>
        TService CreateInstance<TService>(IRegisteredComponent registeredComponent, object[] args) where TService : IService;
    }
}
