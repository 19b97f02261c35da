/*
 * Reduces an exception to the one that describes the failure, unwrapping a one-item
 * AggregateException and any TargetInvocationException wrappers, and exposes that exception's
 * message for logging.
 */
namespace GaldaVel.Runtime
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;

    public static class ExceptionExtension
    {
        public static Exception GetUnderlyingException(this Exception e)
        {
            AggregateException aggregateException = e as AggregateException;
            // Only a one-element aggregate is unwrapped, recursively; with several inner
            // exceptions the aggregate itself is kept.
            if (aggregateException != null && aggregateException.InnerExceptions.Count == 1)
            {
                return aggregateException.InnerExceptions[0].GetUnderlyingException();
            }

            while (e is TargetInvocationException)
            {
                e = e.InnerException;
            }

            return e;
        }

        public static string GetExceptionDetails(this Exception e)
        {
            return e.GetUnderlyingException().Message;
        }
    }
}
