using Microsoft.Practices.EnterpriseLibrary.Validation;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;
using System;

namespace GaldaVel.Diagnostics
{
    /// <summary>
    /// Represents a validator attribute that works with <see cref="System.IO.Stream"/> objects.
    /// </summary>
    public class StreamValidatorAttribute : ValueValidatorAttribute
    {
        /// <summary>
        /// These defaults are shared with StreamValidator so a validator built in code and one
        /// built from this attribute start with the same rules: null rejected, writability not
        /// required.
        /// </summary>
        internal const Boolean DefaultAllowNull = false;
        internal const Boolean DefaultWritable = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamValidatorAttribute" /> class.
        /// </summary>
        public StreamValidatorAttribute()
        {
            // Set explicitly so an attribute that names neither property still carries the shared
            // defaults into the validator it creates.
            this.AllowNull = DefaultAllowNull;
            this.Writable = DefaultWritable;
        }

        /// <summary>
        /// Gets or sets whether null streams are allowed.
        /// </summary>
        /// <value><c>true</c> if null streams are allowed; otherwise, <c>false</c>.</value>
        public Boolean AllowNull { get; set; }

        /// <summary>
        /// Gets or sets whether the stream can be written to.
        /// </summary>
        /// <value><c>true</c> if the stream is writable; otherwise, <c>false</c>.</value>
        public Boolean Writable { get; set; }

        /// <summary>
        /// Creates a parameterized <see cref="StreamValidator"/>.
        /// </summary>
        /// <param name="targetType">Ignored</param>
        protected override Validator DoCreateValidator(Type targetType)
        {
            // The target type is not used; every attribute yields a stream validator that copies
            // the current AllowNull and Writable values.
            return new StreamValidator(this.MessageTemplate, this.Tag)
            {
                AllowNull = AllowNull,
                Writable = Writable
            };
        }
    }
}
