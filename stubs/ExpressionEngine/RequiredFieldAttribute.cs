// Stand-in for the host expression engine's required field attribute.
using System;

namespace Sage.Intergration.SagePay.Payments
{
    /// <summary>
    /// Names a field that a function reads from its environment.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class RequiredFieldAttribute : Attribute
    {
        public RequiredFieldAttribute(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; private set; }
    }
}
