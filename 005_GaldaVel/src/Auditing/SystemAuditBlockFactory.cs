/*
 * Builds a new SystemAuditBlock per call, so each Get may throw AuditNotEnabledException.
 */
namespace GaldaVel.Auditing
{
    public class SystemAuditBlockFactory : IAuditBlockFactory
    {
        public IAuditBlock Get()
        {
            return new SystemAuditBlock();
        }
    }
}
