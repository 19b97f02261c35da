// Stand-in for Enterprise Library Logging's static Logger facade (Microsoft.Practices.EnterpriseLibrary.Logging).
namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>
    /// Static facade that writes entries through one shared <see cref="LogWriter"/>.
    /// </summary>
    public static class Logger
    {
        private static readonly LogWriter _writer = new LogWriter();

        public static void Write(LogEntry entry)
        {
            _writer.Write(entry);
        }
    }
}
