// Stand-in for Enterprise Library Validation's Validator (Microsoft.Practices.EnterpriseLibrary.Validation):
// only the members that 005's StreamValidator calls, written from that caller.
namespace Microsoft.Practices.EnterpriseLibrary.Validation
{
    /// <summary>
    /// Checks a value and reports each broken rule in a <see cref="ValidationResults"/>.
    /// </summary>
    public abstract class Validator
    {
        /// <summary>
        /// Validates <paramref name="target"/> and returns what was found.
        /// </summary>
        public ValidationResults Validate(object target)
        {
            var results = new ValidationResults();
            this.DoValidate(target, target, null, results);
            return results;
        }

        protected abstract void DoValidate(object objectToValidate, object currentTarget, string key, ValidationResults validationResults);
    }
}
