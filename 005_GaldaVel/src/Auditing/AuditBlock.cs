/*
 * Every WriteAudit overload ends in the abstract OnWriteAudit, which a subclass implements to
 * store the record. Overloads without a timestamp pass DateTime.UtcNow, and those without a type
 * pass TraceEventType.Information. All of them pass the ambient activity id from
 * Trace.CorrelationManager. The exception overload turns the whole InnerException chain into one
 * text under the ExceptionDetails property, while the message passed on is only the outermost
 * exception's. Overloads that take a Func call it once, before OnWriteAudit runs, and
 * Dispose(bool) does nothing here and is the hook subclasses override.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

namespace GaldaVel.Auditing
{
    public abstract class AuditBlock : IAuditBlock, IDisposable
    {
        protected const int EventId = 0;
        protected const int LogPriority = 0;
        /// <summary>
        /// Category name the subclass logs audit records under; SystemAuditBlock also uses it to
        /// build and check its DiagnosisBlock.
        /// </summary>
        protected const string LogCategory = "__AUDIT__";

        /// <summary>
        /// ex must not be null, because ex.Message is read after the loop.
        /// </summary>
        public void WriteAudit(TraceEventType type, string title, Exception ex)
        {
            #region Builder Exception Details
            Exception current = ex;
            StringBuilder builder = new StringBuilder();
            // Walks from the outermost exception inward; each level adds its type name, message
            // and, when present, stack trace, so a wrapper with one inner exception yields two
            // blocks, wrapper first.
            while (current != null)
            {
                builder.AppendLine(current.GetType().Name);
                builder.AppendLine(current.Message);
                if (!String.IsNullOrEmpty(current.StackTrace))
                {
                    builder.AppendLine(current.StackTrace);
                }

                current = current.InnerException;
            }
            // A new dictionary is built per call, and the subclass may add entries to it before
            // logging.
            var props = new Dictionary<string, object>();
            props.Add("ExceptionDetails", builder.ToString());
            #endregion

            OnWriteAudit(DateTime.UtcNow, this.GetActivityId(), type, title, ex.Message, props);
        }

        public void WriteAudit(string title, string message)
        {
            OnWriteAudit(DateTime.UtcNow, this.GetActivityId(), TraceEventType.Information, title, message, null);
        }

        public void WriteAudit(TraceEventType type, string title, string message)
        {
            OnWriteAudit(DateTime.UtcNow, this.GetActivityId(), type, title, message, null);
        }

        public void WriteAudit(string title, string message, IDictionary<string, object> additionalProperties)
        {
            OnWriteAudit(DateTime.UtcNow, this.GetActivityId(), TraceEventType.Information, title, message, additionalProperties);
        }

        public void WriteAudit(TraceEventType type, string title, string message, IDictionary<string, object> additionalProperties)
        {
            OnWriteAudit(DateTime.UtcNow, this.GetActivityId(), type, title, message, additionalProperties);
        }

        /// <summary>
        /// The timestamp is passed on unchanged, with no conversion to UTC.
        /// </summary>
        public void WriteAudit(DateTime timestamp, string title, string message, IDictionary<string, object> additionalProperties)
        {
            OnWriteAudit(timestamp, GetActivityId(), TraceEventType.Information, title, message, additionalProperties);
        }

        public void WriteAudit(DateTime timestamp, TraceEventType type, string title, string message, IDictionary<string, object> additionalProperties)
        {
            OnWriteAudit(timestamp, GetActivityId(), type, title, message, additionalProperties);
        }

        /// <summary>
        /// The delegate is invoked here, before the subclass validates anything; a null delegate
        /// throws NullReferenceException.
        /// </summary>
        public void WriteAudit(string title, string message, Func<IDictionary<string, object>> additionalProperties)
        {
            OnWriteAudit(DateTime.UtcNow, this.GetActivityId(), TraceEventType.Information, title, message, additionalProperties());
        }

        public void WriteAudit(TraceEventType type, string title, string message, Func<IDictionary<string, object>> additionalProperties)
        {
            OnWriteAudit(DateTime.UtcNow, this.GetActivityId(), type, title, message, additionalProperties());
        }

        public void WriteAudit(DateTime timestamp, string title, string message, Func<IDictionary<string, object>> additionalProperties)
        {
            OnWriteAudit(timestamp, GetActivityId(), TraceEventType.Information, title, message, additionalProperties());
        }

        public void WriteAudit(DateTime timestamp, TraceEventType type, string title, string message, Func<IDictionary<string, object>> additionalProperties)
        {
            OnWriteAudit(timestamp, GetActivityId(), type, title, message, additionalProperties());
        }

        /// <summary>
        /// Reads the activity id of the current logical operation, which is Guid.Empty when none
        /// has been set.
        /// </summary>
        protected Guid GetActivityId()
        {
            return Trace.CorrelationManager.ActivityId;
        }

        protected abstract void OnWriteAudit(DateTime timestamp, Guid activityId, TraceEventType type, string title, string message, IDictionary<string, object> additionalProperties);

        #region IDisposable Support
        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {

        }
        #endregion
    }
}
