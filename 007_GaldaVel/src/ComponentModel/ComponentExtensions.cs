using System;

namespace GaldaVel.ComponentModel
{
    /// <summary>
    /// Extensions to IComponent
    /// </summary>
    public static class ComponentExtensions
    {
        /// <summary>
        /// Determines if a component should be run in an isolated domain
        /// </summary>
        /// <param name="component">The component to check</param>
        /// <returns>true, if the component should be run isolated, otherwise false</returns>
        internal static bool RunIsolated(this IComponent component)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            return component.Registration.RunIsolated();
        }

        /// <summary>
        /// Determines if a component's service supports asynchronous startup
        /// </summary>
        /// <param name="component">The component to check</param>
        /// <returns>true, if the component supports asynchronous startup, otherwise false</returns>
        internal static bool SupportsAsyncStartup(this IComponent component)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            return component.Registration.SupportsAsyncStartup();
        }

        /// <summary>
        /// Determines the startup mode of a component's service.
        /// </summary>
        /// <param name="component">The component to check</param>
        /// <returns>The service's startup mode</returns>
        internal static StartupMode GetStartupMode(this IComponent component)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            return component.Registration.GetStartupMode();
        }

        /// <summary>
        /// Waits for a component to transition to an exact running state.
        /// </summary>
        /// <param name="component">The component to check.</param>
        /// <returns>true, if the component is running, otherwise false</returns>
        /// <remarks>
        /// By default, if a component starts asynchronously startup will return immediately. If you need
        /// to wait for the component to be up and running before continuing, use the EnsureStarted
        /// instead. If called on a component that doesn't support asynchronous startup, the method 
        /// effectively behaves identical to checking the component's running status.
        /// </remarks>
        public static bool EnsureStarted(this IComponent component)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            // Only async-startup components need waiting; for the rest the status is already final
            // once Start has returned.
            if (component.SupportsAsyncStartup())
            {
                return Component.WaitForStartup(component);
            }
            return (component.Status == RunningStatus.Running);
        }

        /// <summary>
        /// Transitions a stopped or newly loaded component to a started state.
        /// </summary>
        /// <param name="component">The component to start.</param>
        /// <returns>
        /// True if state is successfully transitioned to running, otherwise false. 
        /// A component that supports asynchronous startup is started without waiting,
        /// and true is also returned while it is still starting.
        /// </returns>
        public static bool StartComponent(this IComponent component)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            // Only Created or Stopped components are started; a Paused, Starting or Shutdown component
            // is left as it is and only its current status is reported.
            if (component.Status == RunningStatus.Created || component.Status == RunningStatus.Stopped)
            {
                // A Disabled startup mode is never started, so the method then returns false
                // unless the component is already running.
                if (component.GetStartupMode() != StartupMode.Disabled)
                {
                    if (component.SupportsAsyncStartup())
                    {
                        // Async start returns at once, so the status may still be Starting when it
                        // is read below.
                        Component.AsyncStart(component);
                    }
                    else
                    {
                        component.Start();
                    }
                }
            }
            // For async components Starting counts as success, so true here does not mean Running;
            // call EnsureStarted to wait.
            if (component.SupportsAsyncStartup() && component.Status == RunningStatus.Starting)
                return true;
            return (component.Status == RunningStatus.Running);
        }

        /// <summary>
        /// Transitions a component to a stopped state, provided
        /// the component has the CanStop option set to true.
        /// </summary>
        /// <param name="component">The component to stop</param>
        /// <returns>True if the component is stopped or shut down, otherwise false</returns>
        public static bool StopComponent(this IComponent component)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            // When CanStop is false nothing is called, yet true is still returned if the component
            // is already Stopped or Shutdown.
            if (component.CanStop)
            {
                component.Stop();
            }
            // Shutdown also counts as stopped, since a shut-down component is no longer running.
            return (component.Status == RunningStatus.Stopped) || (component.Status == RunningStatus.Shutdown);
        }

        /// <summary>
        /// Transitions a running component to a paused state, provided the component's
        /// CanPauseAndContinue flag is set to true.
        /// </summary>
        /// <param name="component">The component to pause</param>
        /// <returns>True if the component is paused, otherwise false</returns>
        public static bool PauseComponent(this IComponent component)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            // Pause is only tried from Running; a component that is already Paused still returns
            // true.
            if (component.Status == RunningStatus.Running && component.CanPauseAndContinue)
            {
                component.Pause();
            }
            return (component.Status == RunningStatus.Paused);
        }

        /// <summary>
        /// Transitions a paused components back to its running state.
        /// </summary>
        /// <param name="component">The component to continue</param>
        /// <returns>True if the component is running, otherwise false</returns>
        public static bool ContinueComponent(this IComponent component)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            // Continue is only called from Paused, so a component that is already Running returns
            // true without a call.
            if (component.Status == RunningStatus.Paused)
            {
                component.Continue();
            }
            return (component.Status == RunningStatus.Running);
        }

        /// <summary>
        /// Transitions a component to a shutdown state, provided the component is not
        /// already shut down and its CanShutdown flag is set to true.
        /// </summary>
        /// <param name="component">The component to shutdown</param>
        /// <returns>True if the component's status is Shutdown, otherwise false.</returns>
        public static bool ShutdownComponent(this IComponent component)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            // The status check keeps Shutdown from being called twice on the same component.
            if ((component.Status != RunningStatus.Shutdown) && component.CanShutdown)
            {
                component.Shutdown();
            }
            return (component.Status == RunningStatus.Shutdown);
        }
    }
}
