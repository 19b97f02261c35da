// Stand-in for the Transient Fault Handling block's RetryPolicy<T> (Microsoft.Practices.TransientFaultHandling).
using System;

namespace Microsoft.Practices.TransientFaultHandling
{
    /// <summary>
    /// A retry policy whose detection strategy is a new <typeparamref name="T"/>.
    /// </summary>
    public class RetryPolicy<T> : RetryPolicy
        where T : ITransientErrorDetectionStrategy, new()
    {
        public RetryPolicy(int retryCount, TimeSpan retryInterval)
            : base(new T(), retryCount, retryInterval)
        {
        }
    }
}
