/*
 * Writes audit records through a DiagnosisBlock under the audit category. The constructor creates
 * that DiagnosisBlock and, until some instance has passed the check, throws
 * AuditNotEnabledException when the category is not enabled for Information events. Each record
 * must have a non-empty message and no top-level key containing " - ". Nested dictionaries and
 * lists are then flattened into dotted keys, the activity id is added unless already present, and
 * handlers of the static GetExtendedProperties event may add entries before DiagnosisBlock.Log
 * receives the record. Disposing the block disposes its DiagnosisBlock.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using GaldaVel.Diagnostics;
using GaldaVel.Diagnostics.Properties;

namespace GaldaVel.Auditing
{
    public sealed class SystemAuditBlock : AuditBlock
    {
        private DiagnosisBlock _diagnosisBlock;
        private static readonly object _lock = new object(); 

        /// <summary>
        /// When the caller's properties already hold this key, that value is kept and the
        /// activityId argument is not used.
        /// </summary>
        public const string ActivityId = "ActivityId";        
        private const string KeyValueSeparator = " - ";

        /// <summary>
        /// Static, so handlers subscribed once apply to every instance.
        /// </summary>
        public static event GetExtendedPropertiesEventHandler GetExtendedProperties;

        public SystemAuditBlock()
        {
            OnInitialise();
        }

        protected override void OnWriteAudit(DateTime timestamp, Guid activityId, TraceEventType type, string title, string message, IDictionary<string, object> additionalProperties)
        {
            if (String.IsNullOrEmpty(message))
            { 
                throw new ArgumentNullException(Resources.MessageCannotBeEmpty);
            }

            // Only top-level keys are checked, since this runs before flattening.
            CheckForInvalidKeys(additionalProperties);

            if (additionalProperties == null)
            {
                additionalProperties = new Dictionary<string, object>();
            }
            else
            {
                // When nothing is nested the flattener returns the caller's dictionary itself, so
                // the ActivityId entry and handler additions land in the caller's object;
                // otherwise they go into a new dictionary.
                additionalProperties = StructuredLogData.FlattenStructuredData(additionalProperties);
            }

            if (!additionalProperties.ContainsKey(ActivityId))
            {
                additionalProperties.Add(ActivityId, activityId);
            }

            AddAdditionalProperties(additionalProperties);

            _diagnosisBlock.Log(timestamp, LogCategory, type, title, message, additionalProperties, EventId);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _diagnosisBlock != null)
            {
                _diagnosisBlock.Dispose();
            }

            base.Dispose(disposing);
        }

        private void OnInitialise()
        {
            _diagnosisBlock = new DiagnosisBlock(LogCategory);

            // When the class is constructed, check if the Audit is enabled.
            // If not then we throw an exception that prevents the class being created. 
            if (!hasChecked)
            {
                // A failed check leaves hasChecked false, so each later construction checks again
                // and throws again while the category stays disabled.
                lock (_lock)
                {
                    if (!_diagnosisBlock.IsCategoryLevelEnabled(LogCategory, TraceEventType.Information))
                    {
                        throw new AuditNotEnabledException();
                    }

                    hasChecked = true;
                }
            }
        }

        private void CheckForInvalidKeys(IDictionary<string, object> additionalProperties)
        {
            if (additionalProperties == null)
            {
                return;
            }

            foreach (var key in additionalProperties.Keys)
            {
                // For example a key "Order - Id" throws ArgumentException, while "Order-Id"
                // passes.
                if (key.IndexOf(KeyValueSeparator) >= 0)
                {
                    throw new ArgumentException(
                        String.Format(Resources.AdditionalPropertiesContainsInvalidKey, key));
                }
            }
        }

        private void AddAdditionalProperties(IDictionary<string, object> additionalProperties)
        {
            if (GetExtendedProperties != null)
            {
                GetExtendedProperties(this, new GetExtendedPropertiesEventArgs(additionalProperties));
            }
        }

        private static bool hasChecked;
    }
}
