namespace GaldaVel.ServiceManager
{
    public interface IServiceProvider
    {
        /// <summary>
        /// Get the service for the given type if the service is registered.
        /// This is a convenience API if the service's can be inferred from the passed in type
        /// </summary>
        /// <returns>the service if found, null otherwise</returns>
        TService GetService<TService>() where TService : IService;

        /// <summary>
        /// Gets an instance of the requested service or throws an exception
        /// </summary>
        TService GetServiceNotNull<TService>() where TService : IService;

        /// <summary>
        /// Like GetService, returns null when the service is not registered.
        /// </summary>
        TService GetServiceOrNull<TService>() where TService : IService;
        /// <summary>
        /// Get the service for the given identifier if the service is registered.
        /// This is a convenience API if the services identifier is well known
        /// </summary>
        /// <param name="type"></param>
        /// <returns>the service if found, null otherwise</returns>
        TService GetService<TService>(string type) where TService : IService;

        /// <summary>
        /// Get the service for the given type if the service is registered
        /// </summary>
        /// <param name="type"></param>
        /// <returns>the service if found, null otherwise</returns>
        TService GetService<TService>(System.Type type) where TService : IService;
    }
}
