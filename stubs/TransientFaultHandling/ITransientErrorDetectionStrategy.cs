// Stand-in for the Transient Fault Handling block's ITransientErrorDetectionStrategy (Microsoft.Practices.TransientFaultHandling).
using System;

namespace Microsoft.Practices.TransientFaultHandling
{
    /// <summary>
    /// Tells which failures are worth another try.
    /// </summary>
    public interface ITransientErrorDetectionStrategy
    {
        bool IsTransient(Exception ex);
    }
}
