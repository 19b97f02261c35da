// Stand-in for the Transient Fault Handling block's RetryPolicy (Microsoft.Practices.TransientFaultHandling):
// only the members that 007's WCF, SOAP and REST helpers call, written from those callers.
using System;
using System.Threading;

namespace Microsoft.Practices.TransientFaultHandling
{
    /// <summary>
    /// Runs an action and reruns it, after a fixed interval, while it fails with an exception that the
    /// detection strategy calls transient, at most <c>retryCount</c> times; any other failure, or the one after
    /// the last retry, reaches the caller.
    /// </summary>
    public class RetryPolicy
    {
        private readonly ITransientErrorDetectionStrategy _strategy;
        private readonly int _retryCount;
        private readonly TimeSpan _retryInterval;

        public RetryPolicy(ITransientErrorDetectionStrategy errorDetectionStrategy, int retryCount, TimeSpan retryInterval)
        {
            this._strategy = errorDetectionStrategy;
            this._retryCount = retryCount;
            this._retryInterval = retryInterval;
        }

        public void ExecuteAction(Action action)
        {
            this.ExecuteAction(() =>
            {
                action();
                return true;
            });
        }

        public TResult ExecuteAction<TResult>(Func<TResult> func)
        {
            for (var retries = 0; ; retries++)
            {
                try
                {
                    return func();
                }
                catch (Exception ex) when (retries < this._retryCount && this._strategy.IsTransient(ex))
                {
                    Thread.Sleep(this._retryInterval);
                }
            }
        }
    }
}
