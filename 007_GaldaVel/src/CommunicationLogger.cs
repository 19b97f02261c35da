using System;
using System.Diagnostics;
using System.ServiceModel.Security;
using System.Security.Authentication;
using GaldaVel.Auditing;
using GaldaVel.Properties;

namespace GaldaVel
{
    /// <summary>
    /// Log all communication related errors through the service instance auditing provider.
    /// </summary>
    /// <remarks>
    /// Authorization, authentication and security negotiation failures are logged as critical,
    /// all other exceptions as warnings. Nothing is logged when auditing is not enabled.
    /// </remarks>
    public static class CommunicationLogger
    {
        /// <summary>
        /// Logs a communication exception using audit logs.
        /// </summary>
        /// <param name="e">The communication exception.</param>
        public static void LogCommunicationException(Exception e)
        {
            TraceEventType logType = TraceEventType.Warning;
            // Access-denied, authentication and security-negotiation failures are treated as
            // critical. Only the exception's own type is checked; inner exceptions are not
            // examined.
            if (e is System.UnauthorizedAccessException || e is AuthenticationException || e is SecurityNegotiationException || e is SecurityAccessDeniedException)
            {
                logType = TraceEventType.Critical;
            }

            try
            {
                // The audit block is disposed even when WriteAudit throws.
                using (IAuditBlock auditBlock = new SystemAuditBlock())
                {
                    auditBlock.WriteAudit(logType, Resources.CommunicationException, e);
                }
            }
            catch (AuditNotEnabledException)
            {
                //auditing not enabled
            }
        }
    }
}
