namespace GaldaVel.Auditing
{
    /// <summary>
    /// Makes the audit blocks that entries are written through.
    /// </summary>
    public interface IAuditBlockFactory
    {
        IAuditBlock Get();
    }
}
