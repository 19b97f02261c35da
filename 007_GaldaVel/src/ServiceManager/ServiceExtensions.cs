/*
 * Drives a service's life cycle. Starting walks its DependentOn names depth first, so each
 * dependency starts before the service itself. Stop, pause, continue and shutdown act only on the
 * given service.
 */
namespace GaldaVel.ServiceManager
{
    using System;
    using System.Collections.Generic;
    using GaldaVel.ComponentModel;

    public static class ServiceExtensions
    {
        private const string ArgService = "service";

        ////////////////////////////////////////////////////////////////////////////////
        // Service life cycle management.
        ////////////////////////////////////////////////////////////////////////////////
        public static void StartService(this IService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(ArgService);
            }

            // Iterate through all dependencies and initialize.
            Dictionary<IService, bool> processed = new Dictionary<IService, bool>();
            StartServiceWorker(service, processed);
        }

        /// <summary>
        /// processed is a visited set shared across the whole walk.
        /// </summary>
        private static void StartServiceWorker(this IService service, Dictionary<IService, bool> processed)
        {
            if (service == null)
            {
                throw new ArgumentNullException(ArgService);
            }

            if (processed.ContainsKey(service))
            {
                return;
            }

            // Marking before visiting dependencies ends cycles: if A depends on B and B on A,
            // starting A marks A and starts B, whose lookup of A returns at once, and then starts
            // A.
            processed[service] = true;
            string[] dependents = service.Registration.DependentOn;
            if (dependents != null && dependents.Length > 0)
            {
                foreach (string name in dependents)
                {
                    // Names are resolved through the manager when one is set, otherwise through
                    // the service itself; names that resolve to null are skipped silently.
                    IService dependent = service.Manager == null ? service.GetService<IService>(name) : service.Manager.GetService<IService>(name);
                    if (dependent != null)
                    {
                        dependent.StartServiceWorker(processed);
                        // After its own dependencies and StartComponent, each dependency also gets
                        // EnsureStarted before the next name is handled.
                        dependent.EnsureStarted();
                    }
                }
            }

            service.StartComponent();
        }

        /// <summary>
        /// Unlike starting, stopping does not touch dependencies.
        /// </summary>
        public static void StopService(this IService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(ArgService);
            }

            service.StopComponent();
        }

        public static void PauseService(this IService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(ArgService);
            }

            service.PauseComponent();
        }

        public static void ContinueService(this IService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(ArgService);
            }

            service.ContinueComponent();
        }

        public static void ShutdownService(this IService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(ArgService);
            }

            service.ShutdownComponent();
        }
    }
}
