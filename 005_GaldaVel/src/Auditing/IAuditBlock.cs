/*
 * Declares what IAuditBlockFactory.Get hands out: one WriteAudit per mix of optional timestamp,
 * optional event type, and extra properties given as a dictionary or as a function that builds
 * one, plus a form for an exception. Being IDisposable, each block obtained is meant to be
 * disposed once its entries are written.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace GaldaVel.Auditing
{
    /// <summary>
    /// Writes audit entries. Overloads without a timestamp use the current UTC time, and overloads
    /// without a type use Information.
    /// </summary>
    public interface IAuditBlock : IDisposable
    {
        /// <summary>
        /// The only overload that takes an Exception in place of a message; it has no timestamp or
        /// properties form.
        /// </summary>
        void WriteAudit(TraceEventType type, string title, Exception ex);

        void WriteAudit(string title, string message);

        void WriteAudit(TraceEventType type, string title, string message);

        void WriteAudit(string title, string message, IDictionary<string, object> additionalProperties);

        void WriteAudit(TraceEventType type, string title, string message, IDictionary<string, object> additionalProperties);

        void WriteAudit(DateTime timestamp, string title, string message, IDictionary<string, object> additionalProperties);

        void WriteAudit(DateTime timestamp, TraceEventType type, string title, string message, IDictionary<string, object> additionalProperties);

        /// <summary>
        /// From here on the properties come as a Func that builds the dictionary; the interface
        /// does not fix when, or whether, it is called.
        /// </summary>
        void WriteAudit(string title, string message, Func<IDictionary<string, object>> additionalProperties);

        void WriteAudit(TraceEventType type, string title, string message, Func<IDictionary<string, object>> additionalProperties);

        void WriteAudit(DateTime timestamp, string title, string message, Func<IDictionary<string, object>> additionalProperties);

        void WriteAudit(DateTime timestamp, TraceEventType type, string title, string message, Func<IDictionary<string, object>> additionalProperties);
    }
}
