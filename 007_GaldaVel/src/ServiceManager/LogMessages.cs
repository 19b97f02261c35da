namespace GaldaVel.ServiceManager
{
    /// <summary>
    /// Event ids of the service manager's log entries.
    /// </summary>
    internal static class LogMessages
    {
        public const int Services = 1;
    }
}
