using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;

namespace GaldaVel.Diagnostics
{
    /// <summary>
    /// Class for performing compound diagnosis tasks.
    /// <para>Diagnosis blocks support a simpler and more efficient way of capturing diagnosis information. This means than they should be preferred over
    /// direct use of <see cref="IDiagnosisWriter"/> instances, but they require you to opt-in. There's a performance hit when using the
    /// <see cref="IDiagnosisWriter.Trace"/> and related methods on <see cref="IDiagnosisWriter"/>, even when logging is not being performed, since the DiagnosisWriter has to
    /// flatten the additional properties object and check to see iff it should be logging. Diagnosis blocks resolve these issues by indirecting the actual
    /// logging operation to the caller, so performance is not compromised while logging is not being performed.</para>
    /// </summary>
    /// <remarks>The diagnosis block is <i>not</i> thread safe.</remarks>
    public class DiagnosisBlock : DiagnosisBlockBase
    {
        /// <summary>
        /// The name of the logging configuration section in application config files for Enterprise Library logging blocks.
        /// </summary>
        /// <remarks>
        /// This is used to read logging configuration information into the diagnosis framework initialisation, so that we maintain a standard for resolving
        /// trace sources: reliance of the 'Logger' main class leaves the blocks no basis on which a writer should be determined, thus Diagnosis Writers can be
        /// unnecessarily misdirected when configuration is set to use a different trace source to that if the current assembly name.
        /// </remarks>
        public const string LoggingConfigurationSection = "loggingConfiguration";

        /// <summary>
        /// The key under which the activity id is added to the additional properties of a log entry.
        /// </summary>
        public const string ActivityId = "ActivityId";

        /// <summary>
        /// We hit the ConfigurationManager persistently for log levels. Lazinessing it will save some time.
        /// </summary>
        private Lazy<LoggingSettings> _loggingSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosisBlock"/> class.
        /// </summary>
        /// <param name="name">The name of the sequence.</param>
        public DiagnosisBlock(string name)
            : base(name)
        {
        }

