using Microsoft.Practices.EnterpriseLibrary.Validation;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;
using GaldaVel.Diagnostics.Properties;
using System;
using System.IO;

namespace GaldaVel.Diagnostics
{
    /// <summary>
    /// Represents a validator that works with <see cref="System.IO.Stream"/> objects.
    /// </summary>
    public class StreamValidator : Validator<Stream>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StreamValidator" /> class.
        /// </summary>
        public StreamValidator(String messageTemplate, String tag)
            : base(messageTemplate, tag)
        {
            // Both checks start from the attribute's defaults, so a caller that sets nothing gets
            // null rejected and no write check.
            this.AllowNull = StreamValidatorAttribute.DefaultAllowNull;
            this.Writable = StreamValidatorAttribute.DefaultWritable;
        }

        /// <summary>
        /// Gets or sets whether nulls are allowed.
        /// </summary>
        /// <value><c>true</c> if nulls are allowed; otherwise, <c>false</c>.</value>
        public Boolean AllowNull { get; set; }

        /// <summary>
        /// Gets or sets whether the stream can be written to.
        /// </summary>
        /// <value><c>true</c> if the stream is writable; otherwise, <c>false</c>.</value>
        public Boolean Writable { get; set; }

        /// <summary>
        /// The default message template.
        /// </summary>
        protected override String DefaultMessageTemplate
        {
            // Used only when no message template is supplied; the two checks below format their
            // own resource messages.
            get { return Resources.InvalidStream; }
        }

        /// <summary>
        /// Performs the actual validation.
        /// </summary>
        protected override void DoValidate(Stream objectToValidate, Object currentTarget, String key, ValidationResults validationResults)
        {
            // A null stream is reported only when nulls are disallowed, and then validation stops
            // short of the write check below.
            if (!this.AllowNull && objectToValidate == null)
            {
                this.LogValidationResult(
                    validationResults,
                    ValidationBlock.FormatMessage(Resources.NullStreamNotAllowed, objectToValidate, key, this.Tag),
                    currentTarget,
                    key);
            }

            // The null test comes first, so a null stream never reaches CanWrite and, with
            // AllowNull set, passes even when Writable is true.
            if (objectToValidate != null && this.Writable && !objectToValidate.CanWrite)
            {
                this.LogValidationResult(
                    validationResults,
                    ValidationBlock.FormatMessage(Resources.StreamNotWritable, objectToValidate, key, this.Tag),
                    currentTarget,
                    key);
            }
        }
    }
}
