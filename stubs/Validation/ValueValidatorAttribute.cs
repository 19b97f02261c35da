// Stand-in for Enterprise Library Validation's ValueValidatorAttribute (Microsoft.Practices.EnterpriseLibrary.Validation.Validators).
using System;

namespace Microsoft.Practices.EnterpriseLibrary.Validation.Validators
{
    /// <summary>
    /// An attribute that creates the validator of the value it is put on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = true)]
    public abstract class ValueValidatorAttribute : Attribute
    {
        public string MessageTemplate { get; set; }

        public string Tag { get; set; }

        public Validator CreateValidator(Type targetType)
        {
            return this.DoCreateValidator(targetType);
        }

        protected abstract Validator DoCreateValidator(Type targetType);
    }
}
