using System;

namespace GaldaVel.ComponentModel
{
    /// <summary>
    /// IComponent defines the methods an object must implement to start and shutdown
    /// and also pause/continue operations. An object must implement all methods, but 
    /// if an object does not support a particular method, it can return without doing
    /// anything. (exceptions should only be thrown if there is a real failure; an
    /// unimplemented method returning without errors should be fine).
    /// </summary>
    public interface IComponent
    {
        /// <summary>
        /// The registration of the component, so the service object can
        /// call back to service manager to get information about itself (such as the latest
        /// configuration). If a service does not need to call back, this property
        /// can be ignored.
        /// </summary>
        IRegisteredComponent Registration { get; }

        /// <summary>
        /// Time the host waits for Start to finish.
        /// </summary>
        int StartupTimeout { get; }

        RunningStatus Status { get; }

        bool CanStop { get; }

        bool CanPauseAndContinue { get; }

        bool CanShutdown { get; }

        /// <summary>
        /// Applies the registration before the component is started.
        /// </summary>
        void Configure(IRegisteredComponent registeredComponent);
        /// <summary>
        /// Start component
        /// </summary>
        void Start();

        /// <summary>
        /// Stop component
        /// </summary>
        void Stop();

        /// <summary>
        /// Shutdown component
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Pause component
        /// </summary>
        void Pause();

        /// <summary>
        /// Continue (after pause)
        /// </summary>
        void Continue();

        /// <summary>
        /// occurs when the status of the component changes
        /// </summary>
        event EventHandler StatusChanged;
    }
}
