using System;
using GaldaVel.Diagnostics;
using GaldaVel.Properties;
using GaldaVel.Runtime;

namespace GaldaVel.ServiceManager
{
    /// <summary>
    /// Base of service providers that may be used across application domains: every lookup comes down to
    /// <see cref="OnGetService{TService}"/> with the assembly qualified name of the service type.
    /// </summary>
    public abstract class AbstractServiceProvider : SerializableObject, IServiceProvider
    {
        protected AbstractServiceProvider()
        {
        }

        /// <summary>
        /// Return an instance of any service.
        /// </summary>
        /// <typeparam name="TService">The service type is used to find the instance.</typeparam>
        /// <returns>A service or null.</returns>
        public TService GetService<TService>() where TService : IService
        {
            return GetService<TService>(typeof(TService));
        }

        /// <summary>
        /// Unlike GetService, this never returns null. A missing service is logged and raises
        /// InvalidOperationException.
        /// </summary>
        public TService GetServiceNotNull<TService>() where TService : IService
        {
            TService oInstance = GetService<TService>(typeof(TService));

            if (oInstance == null)
            {
                using (DiagnosisBlock oBlock = new DiagnosisBlock("AbstractServiceProvider::GetServiceNotNull"))
                {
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
        public TService GetServiceOrNull<TService>() where TService : IService
        {
            return GetService<TService>(typeof(TService));
        }

        /// <summary>
        /// Obtain an instance of a service using the specified type.
        /// </summary>
        /// <returns>The service instance requested or null if not found.</returns>
        public TService GetService<TService>(Type type) where TService : IService
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return OnGetService<TService>(type.AssemblyQualifiedName);
        }

        /// <summary>
        /// Obtain an instance of a service using the specified type name.
        /// </summary>
        /// <returns>The service instance requested or null if not found.</returns>
        public TService GetService<TService>(string type) where TService : IService
        {
            if (string.IsNullOrEmpty(type))
            {
                throw new ArgumentNullException("type");
            }

            return OnGetService<TService>(type);
        }

        protected abstract TService OnGetService<TService>(string type) where TService : IService;
    }
}
