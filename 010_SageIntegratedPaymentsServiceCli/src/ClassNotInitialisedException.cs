using System;

namespace Sage.IntegratedPayments.Service.Client
{
    /// <summary>
    /// The client was used before it had what the call needs, such as an authorization header or a dataset.
    /// </summary>
    [Serializable]
    public class ClassNotInitialisedException : Exception
    {
        public ClassNotInitialisedException(string message)
            : base(message)
        {
        }
    }
}
