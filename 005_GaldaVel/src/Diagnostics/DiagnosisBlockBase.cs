/*
 * Filters log calls by category level and hands the enabled ones to the abstract OnLog. A subclass
 * supplies the level of each category through OnGetCategoryLevel, which is asked once per category
 * and cached under a lock. Construction resolves the name and default category, runs the virtual
 * OnInitialise and then writes a Verbose enter message. Dispose runs Dispose(true) and then writes
 * an exit message with the elapsed milliseconds, so an instance brackets a timed scope. Each Log
 * overload resolves the category first and, in the Func overloads, calls the delegates only when
 * the level is enabled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GaldaVel.Diagnostics.Properties;

namespace GaldaVel.Diagnostics
{
    public abstract partial class DiagnosisBlockBase : IDisposable
    {
        public const string DefaultCategory = "General";

        public const string ExceptionDetailsProperty = "ExceptionDetails";

        public const SourceLevels DefaultSourceLevel = SourceLevels.Off;

        public const TraceEventType EnterExitTraceEventType = TraceEventType.Verbose;

        /// <summary>
        /// Null when no name delegate is given; a null or empty name turns off the enter and exit
        /// messages.
        /// </summary>
        private string _strName;

        private string _strDefaultCategory;

        /// <summary>
        /// Cache of resolved levels per category; entries are never removed, so OnGetCategoryLevel
        /// is asked at most once per category for this instance.
        /// </summary>
        private Dictionary<string, SourceLevels> _categoryLevels = new Dictionary<string, SourceLevels>();

        /// <summary>
        /// Set by OnLogEnter and read by OnLogExit to time the block's lifetime.
        /// </summary>
        private DateTime _start;

        private LogWriter _logWriter;

        protected abstract SourceLevels OnGetCategoryLevel(string category);

        protected abstract void OnLog(DateTime timestamp, Guid activityId, string category, TraceEventType type, int eventId, string title, string message, IDictionary<string, object> additionalProperties);

        protected LogWriter Writer
        {
            get
            {
                return _logWriter;
            }
        }

        protected DiagnosisBlockBase(Func<string> getName)
            : this(getName, String.Empty)
        {
        }

        /// <summary>
        /// A child block named "--&gt;" plus the parent's name, for example "--&gt;Import" for a
        /// parent named "Import", sharing the parent's default category.
        /// </summary>
        protected DiagnosisBlockBase(DiagnosisBlockBase parent)
            : this("-->" + parent._strName, parent._strDefaultCategory)
        {
        }

        protected DiagnosisBlockBase(Func<string> getName, string defaultCategory)
            : this(getName, defaultCategory, null)
        {
        }

        /// <summary>
        /// OnInitialise runs from this constructor, before any derived constructor body, so an
        /// override must not rely on fields the derived constructor sets; LogEnter follows it, so
        /// initialisation is done before the enter message is written.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected DiagnosisBlockBase(Func<string> getName, string defaultCategory, LogWriter logWriter)
        {
            _strName = getName == null ? null : getName();
            // A null or empty default category becomes General.
            _strDefaultCategory = String.IsNullOrEmpty(defaultCategory) ? DefaultCategory : defaultCategory;
            if (logWriter != null)
            {
                _logWriter = logWriter;
            }
            OnInitialise();
            LogEnter();
        }

        public bool IsCategoryLevelEnabled(TraceEventType type)
        {
            return IsCategoryLevelEnabled(_strDefaultCategory, type);
        }

        /// <summary>
        /// Off or unknown levels return false and All returns true. Otherwise the type must be at
        /// least as severe as the level in the low byte, so Warning also enables Error and Critical,
        /// and a value that matches no case returns false.
        /// </summary>
        public bool IsCategoryLevelEnabled(string category, TraceEventType type)
        {
            var level = GetCategoryLevel(category);

            if (level != SourceLevels.Off)
            {
                if (level == SourceLevels.All)
                {
                    return true;
                }

                // Masking with 0xff drops the ActivityTracing bits, so a level of Warning |
                // ActivityTracing is treated as Warning.
                var filter = level & (SourceLevels)0xff;

                // TraceEventType values grow as severity falls (Critical 1, Error 2, Warning 4,
                // Information 8, Verbose 16), so <= admits the given level and everything more
                // severe; with level Information, Warning (4) passes and Verbose (16) does not.
                // Start, Stop and the other activity types are larger still and never pass here.
                switch (filter)
                {
                    case SourceLevels.Critical:
                        return type == TraceEventType.Critical;
                    case SourceLevels.Error:
                        return type <= TraceEventType.Error;
                    case SourceLevels.Warning:
                        return type <= TraceEventType.Warning;
                    case SourceLevels.Information:
                        return type <= TraceEventType.Information;
                    case SourceLevels.Verbose:
                        return type <= TraceEventType.Verbose;
                    default:
                        break;
                }
            }

            return false;
        }

        public SourceLevels GetCategoryLevel()
        {
            return this.GetCategoryLevel(_strDefaultCategory);
        }

        public SourceLevels GetCategoryLevel(string category)
        {
            // The lock is held across OnGetCategoryLevel, so concurrent first lookups of a
            // category wait rather than query the subclass twice.
            lock (_categoryLevels)
            {
                // Normalising first makes null, empty and the default name share one cache entry.
                category = this.GetCategory(category);

                var categoryLevel = SourceLevels.Off;

                if (!_categoryLevels.TryGetValue(category, out categoryLevel))
                {
                    categoryLevel = this.OnGetCategoryLevel(category);

                    _categoryLevels[category] = categoryLevel;
                }

                return categoryLevel;
            }
        }

        public void Log(string category, TraceEventType type, string message)
        {
            this.Log(category, type, null, message);
        }

        public void Log(string category, TraceEventType type, string title, string message)
        {
            this.Log(category, type, title, message, (IDictionary<string, object>)null);
        }

        /// <summary>
        /// The level check comes first, so a disabled record costs only the cached lookup, and the
        /// timestamp is taken only for enabled records.
        /// </summary>
        public void Log(string category, TraceEventType type, string title, string message, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            category = this.GetCategory(category);

            if (this.IsCategoryLevelEnabled(category, type))
            {
                this.OnLog(DateTime.UtcNow, GetActivityId(), category, type, eventId, title, message, additionalProperties);
            }
        }

        /// <summary>
        /// The delegate is called only when the level is enabled, which keeps costly property
        /// building off disabled paths; a null delegate yields null properties.
        /// </summary>
        public void Log(string category, TraceEventType type, string title, string message, Func<IDictionary<string, object>> getAdditionalProperties, int eventId = 0)
        {
            category = this.GetCategory(category);

            if (this.IsCategoryLevelEnabled(category, type))
            {
                this.OnLog(DateTime.UtcNow, GetActivityId(), category, type, eventId, title, message, getAdditionalProperties == null ? null : getAdditionalProperties());
            }
        }

        public void Log(string category, TraceEventType type, string title, Func<string> getMessage, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            category = this.GetCategory(category);

            if (this.IsCategoryLevelEnabled(category, type))
            {
                this.OnLog(DateTime.UtcNow, GetActivityId(), category, type, eventId, title, getMessage == null ? null : getMessage(), additionalProperties);
            }
        }

        public void Log(string category, TraceEventType type, string title, Func<string> getMessage, Func<IDictionary<string, object>> getAdditionalProperties, int eventId = 0)
        {
            category = this.GetCategory(category);

            if (this.IsCategoryLevelEnabled(category, type))
            {
                this.OnLog(DateTime.UtcNow, GetActivityId(), category, type, eventId, title, getMessage == null ? null : getMessage(), getAdditionalProperties == null ? null : getAdditionalProperties());
            }
        }

        /// <summary>
        /// Same as the previous overload, but with a caller-supplied timestamp instead of the
        /// current UTC time.
        /// </summary>
        public void Log(DateTime timestamp, string category, TraceEventType type, string title, Func<string> getMessage, Func<IDictionary<string, object>> getAdditionalProperties, int eventId = 0)
        {
            category = this.GetCategory(category);

            if (this.IsCategoryLevelEnabled(category, type))
            {
                this.OnLog(timestamp, GetActivityId(), category, type, eventId, title, getMessage == null ? null : getMessage(), getAdditionalProperties == null ? null : getAdditionalProperties());
            }
        }

        public void Log(DateTime timestamp, string category, TraceEventType type, string title, string message, IDictionary<string, object> additionalProperties, int eventId = 0)
        {
            category = this.GetCategory(category);

            if (this.IsCategoryLevelEnabled(category, type))
            {
                this.OnLog(timestamp, GetActivityId(), category, type, eventId, title, message, additionalProperties);
            }
        }

        /// <summary>
        /// Falls back from the argument to the block's default category and then to General; for
        /// example null gives the default category and "Audit" stays "Audit".
        /// </summary>
        protected string GetCategory(string category)
        {
            if (String.IsNullOrEmpty(category))
            {
                category = _strDefaultCategory;
            }

            if (String.IsNullOrEmpty(category))
            {
                category = DefaultCategory;
            }

            return category;
        }

        protected virtual void OnInitialise()
        {

        }

        protected void LogEnter()
        {
            OnLogEnter();
        }

        protected void LogExit()
        {
            OnLogExit();
        }

        protected virtual void OnLogEnter()
        {
            if (!string.IsNullOrEmpty(_strName))
            {
                _start = DateTime.UtcNow;

                // Checking before formatting avoids building the message string when Verbose is
                // off; Log would drop the record anyway.
                if (this.IsCategoryLevelEnabled(TraceEventType.Verbose))
                {
                    this.Log(_strDefaultCategory, TraceEventType.Verbose, null, String.Format(Resources.LogEnter, _strName));
                }
            }
        }

        protected virtual void OnLogExit()
        {
            if (!string.IsNullOrEmpty(_strName) && this.IsCategoryLevelEnabled(TraceEventType.Verbose))
            {
                var end = DateTime.UtcNow;

                // Elapsed time since OnLogEnter; an exit 250 ms after entry logs 250.
                var milliseconds = end.Subtract(_start).TotalMilliseconds;

                this.Log(_strDefaultCategory, TraceEventType.Verbose, null, String.Format(Resources.LogExit, _strName, milliseconds));
            }
        }

        public Guid GetActivityId()
        {
            return this.OnGetActivityId();
        }

        /// <summary>
        /// Virtual so a subclass can take the activity id from elsewhere; by default it is the
        /// ambient correlation id.
        /// </summary>
        protected virtual Guid OnGetActivityId()
        {
            return Trace.CorrelationManager.ActivityId;
        }

        public void Dispose()
        {
            // LogExit sits in finally so the exit message is written even when Dispose(bool)
            // throws, in which case SuppressFinalize is skipped.
            try
            {
                Dispose(true);

                GC.SuppressFinalize(this);
            }
            finally
            {
                LogExit();
            }
        }

        protected virtual void Dispose(bool disposing)
        {

        }
    }
}
