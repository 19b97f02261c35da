// Stand-in for the host expression engine's numerical schema attribute.
using System;

namespace Sage.Intergration.SagePay.Payments
{
    /// <summary>
    /// Says how many decimal places a function's result has.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NumericalSchemaDetailsAttribute : Attribute
    {
        public NumericalSchemaDetailsAttribute(int decimalPlaces)
        {
            DecimalPlaces = decimalPlaces;
        }

        public int DecimalPlaces { get; private set; }
    }
}
