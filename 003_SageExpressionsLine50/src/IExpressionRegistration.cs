/*
 * Exposes to COM, under a fixed GUID, one parameterless Register call returning a boolean.
 */
using System.Runtime.InteropServices;

namespace Sage.Expressions.Line50
{
    [ComVisible(true)]
    [Guid("5BAB6A12-7939-337F-AD5A-310E3BAA3ADA")]
    public interface IExpressionRegistration
    {
        bool Register();
    }
}
