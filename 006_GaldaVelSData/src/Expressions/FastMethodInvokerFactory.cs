/*
 * Wraps a reflected method so that calling it rethrows the method's own exception, with its
 * original stack trace, instead of reflection's wrapper.
 */
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Makes invokers of methods that let the method's own exceptions through, not wrapped in a
    /// <see cref="TargetInvocationException"/>.
    /// </summary>
    internal static class FastMethodInvokerFactory
    {
        public static IFastMethodInvoker GetFastMethodInvoker(MethodInfo method)
        {
            return new MethodInvoker(method);
        }

        private sealed class MethodInvoker : IFastMethodInvoker
        {
            private readonly MethodInfo _oMethod;

            public MethodInvoker(MethodInfo method)
            {
                _oMethod = method;
            }

            public object Invoke(object target, object[] parameters)
            {
                try
                {
                    return _oMethod.Invoke(target, parameters);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    // Rethrows the inner exception with its original stack preserved. A
                    // TargetInvocationException with no inner exception is not caught by the
                    // filter and escapes as it is.
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    // This is never reached, because Throw does not return. The compiler cannot
                    // see that, so a statement that ends the path is needed.
                    throw;
                }
            }
        }
    }
}
