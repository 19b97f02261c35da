/*
 * Validates an object graph against type metadata and collects problems as error diagnoses rather
 * than stopping at the first one. Validate starts the work on a background task. OnValidate checks
 * the request verb once, then walks the scalar properties and relationships of the type and of
 * each base type, recording every metadata property name in a dictionary so that leftover names on
 * the object can be reported as unexpected. Scalar values are checked against their length,
 * pattern, date, digit and range limits, converted, and written back through the accessor. Related
 * objects are validated by recursing into OnValidate, appending to the same error list.
 */
namespace GaldaVel.SData.Schemas
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using GaldaVel.Diagnostics;
    using GaldaVel.SData.Properties;

    /// <summary>
    /// Validates model instances against a ContractProcessor.
    /// </summary>
    public class ResourceValidator
    {
        private readonly ContractProcessor _contractProcessor;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceValidator"/> class.
        /// </summary>
        /// <param name="contractProcessor">Schema information to validate against.</param>
        public ResourceValidator(ContractProcessor contractProcessor)
        {
            _contractProcessor = contractProcessor;
        }

        /// <summary>
        /// Validates the target of a context using an accessor.
        /// </summary>
        /// <param name="accessor">Helper object to lookup property values within the target.</param>
        /// <param name="context">Contextual data for validation.</param>
        /// <returns>Results of the validation process.</returns>
        public Task<Diagnosis[]> Validate(IResourcePropertyAccessor accessor, ResourceValidatorContext context)
        {
            if (accessor == null)
            {
                throw new ArgumentNullException("accessor");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // The whole walk runs on a thread-pool task, so an exception thrown during validation
            // (for example by an enum with no values or an unknown verb) surfaces through the
            // returned task rather than from this call.
            return Task.Factory.StartNew(() =>
            {
                var errors = new List<Diagnosis>();
                return this.OnValidate(accessor, context, errors);
            });
        }

        /// <summary>
        /// Organizes running asynchronous validation operations in a single unit.
        /// </summary>
        /// <param name="accessor">Helper object to lookup property values within the target.</param>
        /// <param name="context">Contextual data for validation.</param>
        /// <param name="errors">Errors will be aggregated here.</param>
        /// <returns>Results of the validation process.</returns>
        protected virtual Diagnosis[] OnValidate(IResourcePropertyAccessor accessor, ResourceValidatorContext context, List<Diagnosis> errors)
        {
            Object resource = context.Target;
            TypeMetadata type = context.TypeMetadata;

            // Holds each metadata property name seen for this object and its base types. The
            // comparison ignores case, so a target property "name" counts as handled by metadata
            // "Name". Each nested object gets its own dictionary, so its names are tracked
            // separately.
            Dictionary<string, bool> processedProperties = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

            // When references are allowed and the object is only a reference, the verb, scalar and
            // relationship checks are all skipped and the dictionary stays empty. Any property on
            // it that is not an SData property is then reported as unexpected.
            if (!context.AllowReferences || !SDataJsonSerializer.IsReference(accessor, resource))
            {
                if (context.CheckVerbIsAllowed)
                {
                    if (!(CanPerformRequestVerbOnType(context.RequestVerb, type)))
                    {
                        // The error is recorded and validation goes on, so a disallowed verb still
                        // yields any property errors as well.
                        AddError(errors, string.Format(CultureInfo.CurrentCulture, Resources.ErrorInvalidRequestOnType, type.Name, context.RequestVerb.ToString()));
                    }
                }

                // Clearing the flag on the caller's context means the verb is checked at most once
                // per context, even if the same context is passed in again.
                context.CheckVerbIsAllowed = false;

                CheckSimpleProperties(accessor, context, processedProperties, errors);
                ProcessRelationships(accessor, context, processedProperties, errors);
            }

            // Runs for references too, comparing the object's actual property names with those
            // recorded above.
            CheckForUnprocessedProperties(accessor, resource, type, processedProperties, errors);

            // In recursive calls this array is ignored, because the child has already appended its
            // errors to the shared list.
            return errors.ToArray();
        }

        /// <summary>
        /// Adds an error to an existing collection of strongly typed Diagnoses.
        /// </summary>
        /// <param name="errors">The collection being added to.</param>
        /// <param name="message">The message to be added to the colleciton.</param>
        protected void AddError(IList<Diagnosis> errors, string message)
        {
            // Every message becomes an Error-severity diagnosis with the application code, so
            // nothing here produces warnings.
            Diagnosis error = new Diagnosis(Severity.Error, message, DiagnosisCode.ApplicationDiagnosis);
            errors.Add(error);
        }

        /// <summary>
        /// Identifies if a property is a  relationship.
        /// </summary>
        /// <param name="property">Potential relationship definition.</param>
        /// <returns>True if the property is a relationship, otherwise false.</returns>
        protected bool IsRelationship(PropertyMetadata property)
        {
            // Object and Collection usages are handled by ProcessRelationships, and every other
            // usage by CheckSimpleProperties, so the two methods split the properties between
            // them.
            return property.DataType.Usage == TypeUsage.Object || property.DataType.Usage == TypeUsage.Collection;
        }

        /// <summary>
        /// Checks to see if all the primitive properties are the correct type.
        /// </summary>
        /// <param name="accessor">Used to get and set property values.</param>
        /// <param name="context">Contextual information about the validation.</param>
        /// <param name="processed">Tracks which properties have been processed.</param>
        /// <param name="errors">Errors will be aggregated here.</param>
        protected void CheckSimpleProperties(IResourcePropertyAccessor accessor, ResourceValidatorContext context, Dictionary<string, bool> processed, List<Diagnosis> errors)
        {
            var typeMetadata = context.TypeMetadata;
            var resource = context.Target;
            var requestVerb = context.RequestVerb;

            foreach (PropertyMetadata property in typeMetadata.GetProperties())
            {
                if (!(this.IsRelationship(property)))
                {
                    // Add throws ArgumentException if the name is already recorded, so property
                    // names must be unique, ignoring case, across a type and its base types.
                    processed.Add(property.Name, true);

                    Type expectedType = null;

                    // The runtime and the metadata don't always agree on what
                    // underlying type an enum should be, so let the model convert
                    // whatever it wants to an enum and then we convert it into
                    // the correct type.
                    if ((property.DataType.Usage) != TypeUsage.Enumeration)
                    {
                        expectedType = property.DataType.RuntimeType;
                    }

                    object atta;

                    // A value that is present but null is handled like a missing one and falls
                    // through to the required-property check below.
                    if (accessor.TryGetValue(resource, property.Name, expectedType, out atta) && atta != null)
                    {
                        bool changed = false;
                        // Relationships were filtered out above, so only Simple and Enumeration
                        // usages are expected here. Any other usage throws.
                        switch (property.DataType.Usage)
                        {
                            case TypeUsage.Simple:
                                this.ValidateAndConvertSimpleProperty(ref atta, property, errors, out changed);
                                break;
                            case TypeUsage.Enumeration:
                                this.ValidateAndConvertEnumProperty(ref atta, property, errors, out changed);
                                break;
                            default:
                                throw new InvalidOperationException(); // invalid property type
                        }

                        // Converted values are written back to the target, so after validation the
                        // object holds the runtime type or the enum item's own spelling.
                        if (changed)
                        {
                            accessor.SetValue(resource, property.Name, atta);
                        }
                    }
                    else
                    {
                        // PATCH carries partial data, so absent properties are never reported for
                        // it.
                        if (!(requestVerb.IsPatch()))
                        {
                            // A property is required when it is neither unsupported nor nillable,
                            // or when it is mandatory and the verb is POST. For example, a
                            // nillable, mandatory property missing from a POST is an error, but
                            // the same property missing from a PUT is not.
                            if ((!(property.IsUnsupported) && !(property.IsNillable)) || (property.IsMandatory && requestVerb.IsPost()))
                            {
                                this.AddError(
                                    errors,
                                    string.Format(
                                        CultureInfo.CurrentCulture,
                                        Resources.ErrorPropertyNotPresent,
                                        property.Name,
                                        typeMetadata.Name));
                            }
                        }
                    }
                }
            }

            if (typeMetadata.BaseType != (TypeMetadata)null)
            {
                // Base-type properties are checked against the same target and the same
                // dictionary. The new context has references disallowed, and this method never
                // reads its verb flag.
                this.CheckSimpleProperties(accessor, new ResourceValidatorContext(requestVerb, resource, typeMetadata.BaseType, false), processed, errors);
            }
        }

        /// <summary>
        /// Recursively processes child and associated properties on the object.
        /// </summary>
        /// <param name="accessor">Used to get and set property values.</param>
        /// <param name="context">Contextual information about the validation.</param>
        /// <param name="processed">Tracks which properties have been processed.</param>
        /// <param name="errors">Errors will be aggregated here.</param>
        protected void ProcessRelationships(IResourcePropertyAccessor accessor, ResourceValidatorContext context, Dictionary<string, bool> processed, List<Diagnosis> errors)
        {
            var typeMetadata = context.TypeMetadata;
            var resource = context.Target;
            var requestVerb = context.RequestVerb;

            // This is a second pass over the same property list, taking only the Object and
            // Collection properties that the first pass left alone.
            foreach (PropertyMetadata property in typeMetadata.GetProperties())
            {
                if (this.IsRelationship(property))
                {
                    processed.Add(property.Name, true);

                    object atta;

                    // No expected type is passed, so the accessor returns the raw related value.
                    if (accessor.TryGetValue(resource, property.Name, null, out atta))
                    {
                        if (atta != (object)null)
                        {
                            if (property.DataType.Usage == TypeUsage.Object)
                            {
                                // References are allowed for every relationship except Child. An
                                // associated object sent as a bare reference is therefore not
                                // checked in depth, while a child is always validated fully.
                                var childContext = new ResourceValidatorContext(requestVerb, atta, property.DataType, !(property.Relationship == RelationshipType.Child));
                                // The verb applies to the root resource only, so nested objects
                                // are never checked against their own type's verb permissions.
                                childContext.CheckVerbIsAllowed = false;

                                this.OnValidate(accessor, childContext, errors);
                            }
                            else
                            {
                                // Collection
                                if (property.DataType.Usage == TypeUsage.Collection)
                                {
                                    // A value that is not enumerable is skipped without an error.
                                    var children = atta as System.Collections.IEnumerable;
                                    if (children != (object)null)
                                    {
                                        foreach (Object child in children)
                                        {
                                            // Each element is validated against the collection's
                                            // member type, using the same reference rule as a
                                            // single object. An empty collection adds nothing.
                                            var childContext = new ResourceValidatorContext(requestVerb, child, property.DataType.CollectionMemberType, !(property.Relationship == RelationshipType.Child));
                                            childContext.CheckVerbIsAllowed = false;

                                            this.OnValidate(accessor, childContext, errors);
                                        }
                                    }
                                }
                                else
                                {
                                    throw new InvalidOperationException();
                                }
                            }
                        }
                    }
                }
            }

            if (typeMetadata.BaseType != (TypeMetadata)null)
            {
                // As with simple properties, base-type relationships share the target and the
                // dictionary.
                this.ProcessRelationships(accessor, new ResourceValidatorContext(requestVerb, resource, typeMetadata.BaseType, false), processed, errors);
            }
        }

        /// <summary>
        /// Reports each property name the accessor finds on the target that is neither recorded in
        /// the dictionary nor an SData property. Each such name adds one error naming the property
        /// and the type.
        /// </summary>
        private void CheckForUnprocessedProperties(IResourcePropertyAccessor accessor, Object target, TypeMetadata type, Dictionary<string, bool> processed, List<Diagnosis> errors)
        {
            foreach (string propertyName in accessor.GetPropertyNames(target))
            {
                if (!(processed.ContainsKey(propertyName)) && !SDataJsonSerializer.IsSDataProperty(propertyName))
                {
                    this.AddError(
                        errors,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ErrorUnexpectedProperty,
                            propertyName,
                            type.Name));
                }
            }
        }

        /// <summary>
        /// Validates that value correctly converts to the specified type.  If so, the value will be converted into that type
        /// </summary>
        /// <param name="value">The value of the simple property.</param>
        /// <param name="property">The specified property metadata.</param>
        /// <param name="errors">Errors will be aggregated here.</param>
        /// <param name="changed">Returns true if the value changed (i.e. a conversion took place), or false.</param>
        private void ValidateAndConvertSimpleProperty(ref object value, PropertyMetadata property, List<Diagnosis> errors, out bool changed)
        {
            TypeMetadata propertyType = property.DataType;

            // Only properties with simple usage may reach this method.
            if (propertyType.Usage != TypeUsage.Simple)
            {
                throw new InvalidOperationException();
            }

            changed = false;

            // Without a runtime type the value is accepted as it is, and neither the attribute
            // checks nor the conversion run.
            if (propertyType.RuntimeType == null)
            {
                // there, nothing else to do
                return;
            }

            // Attribute checks see the raw value before any conversion, for example a string that
            // has not yet become a DateTime.
            this.ValidateSmeAttributes(value, property, errors);

            // For example, an Int32 value for an Int32 property, or a subclass instance for a base
            // runtime type, needs no conversion and leaves changed false.
            if (propertyType.RuntimeType.IsAssignableFrom(value.GetType()))
            {
                return;
            }

            try
            {
                // The conversion uses the current culture through IConvertible. For example, a
                // long 5 for an int property becomes int 5 and changed is set to true. The text
                // "abc" for an int throws FormatException, which is caught below; value is not
                // reassigned, so the message shows what was sent.
                value = Convert.ChangeType(value, propertyType.RuntimeType);
                changed = true;
            }
            catch
            {
                this.AddError(
                    errors,
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.ErrorCantConvertSimpleType,
                        value,
                        propertyType.Name));
            }
        }

        /// <summary>
        /// Each check adds its own errors, so one value can produce several diagnoses. Each check
        /// returns early when its metadata rule does not apply.
        /// </summary>
        private void ValidateSmeAttributes(object value, PropertyMetadata property, List<Diagnosis> errors)
        {
            this.ValidateStringLength(value, property, errors);
            this.ValidateFormat(value, property, errors);
            this.ValidateAllowHistorical(value, property, errors);
            this.ValidateFractionDigits(value, property, errors);
            this.ValidateNumericValue(value, property, errors);
            this.ValidateDateOnly(value, property, errors);
        }

        private void ValidateAllowHistorical(object value, PropertyMetadata property, List<Diagnosis> errors)
        {
            // Past dates are rejected only when the metadata forbids historical values.
            if (property.AllowHistorical)
            {
                return;
            }

            using (var diagBlock = new DiagnosisBlock("ResourceValidator::ValidateNotHistoricalDate", DiagnosticsCategory.SData.ResourceValidator))
            {
                // The flag on a property whose runtime type is not DateTime is a metadata mistake.
                // It is logged and reported as an error for the request.
                if (property.DataType.RuntimeType != typeof(DateTime))
                {
                    diagBlock.LogError(Resources.ErrorAllowHistoricalOnlyOnDate, Resources.ErrorAllowHistoricalOnlyOnDate, 0);
                    this.AddError(errors, Resources.ErrorAllowHistoricalOnlyOnDate);
                    return;
                }

                // The value is parsed through its string form in the current culture. A text that
                // cannot be parsed is skipped here and recorded as an error by the conversion step.
                DateTime date;
                if (!DateTime.TryParse(value.ToString(), out date))
                {
                    return;
                }

                // Only the calendar date is compared with today's UTC date, so any time today
                // passes and yesterday fails.
                if (date.Date < DateTime.UtcNow.Date)
                {
                    this.AddError(
                        errors,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ErrorDateIsInThePast,
                            property.Name));
                }
            }
        }

        private void ValidateFractionDigits(object value, PropertyMetadata property, List<Diagnosis> errors)
        {
            // Only decimal properties have their scale checked. FractionDigits is not read for any
            // other type.
            if (property.DataType.RuntimeType != typeof(decimal))
            {
                return;
            }

            using (new DiagnosisBlock("ResourceValidator::ValidateFractionDigits", DiagnosticsCategory.SData.ResourceValidator))
            {
                // The value is converted to decimal. A value that cannot be converted is skipped
                // here and recorded as an error by the conversion step.
                decimal dec;
                try
                {
                    // Convert.ToDecimal keeps the scale of the source, so "12.340" gives scale 3
                    // and trailing zeros count as digits.
                    dec = Convert.ToDecimal(value, CultureInfo.CurrentCulture);
                }
                catch
                {
                    return;
                }

                // GetBits returns four ints. The last one holds the scale in bits 16 to 23, which
                // BitConverter places in byte 2 on a little-endian machine. For example, 12.345
                // gives a last int of 0x00030000 and a scale of 3, so FractionDigits 2 adds an
                // error, while 12.3 (scale 1) passes.
                var decBits = Decimal.GetBits(dec);

                //// last integer of decBits has the scale
                byte[] bytes = BitConverter.GetBytes(decBits[3]);

                //// second byte is the scale
                var scale = bytes[2];

                //// compare with the SME
                if (scale > property.FractionDigits)
                {
                    this.AddError(
                        errors,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ErrorIncorrectDecimalDigitCount,
                            property.Name));
                }
            }
        }

        private void ValidateDateOnly(object value, PropertyMetadata property, List<Diagnosis> errors)
        {
            if (!property.DateOnly)
            {
                return;
            }

            using (var diagBlock = new DiagnosisBlock("ResourceValidator::ValidateDateOnly", DiagnosticsCategory.SData.ResourceValidator))
            {
                // The DateOnly flag is a metadata mistake on a property whose runtime type is not
                // DateTime, and it is reported the same way.
                if (property.DataType.RuntimeType != typeof(DateTime))
                {
                    diagBlock.LogError(Resources.ErrorDateOnlyOnDate, Resources.ErrorDateOnlyOnDate, 0);
                    this.AddError(errors, Resources.ErrorDateOnlyOnDate);
                    return;
                }

                // As in ValidateAllowHistorical, a text that cannot be parsed is left to the
                // conversion step.
                DateTime date;
                if (!DateTime.TryParse(value.ToString(), out date))
                {
                    return;
                }

                // A value whose time of day is not midnight is rejected. For example, a parsed
                // time of 14:30 fails and 00:00 passes.
                if (date.TimeOfDay != new TimeSpan())
                {
                    this.AddError(
                        errors,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ErrorDateHasTimePart,
                            property.Name));
                }
            }
        }

        private void ValidateNumericValue(object value, PropertyMetadata property, List<Diagnosis> errors)
        {
            // With neither bound set, the value is not parsed at all.
            if (!property.MinValue.HasValue && !property.MaxValue.HasValue)
            {
                return;
            }

            using (var diagBlock = new DiagnosisBlock("ResourceValidator::ValidateNumericValue", DiagnosticsCategory.SData.ResourceValidator))
            {
                //// try to convert to decimal
                decimal number;
                // The text is parsed in the current culture. A value that is not numeric, such as
                // a name or a date, is reported as a misuse of the bounds rather than as a range
                // failure.
                if (!decimal.TryParse(value.ToString(), out number))
                {
                    diagBlock.LogError(Resources.ErrorMinMaxValueOnlyOnDecimal, Resources.ErrorMinMaxValueOnlyOnDecimal, 0);
                    this.AddError(errors, Resources.ErrorMinMaxValueOnlyOnDecimal);
                    return;
                }

                // Any bound that is set is enforced, including 0 and negative bounds.
                if (property.MinValue.HasValue)
                {
                    // Bounds are inclusive: with MinValue 0, a value of 0 passes and -1 fails.
                    if (number < property.MinValue.Value)
                    {
                        this.AddError(
                            errors,
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ErrorBelowMinValue,
                                property.Name));
                    }
                }

                if (property.MaxValue.HasValue)
                {
                    // With MaxValue 10, a value of 10 passes and 10.5 fails.
                    if (number > property.MaxValue.Value)
                    {
                        this.AddError(
                            errors,
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ErrorAboveMaxValue,
                                property.Name));
                    }
                }
            }
        }

        private void ValidateFormat(object value, PropertyMetadata property, List<Diagnosis> errors)
        {
            // A null pattern means no format rule applies. An empty pattern is a metadata error,
            // handled below.
            if (property.Format == null)
            {
                return;
            }

            using (var diagBlock = new DiagnosisBlock("ResourceValidator::ValidateFormat", DiagnosticsCategory.SData.ResourceValidator))
            {
                if (property.DataType.RuntimeType != typeof(string))
                {
                    diagBlock.LogError(Resources.ErrorFormatOnlyOnString, Resources.ErrorFormatOnlyOnString, 0);
                    this.AddError(errors, Resources.ErrorFormatOnlyOnString);
                    return;
                }

                if (property.Format == string.Empty)
                {
                    diagBlock.LogError(Resources.ErrorFormatShouldNotBeEmpty, Resources.ErrorFormatShouldNotBeEmpty, 0);
                    this.AddError(errors, Resources.ErrorFormatShouldNotBeEmpty);
                    return;
                }

                string valueString = value.ToString();

                //// test for nullable is needed, because some sme's e.g. TicketBase has a format-Property which is
                //// nullable, but set to an empty string
                if (property.IsNillable && string.IsNullOrEmpty(valueString))
                {
                    return;
                }

                // Match searches anywhere in the text, so a pattern without anchors such as [0-9]+
                // accepts "abc1". An invalid pattern makes the Regex constructor throw
                // ArgumentException, which is not caught here.
                Regex regEx = new Regex(property.Format);
                Match m = regEx.Match(valueString);
                if (!m.Success)
                {
                    this.AddError(
                        errors,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ErrorNoRegexMatch,
                            property.Name));
                }
            }
        }

        private void ValidateStringLength(object value, PropertyMetadata property, List<Diagnosis> errors)
        {
            if (!property.MinLength.HasValue && !property.MaxLength.HasValue)
            {
                return;
            }

            using (var diagBlock = new DiagnosisBlock("ResourceValidator::ValidateStringLength", DiagnosticsCategory.SData.ResourceValidator))
            {
                // Both bounds set to zero is treated as a metadata error. A single zero bound just
                // means there is no limit on that side.
                if (property.MinLength.HasValue && property.MaxLength.HasValue && property.MinLength.Value == 0 && property.MaxLength.Value == 0)
                {
                    diagBlock.LogError(Resources.ErrorLengthMinMaxZero, Resources.ErrorLengthMinMaxZero, 0);
                    this.AddError(errors, Resources.ErrorLengthMinMaxZero);
                    return;
                }

                if (property.DataType.RuntimeType != typeof(string))
                {
                    diagBlock.LogError(Resources.ErrorLengthOnlyOnString, Resources.ErrorLengthOnlyOnString, 0);
                    this.AddError(errors, Resources.ErrorLengthOnlyOnString);
                    return;
                }

                string valueString = (string)value;

                // A bound of 0 or less is ignored. For example, MinLength 3 rejects "ab".
                if (property.MinLength.HasValue && property.MinLength.Value > 0)
                {
                    if (valueString.Length < property.MinLength)
                    {
                        this.AddError(
                            errors,
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ErrorStringBelowMinLength,
                                property.Name,
                                property.MinLength));
                    }
                }

                if (property.MaxLength.HasValue && property.MaxLength.Value > 0)
                {
                    // For example, MaxLength 5 accepts "abcde" and rejects "abcdef".
                    if (valueString.Length > property.MaxLength)
                    {
                        this.AddError(
                            errors,
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ErrorStringExceedsMaxLength,
                                property.Name,
                                property.MaxLength));
                    }
                }
            }
        }

        /// <summary>
        /// Validates that value correctly converts to the specified enum type.
        /// </summary>
        /// <param name="value">The value of the simple property.</param>
        /// <param name="property">The specified property that uses the enum as its type.</param>
        /// <param name="errors">Errors will be aggregated here.</param>
        /// <param name="changed">Returns true if the value changed (i.e. a conversion took place), or false.</param>
        private void ValidateAndConvertEnumProperty(ref object value, PropertyMetadata property, List<Diagnosis> errors, out bool changed)
        {
            var enumType = property.DataType;

            if (enumType.Usage != TypeUsage.Enumeration)
            {
                throw new InvalidOperationException();
            }

            changed = false;

            var enumValues = enumType.GetEnumValues();
            if ((enumValues == null) || (enumValues.Length == 0))
            {
                // An enum with no items in its metadata is a server-side fault, so an exception
                // carrying status 500 is thrown instead of adding an error.
                throw new DiagnosesException(Resources.ErrorConvertingEnum, HttpStatusCode.InternalServerError);
            }

            // Convert.ToString gives the text of whatever the accessor returned, such as a number
            // or a name.
            var enumAsString = Convert.ToString(value);
            if (string.IsNullOrEmpty(enumAsString))
            {
                this.AddEnumConvertError(errors, enumType, value);
                return;
            }

            // Matching ignores case against each item's Value. For example, "active" matches an
            // item whose Value is "Active".
            var foundValue = FindEnumValue(enumValues, enumAsString);
            if (foundValue == null)
            {
                this.AddEnumConvertError(errors, enumType, value);
                return;
            }

            // The value becomes the metadata's own spelling, "Active" in that example, and changed
            // tells the caller to write it back.
            value = foundValue.Value;
            changed = true;
        }

        private EnumItemMetadata FindEnumValue(EnumItemMetadata[] values, string lookFor)
        {
            // Returns the first match in metadata order, or null when nothing matches.
            foreach (var candidate in values)
            {
                if (string.Equals(candidate.Value, lookFor, StringComparison.InvariantCultureIgnoreCase))
                {
                    return candidate;
                }
            }

            return null;
        }

        private void AddEnumConvertError(List<Diagnosis> errors, TypeMetadata enumType, object value)
        {
            // The message carries the value as it was sent, together with the enum type name.
            AddError(
                errors,
                string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.ErrorInvalidEnumValue,
                    value,
                    enumType.Name));
        }

        private bool CanPerformRequestVerbOnType(RequestVerb verb, TypeMetadata type)
        {
            // HEAD is allowed whenever GET is. Any verb not listed here throws
            // InvalidOperationException, which faults the validation task.
            if (verb.IsGet())
            {
                return type.CanGet;
            }
            else if (verb.IsPost())
            {
                return type.CanPost;
            }
            else if (verb.IsPut())
            {
                return type.CanPut;
            }
            else if (verb.IsPatch())
            {
                return type.CanPatch;
            }
            else if (verb.IsHead())
            {
                return type.CanGet;
            }
            else if (verb.IsDelete())
            {
                return type.CanDelete;
            }

            throw new InvalidOperationException();
        }
    }
}
