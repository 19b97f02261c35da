using System;

namespace GaldaVel.ComponentModel
{
    /// <summary>
    /// The StartupMode represents how a service object is to be started by the service host.
    /// </summary>
    [Flags]
    public enum StartupMode
    {
        /// <summary>
        /// The service is not to be started by the service host.
        /// Instead components start it.
        /// </summary>
        Startup = 0x00,


        /// <summary>
        /// The service is on-demand started; this is the default.
        /// </summary>
        OnDemand = 0x01,

        /// <summary>
        /// The service is disabled; cannot be started manually until enabled.
        /// </summary>
        Disabled = 0x02,


        /// <summary>
        /// Mask for the low bits that hold the mode value. Startup is 0, so test it by masking, not
        /// by HasFlag.
        /// </summary>
        StartupModeTypes = 0x0f,


        /// <summary>
        /// Flag bit outside the mode mask, combined with a mode value.
        /// </summary>
        Isolated = 0x10,

        /// <summary>
        /// By default, component startup is done synchronously - the startup parent waits until the service has successfully
        /// started before starting any other services. This flag indicates the service is to be started asynchronously and the
        /// startup parent is not to wait for it to complete.
        /// </summary>
        AsyncStartup = 0x20,
    }
}
