namespace GaldaVel.Diagnostics
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;

    using GaldaVel.Auditing;

    using GaldaVel.Diagnostics.Properties;

    /// <summary>
    /// Extensions for the DiagnosisBlockBase
    /// </summary>
    public static class DiagnosisBlockExtensions
    {
        /// <summary>
        /// The default category for exceptions.
        /// </summary>
        public const string DefaultExceptionCategory = "Exception";

        /// <summary>
        /// Logs the Critical.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(
            this DiagnosisBlockBase instance, string title, string message, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            // A null category is passed on, so the block decides which category applies.
            instance.Log(null, TraceEventType.Critical, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs the Critical using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(
            this DiagnosisBlockBase instance,
            string title,
            string message,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            // The getter is handed to the block's Log as is; this method never calls it.
            instance.Log(null, TraceEventType.Critical, title, message, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs the Critical using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(
            this DiagnosisBlockBase instance, string title, Func<string> getMessage, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Critical, title, getMessage, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs the Critical using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(
            this DiagnosisBlockBase instance, string title, Func<string> getMessage, Func<IDictionary<string, object>> getAdditionalProperties, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Critical, title, getMessage, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs the Critical.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(this DiagnosisBlockBase instance, string title, int eventId = 0)
        {
            // With these argument types, this call binds to the category, title, message overload.
            // The category is null, the given text becomes the title and the message is null.
            LogCritical(instance, null, title, (string)null, eventId);
        }

        /// <summary>
        /// Logs the Critical using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(this DiagnosisBlockBase instance, Func<string> getMessage, int eventId = 0)
        {
            // The cast picks the dictionary form of Log. A bare null would match both the
            // dictionary and the getter forms, and the call would not compile. No title is passed,
            // only the message getter.
            instance.Log(null, TraceEventType.Critical, null, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs the Critical.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(this DiagnosisBlockBase instance, string title, string message, int eventId = 0)
        {
            // The cast picks the dictionary form of Log. A bare null would be ambiguous with the
            // getter form.
            instance.Log(null, TraceEventType.Critical, title, message, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs the Critical using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(this DiagnosisBlockBase instance, string title, Func<string> getMessage, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Critical, title, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs the Critical.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            string message,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Critical, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs the Critical using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            string message,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Critical, title, message, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs the Critical using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            Func<string> getMessage,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Critical, title, getMessage, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs the Critical using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            Func<string> getMessage,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Critical, title, getMessage, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs the Critical.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(this DiagnosisBlockBase instance, string category, string title, string message, int eventId = 0)
        {
            instance.Log(category, TraceEventType.Critical, title, message, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs the Critical using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(this DiagnosisBlockBase instance, string category, string title, Func<string> getMessage, int eventId = 0)
        {
            instance.Log(category, TraceEventType.Critical, title, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs a Critical.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogCritical(
            this DiagnosisBlockBase instance,
            DateTime timestamp,
            string category,
            string title,
            string message,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            // The caller's timestamp is passed on, so the entry can carry a time other than the
            // moment of the call.
            instance.Log(timestamp, category, TraceEventType.Critical, title, message, additionalProperties, eventId);
        }
        /// <summary>
        /// Logs an exception.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="ex">The exception.</param>
        public static void LogException(this DiagnosisBlockBase instance, Exception ex)
        {
            // Uses the default category, the unexpected-exception text as title and no extra
            // properties. The full overload then creates the dictionary.
            instance.LogException(DefaultExceptionCategory, Resources.UnexpectedException, ex, null);
        }

        /// <summary>
        /// Logs an exception.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="ex">The exception.</param>
        public static void LogException(this DiagnosisBlockBase instance, string title, Exception ex)
        {
            // Only the title differs from the single-argument form; the category is still the
            // default.
            instance.LogException(DefaultExceptionCategory, title, ex, null);
        }

        /// <summary>
        /// Logs an Exception.
        /// </summary>
        /// <param name="instance">The instance to log.</param>
        /// <param name="category">The category.</param>
        /// <param name="ex">The exception.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogException(
            this DiagnosisBlockBase instance, string category, Exception ex, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            // The title is always the unexpected-exception text here; use the overload that takes
            // a title to set one.
            instance.LogException(category, Resources.UnexpectedException, ex, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs an Exception.
        /// </summary>
        /// <param name="instance">The instance to log.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="ex">The exception.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogException(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            Exception ex,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            // This overload does the work for every LogException shortcut. ex must not be null:
            // the loop below copes with a null ex, but ex.Message is read afterwards. When the
            // caller passes no dictionary, a new one is made here so the details always have
            // somewhere to go. A dictionary the caller does pass is changed in place and keeps the
            // added entry after the call.
            if (additionalProperties == null)
            {
                additionalProperties = new Dictionary<string, object>();
            }

            // The details text covers the whole chain of causes, outermost first. Each exception
            // adds its type name, its message and, if it has one, its stack trace, each on its own
            // line. For example, an InvalidOperationException wrapping an IOException gives
            // "InvalidOperationException", its message and its trace, then "IOException", its
            // message and its trace.
            StringBuilder additionalDetails = new StringBuilder();
            for (Exception exToUse = ex; exToUse != null; exToUse = exToUse.InnerException)
            {
                additionalDetails.AppendLine(exToUse.GetType().Name);
                additionalDetails.AppendLine(exToUse.Message);

                // An exception that was created but never thrown has no stack trace. Skipping it
                // avoids adding an empty line for that exception.
                if (!string.IsNullOrEmpty(exToUse.StackTrace))
                {
                    additionalDetails.AppendLine(exToUse.StackTrace);
                }
            }

            // Any ExceptionDetails value the caller already set is replaced, not kept, so the
            // entry always describes this ex. Add alone would throw on a duplicate key.
            if (additionalProperties.ContainsKey("ExceptionDetails"))
            {
                additionalProperties["ExceptionDetails"] = additionalDetails.ToString();
            }
            else
            {
                additionalProperties.Add("ExceptionDetails", additionalDetails.ToString());
            }

            // The entry is always written at Error level, whatever category is given. The message
            // is ex.Message exactly as it is, even if empty. This call comes before the audit, so
            // if it throws, nothing is written to the audit trail.
            instance.Log(category, TraceEventType.Error, title, ex.Message, additionalProperties, eventId);

            // The audit block is made for this one write and disposed right after it. It is given
            // the same dictionary, including ExceptionDetails.
            using (SystemAuditBlock audit = new SystemAuditBlock())
            {
                // Unlike the log entry, the audit falls back to the unexpected-exception text when
                // ex.Message is null or empty. This way the audit record never carries an empty
                // message.
                audit.WriteAudit(title, string.IsNullOrEmpty(ex.Message) ? Resources.UnexpectedException : ex.Message, additionalProperties);
            }
        }

        /// <summary>
        /// Logs an Exception.
        /// </summary>
        /// <param name="instance">The instance to log.</param>
        /// <param name="ex">The exception.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogException(
            this DiagnosisBlockBase instance, Exception ex, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            // Chains through the category overload, so both the default category and the default
            // title apply.
            instance.LogException(DefaultExceptionCategory, ex, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(
            this DiagnosisBlockBase instance, string title, string message, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Error, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs an error using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(
            this DiagnosisBlockBase instance,
            string title,
            string message,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(null, TraceEventType.Error, title, message, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs an error using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(
            this DiagnosisBlockBase instance, string title, Func<string> getMessage, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Error, title, getMessage, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs an error using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(
            this DiagnosisBlockBase instance,
            string title,
            Func<string> getMessage,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(null, TraceEventType.Error, title, getMessage, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs an error using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(this DiagnosisBlockBase instance, Func<string> getMessage, int eventId = 0)
        {
            // The cast picks the dictionary form of Log. No title is passed, only the message
            // getter.
            instance.Log(null, TraceEventType.Error, null, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(this DiagnosisBlockBase instance, string title, int eventId = 0)
        {
            // Binds to the category, title, message overload, so the text becomes the title with
            // no category and no message.
            LogError(instance, null, title, (string)null, eventId);
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(this DiagnosisBlockBase instance, string title, string message, int eventId = 0)
        {
            // The cast picks the dictionary form of Log. A bare null would be ambiguous with the
            // getter form.
            instance.Log(null, TraceEventType.Error, title, message, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs an error using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(this DiagnosisBlockBase instance, string title, Func<string> getMessage, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Error, title, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            string message,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Error, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs an error using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="getAdditionalProperties">Additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            string message,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Error, title, message, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs an error using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            Func<string> getMessage,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Error, title, getMessage, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs an error using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            Func<string> getMessage,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Error, title, getMessage, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(this DiagnosisBlockBase instance, string category, string title, string message, int eventId = 0)
        {
            instance.Log(category, TraceEventType.Error, title, message, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs an error using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(this DiagnosisBlockBase instance, string category, string title, Func<string> getMessage, int eventId = 0)
        {
            instance.Log(category, TraceEventType.Error, title, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogError(
            this DiagnosisBlockBase instance,
            DateTime timestamp,
            string category,
            string title,
            string message,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            // The caller's timestamp is passed on, so the entry can carry a time other than the
            // moment of the call.
            instance.Log(timestamp, category, TraceEventType.Error, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(
            this DiagnosisBlockBase instance, string title, string message, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Warning, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs a warning using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(
            this DiagnosisBlockBase instance,
            string title,
            string message,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(null, TraceEventType.Warning, title, message, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs a warning using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(
            this DiagnosisBlockBase instance, string title, Func<string> getMessage, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Warning, title, getMessage, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs a warning using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(
            this DiagnosisBlockBase instance,
            string title,
            Func<string> getMessage,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(null, TraceEventType.Warning, title, getMessage, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs a warning using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(this DiagnosisBlockBase instance, Func<string> getMessage, int eventId = 0)
        {
            // The cast picks the dictionary form of Log. No title is passed, only the message
            // getter.
            instance.Log(null, TraceEventType.Warning, null, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(this DiagnosisBlockBase instance, string title, int eventId = 0)
        {
            // Binds to the category, title, message overload, so the text becomes the title with
            // no category and no message.
            LogWarning(instance, null, title, (string)null, eventId);
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(this DiagnosisBlockBase instance, string title, string message, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Warning, title, message, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs a warning using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(this DiagnosisBlockBase instance, string title, Func<string> getMessage, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Warning, title, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            string message,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Warning, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs a warning using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            string message,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Warning, title, message, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs a warning using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            Func<string> getMessage,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Warning, title, getMessage, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs a warning using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            Func<string> getMessage,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Warning, title, getMessage, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(this DiagnosisBlockBase instance, string category, string title, string message, int eventId = 0)
        {
            instance.Log(category, TraceEventType.Warning, title, message, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs a warning using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(this DiagnosisBlockBase instance, string category, string title, Func<string> getMessage, int eventId = 0)
        {
            instance.Log(category, TraceEventType.Warning, title, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogWarning(
            this DiagnosisBlockBase instance,
            DateTime timestamp,
            string category,
            string title,
            string message,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            // The caller's timestamp is passed on, so the entry can carry a time other than the
            // moment of the call.
            instance.Log(timestamp, category, TraceEventType.Warning, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs an information.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(
            this DiagnosisBlockBase instance, string title, string message, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Information, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs an information using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(
            this DiagnosisBlockBase instance,
            string title,
            string message,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(null, TraceEventType.Information, title, message, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs an information using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(
            this DiagnosisBlockBase instance, string title, Func<string> getMessage, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Information, title, getMessage, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs an information using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(
            this DiagnosisBlockBase instance,
            string title,
            Func<string> getMessage,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(null, TraceEventType.Information, title, getMessage, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs an information.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(this DiagnosisBlockBase instance, string title, int eventId = 0)
        {
            // Binds to the category, title, message overload, so the text becomes the title with
            // no category and no message.
            LogInformation(instance, null, title, (string)null, eventId);
        }

        /// <summary>
        /// Logs an information.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(this DiagnosisBlockBase instance, string title, string message, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Information, title, message, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs an information using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(this DiagnosisBlockBase instance, Func<string> getMessage, int eventId = 0)
        {
            // The cast picks the dictionary form of Log. No title is passed, only the message
            // getter.
            instance.Log(null, TraceEventType.Information, null, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs an information using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(this DiagnosisBlockBase instance, string title, Func<string> getMessage, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Information, title, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs an information.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            string message,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Information, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs an information using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            string message,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Information, title, message, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs an information using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            Func<string> getMessage,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Information, title, getMessage, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs an information using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            Func<string> getMessage,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Information, title, getMessage, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs an information.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(this DiagnosisBlockBase instance, string category, string title, string message, int eventId = 0)
        {
            instance.Log(category, TraceEventType.Information, title, message, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs an information using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(this DiagnosisBlockBase instance, string category, string title, Func<string> getMessage, int eventId = 0)
        {
            instance.Log(category, TraceEventType.Information, title, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs an information.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogInformation(
            this DiagnosisBlockBase instance,
            DateTime timestamp,
            string category,
            string title,
            string message,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            // The caller's timestamp is passed on, so the entry can carry a time other than the
            // moment of the call.
            instance.Log(timestamp, category, TraceEventType.Information, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs a verbose.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(
            this DiagnosisBlockBase instance, string title, string message, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Verbose, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs a verbose using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(
            this DiagnosisBlockBase instance,
            string title,
            string message,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(null, TraceEventType.Verbose, title, message, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs a verbose using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(
            this DiagnosisBlockBase instance, string title, Func<string> getMessage, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Verbose, title, getMessage, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs a verbose using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(
            this DiagnosisBlockBase instance,
            string title,
            Func<string> getMessage,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(null, TraceEventType.Verbose, title, getMessage, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs a verbose using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(this DiagnosisBlockBase instance, Func<string> getMessage, int eventId = 0)
        {
            // The cast picks the dictionary form of Log. No title is passed, only the message
            // getter.
            instance.Log(null, TraceEventType.Verbose, null, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs a verbose.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(this DiagnosisBlockBase instance, string title, int eventId = 0)
        {
            // Binds to the category, title, message overload, so the text becomes the title with
            // no category and no message.
            LogVerbose(instance, null, title, (string)null, eventId);
        }

        /// <summary>
        /// Logs a verbose.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(this DiagnosisBlockBase instance, string title, string message, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Verbose, title, message, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs a verbose using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(this DiagnosisBlockBase instance, string title, Func<string> getMessage, int eventId = 0)
        {
            instance.Log(null, TraceEventType.Verbose, title, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs a verbose.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            string message,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Verbose, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs a verbose using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            string message,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Verbose, title, message, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs a verbose using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            Func<string> getMessage,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Verbose, title, getMessage, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs a verbose using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="getAdditionalProperties">Additional properties getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(
            this DiagnosisBlockBase instance,
            string category,
            string title,
            Func<string> getMessage,
            Func<IDictionary<string, object>> getAdditionalProperties,
            int eventId = 0)
        {
            instance.Log(category, TraceEventType.Verbose, title, getMessage, getAdditionalProperties, eventId);
        }

        /// <summary>
        /// Logs a verbose.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(this DiagnosisBlockBase instance, string category, string title, string message, int eventId = 0)
        {
            instance.Log(category, TraceEventType.Verbose, title, message, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs a verbose using delegate.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(this DiagnosisBlockBase instance, string category, string title, Func<string> getMessage, int eventId = 0)
        {
            instance.Log(category, TraceEventType.Verbose, title, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs a verbose.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <param name="eventId">The event id.</param>
        public static void LogVerbose(
            this DiagnosisBlockBase instance,
            DateTime timestamp,
            string category,
            string title,
            string message,
            IDictionary<string, object> additionalProperties,
            int eventId = 0)
        {
            // The caller's timestamp is passed on, so the entry can carry a time other than the
            // moment of the call.
            instance.Log(timestamp, category, TraceEventType.Verbose, title, message, additionalProperties, eventId);
        }

        /// <summary>
        /// Logs the specified instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="type">The type.</param>
        /// <param name="title">The title.</param>
        /// <param name="eventId">The event id.</param>
        public static void Log(this DiagnosisBlockBase instance, TraceEventType type, string title, int eventId = 0)
        {
            // The null getter cast selects the category-first getter overload below. This logs a
            // title with no category and no message.
            Log(instance, null, type, title, (Func<string>)null, eventId);
        }

        /// <summary>
        /// Logs the specified instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="type">The type.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventId">The event id.</param>
        public static void Log(this DiagnosisBlockBase instance, TraceEventType type, string title, string message, int eventId = 0)
        {
            // The overloads that take the level first have no category, or take it after the
            // level. The core Log takes the category first, so watch the argument order when
            // adding overloads here.
            instance.Log(null, type, title, message, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs the specified instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="type">The type.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void Log(this DiagnosisBlockBase instance, TraceEventType type, string title, Func<string> getMessage, int eventId = 0)
        {
            instance.Log(null, type, title, getMessage, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs the specified instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="type">The type.</param>
        /// <param name="category">The category.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventId">The event id.</param>
        public static void Log(this DiagnosisBlockBase instance, TraceEventType type, string category, string title, string message, int eventId = 0)
        {
            // Here the level comes before the category, which is the reverse of the core Log call
            // it makes. Swapping the two string arguments would not be caught by the compiler.
            instance.Log(category, type, title, message, (IDictionary<string, object>)null, eventId);
        }

        /// <summary>
        /// Logs the specified instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="category">The category.</param>
        /// <param name="type">The type.</param>
        /// <param name="title">The title.</param>
        /// <param name="getMessage">Message getter.</param>
        /// <param name="eventId">The event id.</param>
        public static void Log(
            this DiagnosisBlockBase instance, string category, TraceEventType type, string title, Func<string> getMessage, int eventId = 0)
        {
            // This is the only extension Log that takes the category before the level. The
            // level-and-title shortcut above relies on it.
            instance.Log(category, type, title, getMessage, (IDictionary<string, object>)null, eventId);
        }
    }
}
