namespace GaldaVel.ServiceManager
{
    /// <summary>
    /// Adds no state, so only its type sets it apart. It inherits the class-only, multiple-use
    /// rules, and a lookup for ServiceAttribute also returns these instances.
    /// </summary>
    public class GlobalServiceAttribute : ServiceAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalServiceAttribute"/> class.
        /// </summary>
        /// <param name="assemblyQualifiedName">The assembly qualified name of the service to be registered.</param>
        public GlobalServiceAttribute(string assemblyQualifiedName) : base(assemblyQualifiedName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalServiceAttribute"/> class.
        /// </summary>
        /// <param name="assemblyQualifiedName">The assembly qualified name of the service to be registered.</param>
        /// <param name="startService">Indicates whether the service needs to be started automatically during application start up.</param>
        public GlobalServiceAttribute(string assemblyQualifiedName, bool startService) : base(assemblyQualifiedName, startService)
        {
        }
    }
}