        internal DiagnosisBlock(string name, LogWriter logWriter)
            : base(name, logWriter)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosisBlock"/> class.
        /// <see cref="DiagnosisBlock"/>.
        /// </summary>
        /// <param name="getName">The method to get the name of the sequence. The method will be invoked in <see cref="DiagnosisBlockBase.Activate"/>.</param>
        public DiagnosisBlock(Func<string> getName)
            : base(getName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosisBlock"/> class.
        /// </summary>
        /// <param name="name">The name of the sequence.</param>
        /// <param name="defaultCategory">The category that calls to <see cref="IDiagnosisWriter.Log"/>, etc. will be logged to when no category
        /// is specified.</param>
        public DiagnosisBlock(string name, string defaultCategory)
            : base(name, defaultCategory)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosisBlock"/> class.
        /// <see cref="DiagnosisBlock"/>.
        /// </summary>
        /// <param name="getName">The method to get the name of the sequence. The method will be invoked in <see cref="DiagnosisBlockBase.Activate"/>.</param>
        /// <param name="defaultCategory">The category that calls to <see cref="IDiagnosisWriter.Log"/>, etc. will be logged to when no category
        /// is specified.</param>
        public DiagnosisBlock(Func<string> getName, string defaultCategory)
            : base(getName, defaultCategory)
        {
        }

        /// <summary>
        /// Constructor for a nested diagnosis block that will trace a named substep of <paramref name="parent"/>.
        /// </summary>
        /// <param name="parent">The parent diagnosis block.</param>
        public DiagnosisBlock(DiagnosisBlock parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Prepares the lazily loaded logging settings.
        /// <para>Logging settings should have already been configured by the application.</para>
        /// </summary>
        protected override void OnInitialise()
        {
            // The settings are read only on first use, not when the block is initialised, so a
            // block that never asks for a category level never touches configuration. The true
            // argument makes the Lazy thread safe, so only one read runs even if levels are
            // requested from several threads at once.
            this._loggingSettings = new Lazy<LoggingSettings>(
                () =>
                {
                    // The cast yields null when the section is missing or of another type, and
                    // Lazy caches that null too, so a section added later is not seen by this
                    // instance.
                    return ConfigurationManager.GetSection(LoggingConfigurationSection) as LoggingSettings;
                },
                true);
        }

        /// <summary>
        /// Calculates the category level for <paramref name="category"/>, and returns it as an enumerated flags type.
        /// <para>Typically, derived classes will use the logging subsystem of Enterprise Library to get the category:</para>
        /// <para><code>
        /// var section = ConfigurationManager.GetSection("loggingConfiguration") as LoggingSettings;
        /// if (section != null && section.TraceSources.Contains(category))
        /// {
        ///     return section.TraceSources.Get(category).DefaultLevel;
        /// }
        /// else
        /// {
        ///     return LogLevels.None;
        /// }
        /// </code></para>
        /// </summary>
        /// <remarks>
        /// The diagnosis block never checks the result of this method to see if the category is enabled, but the result of this method is stored on the
        /// instance. The values are cached on the instance to limit the frequency with which we need to hit an external configuration source, which is
        /// potentially expensive. However, the cached result is used in the base class implementations to early-exit logging for performance, which is the
        /// important point of this framework in the first place.
        /// </remarks>
        /// <param name="category">The category to get the levels for..</param>
        /// <returns>The bitwise combination of all the levels for <paramref name="category"/>. If no levels are known, return <see cref="SourceLevels.Off"/>.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "logWriter", Justification = "False positive in FxCop.")]
        protected override SourceLevels OnGetCategoryLevel(string category)
        {
            // Off is the answer for an empty category, missing settings, or a category with no
            // configured trace source, so such categories are treated as not enabled by the base
            // class.
            var result = SourceLevels.Off;
            if (!string.IsNullOrEmpty(category))
            {
                var loggingSettings = this._loggingSettings.Value;
                if (loggingSettings != null)
                {
                    // Looks the category up by name among the configured trace sources, so the
                    // category string must match a trace source name in the section for its level
                    // to apply.
                    var traceSourceData = loggingSettings.TraceSources.Get(category);
                    if (traceSourceData != null)
                    {
                        result = traceSourceData.DefaultLevel;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Delegates the logging of <paramref name="title"/> with <paramref name="message"/> and <paramref name="additionalProperties"/>
        /// to the appropriate writer.
        /// </summary>
        /// <param name="timestamp">The time stamp representing when the log message was logged.</param>
        /// <param name="activityId">The activity id. See <see cref="IDiagnosisWriter.ActivityId" />.</param>
        /// <param name="category">The category to log <paramref name="title"/> to.</param>
        /// <param name="type">The event type of the log message.</param>
        /// <param name="eventId">The ID of the associated event. May be zero.</param>
        /// <param name="title">The short (one-line-ish) description of the event, e.g. component name, operation involved name, outcome reason, etc.</param>
        /// <param name="message">The message. Should contain more details about the operation, but doesn't have to.</param>
        /// <param name="additionalProperties">The additional properties for the log message.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "logWriter", Justification = "False positive in FxCop.")]
        protected override void OnLog(DateTime timestamp, Guid activityId, string category, TraceEventType type, int eventId, string title, string message, IDictionary<string, object> additionalProperties)
        {
            if (additionalProperties == null)
            {
                // A fresh dictionary lets the ActivityId key be added without touching caller
                // state, and means every entry carries at least that one property.
                additionalProperties = new Dictionary<string, object>();
            }
            else
            {
                // The flattened dictionary is the one that receives the ActivityId key below, so a
                // caller's dictionary is only modified here if flattening hands back the same
                // instance.
                additionalProperties = StructuredLogData.FlattenStructuredData(additionalProperties);
            }

            // An ActivityId key already present in the flattened properties is kept as is, so a
            // caller-supplied value wins over the block's own activity id in the property bag,
            // while the entry's ActivityId property below always takes the block's value.
            if (!additionalProperties.ContainsKey(ActivityId))
            {
                additionalProperties.Add(ActivityId, activityId);
            }

            // Null message and title become empty strings so the entry always carries non-null
            // text. Priority is fixed at 0. The timestamp and activity id are set from the
            // caller's values so they reflect when the log call was made rather than when this
            // entry was built.
            var logEntry = new LogEntry(
                    message ?? string.Empty,
                    category,
                    0,
                    eventId,
                    type,
                    title ?? string.Empty,
                    this.EnsureNoNulls(additionalProperties))
                { ActivityId = activityId, TimeStamp = timestamp };
            // An injected writer, supplied through the internal constructor, takes precedence;
            // without one the static Logger facade is used, which depends on the application
            // having configured Enterprise Library logging.
            if (this.Writer != null)
            {
                this.Writer.Write(logEntry);
            }
            else
            {
                Logger.Write(logEntry);
            }
        }

        /// <summary>
        /// Placeholder written in place of null property values, so formatters and listeners never
        /// receive a null value.
        /// </summary>
        private const string NullReplacementString = "NULL";

        /// <summary>
        /// Ensures there are no null values in <paramref name="additionalProperties" />, by replacing null values with the
        /// <see cref="NullReplacementString"/> constant value.
        /// </summary>
        /// <param name="additionalProperties">The additional properties.</param>
        /// <returns>The dictionary with null values replaced by the <see cref="NullReplacementString" /> value.</returns>
        private IDictionary<string, object> EnsureNoNulls(IDictionary<string, object> additionalProperties)
        {
            // OnLog never passes null here, since it always supplies a dictionary; this guard only
            // matters for other callers, and for them null comes straight back.
            if (additionalProperties == null)
            {
                return additionalProperties;
            }

            // Builds a new dictionary rather than editing in place, so the dictionary passed in is
            // not changed by the replacement. Keys are already unique in the source, so
            // ToDictionary cannot throw on duplicates here.
            return
                additionalProperties.Select(pair => (pair.Value == null) ? new KeyValuePair<string, object>(pair.Key, NullReplacementString) : pair)
                                        .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }
    }
}
