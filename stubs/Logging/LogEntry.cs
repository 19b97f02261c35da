// Stand-in for Enterprise Library Logging's LogEntry (Microsoft.Practices.EnterpriseLibrary.Logging):
// only the members that 005's DiagnosisBlock calls, written from that caller.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>
    /// One log message with its category, severity, title and extended properties.
    /// </summary>
    public class LogEntry
    {
        public LogEntry(object message, string category, int priority, int eventId, TraceEventType severity, string title, IDictionary<string, object> properties)
        {
            this.Message = message == null ? string.Empty : message.ToString();
            this.Category = category;
            this.Priority = priority;
            this.EventId = eventId;
            this.Severity = severity;
            this.Title = title;
            this.ExtendedProperties = properties ?? new Dictionary<string, object>();
            this.TimeStamp = DateTime.UtcNow;
        }

        public string Message { get; set; }

        public string Category { get; set; }

        public int Priority { get; set; }

        public int EventId { get; set; }

        public TraceEventType Severity { get; set; }

        public string Title { get; set; }

        public IDictionary<string, object> ExtendedProperties { get; set; }

        public Guid ActivityId { get; set; }

        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// The entry as one line: <c>[category/severity] title: message</c>, then each property as key=value.
        /// </summary>
        public override string ToString()
        {
            var properties = this.ExtendedProperties.Select(p => " " + p.Key + "=" + p.Value);
            return string.Format("[{0}/{1}] {2}: {3}{4}", this.Category, this.Severity, this.Title, this.Message, string.Concat(properties));
        }
    }
}
