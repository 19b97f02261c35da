using System;
using System.Linq;
using System.Xml.Schema;

namespace GaldaVel.SData.Schemas
{
    /// <summary>
    /// Represents a property, defined during processing of the XSD.
    /// </summary>
    public class XmlSchemaPropertyMetadata : PropertyMetadata
    {
        /// <summary>
        /// Gets the details of the property as read from the schema.
        /// </summary>
        public SchemaProcessor.PropertyDetails SchemaProperty { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <c>XmlSchemaPropertyMetadata</c> class.
        /// </summary>
        public XmlSchemaPropertyMetadata(XmlSchemaTypeMetadata dataType, SchemaProcessor.PropertyDetails schemaProperty)
            : base(dataType)
        {
            SchemaProperty = schemaProperty;
        }


        /// <summary>
        /// Indicates whether or not the property can be updated via POST semantics.
        /// </summary>
        public override bool CanPost
        {
            get { return SchemaProperty.CanPost; }
        }

        /// <summary>
        /// Indicates whether or not the property can be updated via PUT semantics.
        /// </summary>
        public override bool CanPut
        {
            get { return SchemaProperty.CanPut; }
        }

        /// <summary>
        /// Indicates whether or not the property can be updated via PATCH semantics.
        /// </summary>
        public override bool CanPatch
        {
            get { return SchemaProperty.CanPatch; }
        }

        /// <summary>
        /// Indicates whether or not the property can be retrieved via GET semantics.
        /// </summary>
        public override bool CanGet
        {
            get { return SchemaProperty.CanGet; }
        }

        /// <summary>
        /// Indicates whether or not the property can be deleted via DELETE semantics.
        /// </summary>
        public override bool CanDelete
        {
            get { return SchemaProperty.CanDelete; }
        }

        /// <summary>
        /// Indicates whether or not the property can be filtered.
        /// </summary>
        public override bool CanFilter
        {
            get { return SchemaProperty.CanFilter; }
        }


        /// <summary>
        /// Indicates whether or not the property can be ordered/sorted.
        /// </summary>
        public override bool CanSort
        {
            get { return SchemaProperty.CanSort; }
        }

        /// <summary>
        /// Gets the name of the instance.
        /// </summary>
        public override string Name
        {
            get { return SchemaProperty.Name; }
        }

        /// <summary>
        /// Indicates whether or not the property represents a nilable object (nil=true)
        /// </summary>
        public override bool IsNillable
        {
            get { return SchemaProperty.Nillable; }
        }

        /// <summary>
        /// Indicates whether the property is unsupported by the service.
        /// </summary>
        public override bool IsUnsupported
        {
            get { return SchemaProperty.Unsupported; }
        }

        /// <summary>
        /// True if the property is mandatory, false otherwise.
        /// </summary>
        public override bool IsMandatory
        {
            get { return SchemaProperty.IsMandatory; }
        }

        public override int TotalDigits
        {
            get { return SchemaProperty.TotalDigits; }
        }

        public override int FractionDigits
        {
            get { return SchemaProperty.FractionDigits; }
        }

        /// <summary>
        /// Any schema relationship other than Parent or Child is reported as Link.
        /// </summary>
        public override RelationshipType Relationship
        {
            get
            {
                switch (SchemaProperty.Relationship)
                {
                    case SchemaProcessor.RelationshipType.Parent:
                        return RelationshipType.Parent;
                    case SchemaProcessor.RelationshipType.Child:
                        return RelationshipType.Child;
                    default:
                        return RelationshipType.Link;
                }
            }
        }

        /// <summary>
        /// Provides a string approximation of the type.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Gets the inverse property of this identified by this instancce, or null if this instance does not have an inverse property.
        /// </summary>
        /// <exception cref="InvalidOperationException">When get is called on a property that is neither an Object nor a Collection, or where the inverse cannot be resolved.</exception>
        public override PropertyMetadata Inverse
        {
            // Resolves the inverse name in the schema against the property's target type. For a
            // collection, that is the member type.
            get
            {
                TypeMetadata type = DataType;

                // Simple properties have no inverse, and asking for one throws rather than
                // returning null.
                if (type.Usage != TypeUsage.Collection && type.Usage != TypeUsage.Object)
                {
                    throw new InvalidOperationException();
                }

                // An empty or missing inverse name means there is no inverse.
                if (string.IsNullOrEmpty(SchemaProperty.Inverse))
                {
                    return null;
                }

                // return the runtime inverse relationship
                TypeMetadata inverseOwner = type.Usage == TypeUsage.Collection ? type.CollectionMemberType : type;
                PropertyMetadata inverseProperty = inverseOwner.GetProperty(SchemaProperty.Inverse);
                // A named inverse that does not exist on the target type is treated as a schema
                // error.
                if (inverseProperty == null)
                {
                    throw new InvalidOperationException("Couldn't find inverse property " + SchemaProperty.Inverse);
                }
                else
                {
                    return inverseProperty;
                }
            }
        }

        /// <summary>
        /// Gets the minimum length allowed for this type as a least common denominator in the associated runtime type.  For example
        /// string MinLength maps to total digits for a decimal type, in which the value will be at least that many digits long.
        /// </summary>
        /// <remarks>Not all types map their primary characteristic to this property.</remarks>
        public override long? MinLength
        {
            // Only copies the schema value. It is null when the schema gives no length.
            get { var minLength = SchemaProperty.MinLength; return minLength != null ? (long?) minLength : null;  }
        }

        /// <summary>
        /// Gets the maximum size of the type as a least common denominator in the associated runtime type.  For example
        /// string MaxLength maps to total digits for a decimal type, in which the type can be no longer than that many
        /// digits.
        /// </summary>
        /// <remarks>Not all types map their primary characteristic to this property.</remarks>
        public override long? MaxLength
        {
            get { var maxLength = SchemaProperty.MaxLength; return maxLength != null ? (long?)maxLength : null; }
        }

        public override string Format
        {
            get { return SchemaProperty.Format; }
        }

        public override bool AllowHistorical
        {
            get { return SchemaProperty.AllowHistorical; }
        }

        public override decimal? MinValue
        {
            get { return SchemaProperty.MinValue; }
        }

        public override decimal? MaxValue
        {
            get { return SchemaProperty.MaxValue; }
        }

        public override bool DateOnly
        {
            get { return SchemaProperty.DateOnly; }
        }
    }
}
