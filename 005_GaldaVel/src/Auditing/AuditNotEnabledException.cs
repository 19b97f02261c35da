/*
 * Raised by SystemAuditBlock when the audit category is not enabled for Information events.
 */
using System;
using GaldaVel.Diagnostics.Properties;

namespace GaldaVel.Auditing
{
    [Serializable]
    public class AuditNotEnabledException : Exception
    {
        public AuditNotEnabledException() : base(Resources.AuditNotEnabled) { }
    }
}
