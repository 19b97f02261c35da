namespace GaldaVel.ComponentModel
{
    /// <summary>
    /// RunningStatus defines the statuses an object can be in when
    /// being handled by a service manager
    /// </summary>
    public enum RunningStatus
    {
        /// <summary>
        /// An object is in this state prior to being started
        /// </summary>
        Created = 0,
        /// <summary>
        /// An object is in this state if it is not running
        /// </summary>
        Stopped = 1,
        /// <summary>
        /// An object is in this state if it has been shutdown
        /// </summary>
        Shutdown = 2,
        /// <summary>
        /// An object is in this state while it is starting (as opposed to Loading which
        /// is while the object is being initialized
        /// </summary>
        Starting = 3,
        /// <summary>
        /// An object is in this state if it is running.
        /// </summary>
        Running = 4,
        /// <summary>
        /// An object is in this state if it is paused. This state only applies if the
        /// underlying object supports Pause and the service control does not indicate
        /// it does not support Pause
        /// </summary>
        Paused = 5,
        /// <summary>
        /// An object is in this state if it is disabled.
        /// When a disabled is in this state it cannot be started
        /// </summary>
        Disabled = 6,
        /// <summary>
        /// An object is in this state while it is stopping. This is a transient state.
        /// </summary>
        Stopping = 7,
    }
}
