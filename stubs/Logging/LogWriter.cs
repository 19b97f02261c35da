// Stand-in for Enterprise Library Logging's LogWriter (Microsoft.Practices.EnterpriseLibrary.Logging):
// writes each entry as one line to System.Diagnostics.Trace.
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>
    /// Writes log entries to the trace listeners of the application.
    /// </summary>
    public class LogWriter
    {
        public virtual void Write(LogEntry entry)
        {
            Trace.WriteLine(entry.ToString());
        }
    }
}
