using GaldaVel.ComponentModel;

namespace GaldaVel.ServiceManager
{
    /// <summary>
    /// A Service is a component that provides services to other components
    /// in the host manager. Actually, any component can provide services to all
    /// other clients, but a service has additional features:
    /// 1. A typed inteface instead of just the strings that the ServiceBag supports
    /// 2. The service site allows the service to talk back to its manager if needed
    /// </summary>
    public interface IService : IServiceProvider, IComponent
    {
        /// <summary>
        /// The service site allows a service to get access to its manager
        /// and identity. Most services do not need to access the service site.
        /// </summary>
        IServiceSite Site { get; set; }

        /// <summary>
        /// Manager that hosts this service.
        /// </summary>
        IServiceManager Manager { get; }
    }
}
