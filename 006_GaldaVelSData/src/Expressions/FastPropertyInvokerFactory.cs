using System.Reflection;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Makes the invokers of a property's getter and setter.
    /// </summary>
    internal static class FastPropertyInvokerFactory
    {
        /// <summary>
        /// The getter's invoker takes no arguments, the setter's one; the setter's is null for a read-only property.
        /// </summary>
        public static void GetFastPropertyInvokers(PropertyInfo property, out IFastMethodInvoker get, out IFastMethodInvoker set)
        {
            MethodInfo getter = property.GetGetMethod();
            MethodInfo setter = property.GetSetMethod();
            get = getter == null ? null : FastMethodInvokerFactory.GetFastMethodInvoker(getter);
            set = setter == null ? null : FastMethodInvokerFactory.GetFastMethodInvoker(setter);
        }
    }
}
