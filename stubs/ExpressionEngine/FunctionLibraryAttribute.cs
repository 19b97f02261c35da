// Stand-in for the host expression engine's function library attribute (its namespace as 003 spells it).
using System;

namespace Sage.Intergration.SagePay.Payments
{
    /// <summary>
    /// Marks a class whose public methods the expression engine offers as functions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FunctionLibraryAttribute : Attribute
    {
        public FunctionLibraryAttribute(FunctionLibraryOptions options)
        {
            Options = options;
        }

        public FunctionLibraryOptions Options { get; private set; }
    }
}
