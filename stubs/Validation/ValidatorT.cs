// Stand-in for Enterprise Library Validation's Validator<T> (Microsoft.Practices.EnterpriseLibrary.Validation).
namespace Microsoft.Practices.EnterpriseLibrary.Validation
{
    /// <summary>
    /// A validator of values of type <typeparamref name="T"/>, with a message template and a tag.
    /// </summary>
    public abstract class Validator<T> : Validator
    {
        private readonly string _messageTemplate;

        protected Validator(string messageTemplate, string tag)
        {
            this._messageTemplate = messageTemplate;
            this.Tag = tag;
        }

        public string Tag { get; set; }

        /// <summary>
        /// The template given to the constructor, else <see cref="DefaultMessageTemplate"/>.
        /// </summary>
        public string MessageTemplate
        {
            get { return this._messageTemplate ?? this.DefaultMessageTemplate; }
        }

        protected abstract string DefaultMessageTemplate { get; }

        protected abstract void DoValidate(T objectToValidate, object currentTarget, string key, ValidationResults validationResults);

        protected override void DoValidate(object objectToValidate, object currentTarget, string key, ValidationResults validationResults)
        {
            if (objectToValidate == null || objectToValidate is T)
            {
                this.DoValidate((T)objectToValidate, currentTarget, key, validationResults);
            }
            else
            {
                this.LogValidationResult(validationResults, this.MessageTemplate, currentTarget, key);
            }
        }

        protected void LogValidationResult(ValidationResults validationResults, string message, object target, string key)
        {
            validationResults.AddResult(new ValidationResult(message, target, key, this.Tag));
        }
    }
}
