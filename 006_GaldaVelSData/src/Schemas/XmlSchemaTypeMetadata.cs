/*
 * Describes either a type from a processed XML schema or a plain runtime type through the
 * TypeMetadata abstraction. Schema-backed instances wrap SchemaTypeDetails and an optional
 * ResourceDetails, and Usage classifies them by the kind of those details. Members such as
 * BaseType, CollectionMemberType and the property types build fresh instances, looking up each
 * complex type's resource through its processor. Permission flags need a resource and refuse
 * embedded children, which are detected lazily once per instance by scanning the properties for a
 * composition relationship.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldaVel.SData.SchemaProcessor;

namespace GaldaVel.SData.Schemas
{
    public class XmlSchemaTypeMetadata : TypeMetadata
    {
        /// <summary>
        /// Schema-backed form: details are required, but the resource may be null, which turns off
        /// every permission flag.
        /// </summary>
        public XmlSchemaTypeMetadata(ResourceDetails resource, SchemaTypeDetails typeDetails)
        {
            if (typeDetails == null)
            {
                throw new ArgumentNullException("typeDetails");
            }

            Resource = resource;
            TypeDetails = typeDetails;
        }

        /// <summary>
        /// Runtime-type form used for simple properties. TypeDetails and Resource stay null, so
        /// Usage reports Simple and Name comes from the type.
        /// </summary>
        public XmlSchemaTypeMetadata(Type runtimeType)
        {
            _runtimeType = runtimeType;
        }

        public ResourceDetails Resource { get; private set; }
        public SchemaTypeDetails TypeDetails { get; private set; }

        public System.Xml.XmlQualifiedName QualifiedName
        {
            get
            {
                ComplexTypeDetails complexType = TypeDetails as ComplexTypeDetails;
                if (complexType != null)
                {
                    return complexType.QualifiedName;
                }

                EnumTypeDetails enumType = TypeDetails as EnumTypeDetails;
                if (enumType != null)
                {
                    return enumType.QualifiedName;
                }

                // Other kinds, including the runtime-type form, get a qualified name built from
                // Name with no namespace.
                return new System.Xml.XmlQualifiedName(Name);
            }
        }

        private Type _runtimeType;
        public override Type RuntimeType
        {
            get
            {
                // Usage is Simple whenever TypeDetails is neither complex nor enum, so a
                // schema-backed simple type passes this check and returns null.
                if (Usage != TypeUsage.Simple)
                    throw new InvalidOperationException();

                return _runtimeType;
            }
        }

        public override TypeMetadata CollectionMemberType
        {
            get
            {
                // Only complex collection types have a member type. A resource is looked up only
                // for a complex member; simple or enum members get a null resource and so no
                // permissions.
                ComplexTypeDetails complexType = TypeDetails as ComplexTypeDetails;
                if (complexType == null)
                {
                    return null;
                }

                SchemaTypeDetails memberType = complexType.CollectionMemberType;
                if (memberType == null)
                {
                    return null;
                }

                ComplexTypeDetails elementType = memberType as ComplexTypeDetails;
                ResourceDetails resource = null;
                if (elementType != null)
                {
                    resource = LookupResource(elementType);
                }

                return new XmlSchemaTypeMetadata(resource, memberType);
            }
        }

        public override bool CanPost
        {
            get
            {
                // Checking Resource first avoids computing IsEmbeddedChild, which calls
                // GetProperties and throws for non-complex details.
                if (Resource == null)
                    return false;

                // An embedded child never allows POST, even if its resource does. The other four
                // permission flags follow the same rule.
                return Resource.CanPost && ! this.IsEmbeddedChild;
            }
        }

        public override bool CanPut
        {
            get
            {
                if (Resource == null)
                    return false;

                return Resource.CanPut && ! this.IsEmbeddedChild;
            }
        }

        public override bool CanPatch
        {
            get
            {
                if (Resource == null)
                    return false;

                return Resource.CanPatch && ! this.IsEmbeddedChild;
            }
        }

        public override bool CanGet
        {
            get
            {
                if (Resource == null)
                    return false;

                return Resource.CanGet && ! this.IsEmbeddedChild;
            }
        }

        public override bool CanDelete
        {
            get
            {
                if (Resource == null)
                    return false;

                return Resource.CanDelete && ! this.IsEmbeddedChild;
            }
        }

        public override TypeMetadata BaseType
        {
            get
            {
                ComplexTypeDetails complexType = TypeDetails as ComplexTypeDetails;

                if (complexType == null || complexType.BaseType == null)
                {
                    return null;
                }

                // The base type's resource is looked up by its own qualified name, so it can
                // differ from this type's resource or be null.
                return new XmlSchemaTypeMetadata(LookupResource(complexType.BaseType), complexType.BaseType);
            }
        }

        public override string Name
        {
            get
            {
                // Complex and enum details come before the runtime type. Other details fall back
                // to their ToString, and an instance with neither gives an empty string.
                if (TypeDetails is ComplexTypeDetails)
                {
                    return ((ComplexTypeDetails)TypeDetails).Name;
                }
                if (TypeDetails is EnumTypeDetails)
                {
                    return ((EnumTypeDetails)TypeDetails).Name;
                }
                if (_runtimeType != null)
                {
                    return _runtimeType.Name;
                }
                if (TypeDetails != null)
                {
                    return TypeDetails.ToString();
                }
                return String.Empty;
            }
        }

        public override TypeUsage Usage
        {
            get
            {
                ComplexTypeDetails complexType = TypeDetails as ComplexTypeDetails;
                if (complexType == null)
                {
                    EnumTypeDetails enumType = TypeDetails as EnumTypeDetails;
                    if (enumType == null)
                    {
                        return TypeUsage.Simple;
                    }
                    else
                    {
                        return TypeUsage.Enumeration;
                    }
                }
                else
                {
                    // Any complex type that is not flagged as a collection counts as an Object.
                    if (complexType.IsCollectionType)
                    {
                        return TypeUsage.Collection;
                    }
                    else
                    {
                        return TypeUsage.Object;
                    }
                }
            }
        }

        public override PropertyMetadata[] GetProperties()
        {
            List<PropertyMetadata> properties = new List<PropertyMetadata>();
            ComplexTypeDetails complexType = TypeDetails as ComplexTypeDetails;

            // Only complex types have properties; simple and enum metadata throw instead of
            // returning an empty array.
            if (complexType == null)
            {
                throw new InvalidOperationException();
            }

            foreach (PropertyDetails schemaProperty in complexType)
            {
                XmlSchemaTypeMetadata propertyType = GetPropertyType(schemaProperty);
                properties.Add(new XmlSchemaPropertyMetadata(propertyType, schemaProperty));
            }

            return properties.ToArray();
        }

        public override PropertyMetadata GetProperty(string name)
        {
            ComplexTypeDetails complexType = TypeDetails as ComplexTypeDetails;

            if (complexType == null)
            {
                throw new InvalidOperationException();
            }

            // Dotted paths are resolved one segment at a time. For "Address.City" the stem is
            // "Address", and the rest, "City", is then looked up on that property's type.
            int idx = name.IndexOf('.');
            string stem;
            if (idx != -1)
            {
                stem = name.Substring(0, idx);
            }
            else
            {
                stem = name;
            }

            PropertyDetails propertyDetail = complexType.GetProperty(stem);
            
            // Searches the chain of base schema details before falling back to the BaseType
            // metadata.
            while (propertyDetail == null && complexType.BaseType != null)
            {
                complexType = complexType.BaseType;
                propertyDetail = complexType.GetProperty(stem);
            }

            if (propertyDetail == null)
            {
                // The recursion ends at the root with null when no type in the chain declares the
                // stem.
                if (BaseType != null)
                {
                    return BaseType.GetProperty(name);
                }
                else
                {
                    return null;
                }
            }

            XmlSchemaTypeMetadata propertyType = GetPropertyType(propertyDetail);
            if (idx != -1)
            {
                // A further segment after a simple property throws, because that property's
                // metadata has no complex details.
                return propertyType.GetProperty(name.Substring(idx + 1));
            }
            else
            {
                return new XmlSchemaPropertyMetadata(propertyType, propertyDetail);
            }
        }

        private XmlSchemaTypeMetadata GetPropertyType(PropertyDetails schemaProperty)
        {
            // XS properties carry a runtime type and become runtime-type metadata. Every other
            // property wraps its schema details, with a resource only when those details are
            // complex.
            if (schemaProperty is XSPropertyDetails)
            {
                return new XmlSchemaTypeMetadata(((XSPropertyDetails)schemaProperty).Type);
            }
            else
            {
                return new XmlSchemaTypeMetadata(LookupResource(schemaProperty.TypeDetails as ComplexTypeDetails), schemaProperty.TypeDetails);
            }
        }

        private ResourceDetails LookupResource(ComplexTypeDetails complexType)
        {
            if (complexType == null)
            {
                return null;
            }

            // Resolves through the processor that produced the complex type, by its qualified
            // name. A null result leaves the metadata without permissions.
            return complexType.Processor.GetResourceByType(complexType.QualifiedName);
        }

        public override string ToString()
        {
            // Matches Name for complex types. A runtime type prints its full ToString, and enum
            // details fall back to the base ToString.
            if (TypeDetails is ComplexTypeDetails)
            {
                return ((ComplexTypeDetails)TypeDetails).Name;
            }

            if (_runtimeType != null)
            {
                return _runtimeType.ToString();
            }

            return base.ToString();
        }

        public override string RootCollectionName
        {
            get { return StorageCollectionName; }
        }

        public override string StorageCollectionName
        {
            // Walks up to the root base type, so every type in a hierarchy shares the root's
            // collection name. Example: Derived extends Base, whose resource has the plural name
            // "Items", so Derived returns "Items". If the root has no resource, the result is
            // null, even when a derived type has one.
            get 
            {
                if (BaseType != null)
                {
                    return BaseType.StorageCollectionName;
                }

                if (Resource == null)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(Resource.PluralName))
                {
                    return Resource.Name;
                }

                return Resource.PluralName;
            }
        }

        /// <summary>
        /// Stays null until first read, then caches the embedded-child result for this instance
        /// only; fresh BaseType or member instances compute their own.
        /// </summary>
        private bool? _isEmbeddedChild;
        private object _syncRoot = new object();

        public override bool IsEmbeddedChild
        {
            get
            {
                if (!_isEmbeddedChild.HasValue)
                {
                    // Double-checked locking lets concurrent readers compute the flag only once,
                    // while later reads skip the lock.
                    lock (_syncRoot)
                    {
                        if (!_isEmbeddedChild.HasValue)
                        {
                            _isEmbeddedChild = GetIsEmbeddedChild();
                        }
                    }
                }

                return _isEmbeddedChild.Value;
            }
        }

        private bool GetIsEmbeddedChild()
        {
            foreach (var property in this.GetProperties())
            {
                // GetProperties builds only XmlSchemaPropertyMetadata, so the cast holds. A single
                // composition property is enough to make the type an embedded child.
                if (((XmlSchemaPropertyMetadata)property).SchemaProperty.Relationship == SchemaProcessor.RelationshipType.Composition)
                {
                    return true;
                }
            }

            return false;
        }

        public override EnumItemMetadata[] GetEnumValues()
        {
            // Only enum metadata qualifies. Each schema value string becomes one item, in the
            // schema's order.
            if (this.Usage != TypeUsage.Enumeration)
                throw new InvalidOperationException();

            EnumTypeDetails enumDetails = this.TypeDetails as EnumTypeDetails;
            if (enumDetails == null)
                return null;

            List<EnumItemMetadata> list = new List<EnumItemMetadata>();
            foreach (string item in enumDetails.Values)
            {
                list.Add(new EnumItemMetadata(item));
            }
            return list.ToArray();
        }


    }
}
