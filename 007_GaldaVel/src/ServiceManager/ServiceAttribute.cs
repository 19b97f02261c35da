using System;
using GaldaVel.Diagnostics;

namespace GaldaVel.ServiceManager
{
    /// <summary>
    /// One instance per provided service, so a class that provides several services carries several
    /// of these attributes. The attribute may only be placed on classes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ServiceAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAttribute"/> class.
        /// </summary>
        /// <param name="assemblyQualifiedName">The assembly qualified name of the service to be registered.</param>
        public ServiceAttribute(string assemblyQualifiedName) : this(assemblyQualifiedName, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAttribute"/> class.
        /// </summary>
        /// <param name="assemblyQualifiedName">The assembly qualified name of the service to be registered.</param>
        /// <param name="startService">Indicates whether the service needs to be started automatically during application start up.</param>
        public ServiceAttribute(string assemblyQualifiedName, bool startService)
        {
            // The name is checked before either property is assigned, so an instance never holds a
            // name that has not gone through this check.
            using (var test = new ValidationBlock())
            {
                test.IsAssemblyQualifiedName("assemblyQualifiedName", assemblyQualifiedName, false);
            }
            AssemblyQualifiedName = assemblyQualifiedName;
            StartService = startService;
        }

        /// <summary>
        /// The assembly qualified name of the service to be registered.
        /// </summary>
        public string AssemblyQualifiedName { get; private set; }

        /// <summary>
        /// Indicates whether the service needs to be started automatically during application start up.
        /// </summary>
        public bool StartService { get; private set; }
    }
}
