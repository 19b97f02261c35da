/*
 * Turns an XmlSchemaSet into lookup tables of schema types and resource kinds. Process makes three
 * passes. It first registers every global type outside the XSD namespace: complex types as
 * ComplexTypeDetails and simple types with enumeration facets as EnumTypeDetails. It then reads
 * each complex type's properties, which can resolve type references only once all named types are
 * registered. Last, it turns each global element whose role attribute is resourceKind into a
 * ResourceDetails. The query methods read the tables that Process fills, so they find nothing
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Schema;
using GaldaVel.SData.Properties;
using GaldaVel.SData.Schemas;

namespace GaldaVel.SData.SchemaProcessor
{
    /// <summary>
    /// Reads a set of XSD schemas into a resource model: the complex types with their properties, the enumerations,
    /// and the resource kinds (global elements with <c>sme:role="resourceKind"</c>). The <c>sme:</c> attributes of
    /// elements are read by their local names.
    /// </summary>
    public class SchemaProcessor
    {
        /// <summary>
        /// Compared exactly and case-sensitively with the role attribute's text.
        /// </summary>
        private const string ResourceKindRole = "resourceKind";

        /// <summary>
        /// Holds named complex types and named enumerations only; built-in and anonymous types are
        /// never added.
        /// </summary>
        private readonly Dictionary<XmlQualifiedName, SchemaTypeDetails> _types = new Dictionary<XmlQualifiedName, SchemaTypeDetails>();
        private readonly List<ResourceDetails> _resources = new List<ResourceDetails>();
        /// <summary>
        /// Keeps each resource's element name, whose namespace GetResource filters on;
        /// ResourceDetails itself does not record it.
        /// </summary>
        private readonly Dictionary<ResourceDetails, XmlQualifiedName> _resourceNames = new Dictionary<ResourceDetails, XmlQualifiedName>();

        /// <summary>
        /// The CLR types of the built-in types, the reverse of XmlSchemaContractConverter's map.
        /// </summary>
        private static readonly Dictionary<string, Type> _clrTypes = XmlSchemaContractConverter._xsdTypes
            .ToDictionary(pair => pair.Value.Substring("xs:".Length), pair => Type.GetType("System." + pair.Key) ?? typeof(Uri).Assembly.GetType("System." + pair.Key));

        /// <summary>
        /// Compiles the set if needed, then reads its named types (first all of them, then their properties, as
        /// types refer to each other) and its resource kinds.
        /// </summary>
        public void Process(XmlSchemaSet schemaSet)
        {
            // Compiling fills GlobalTypes, GlobalElements and each element's ElementSchemaType,
            // which every step below reads.
            if (!schemaSet.IsCompiled)
                schemaSet.Compile();

            var complexTypes = new List<KeyValuePair<ComplexTypeDetails, XmlSchemaComplexType>>();
            foreach (XmlSchemaType type in schemaSet.GlobalTypes.Values)
            {
                if (type.QualifiedName.Namespace == XmlSchema.Namespace)
                    continue;

                var complexType = type as XmlSchemaComplexType;
                if (complexType != null)
                {
                    var details = new ComplexTypeDetails(type.QualifiedName, this);
                    // Registered before any properties are read, so a property can refer to a type
                    // declared later in the set, or to its own type.
                    _types[type.QualifiedName] = details;
                    complexTypes.Add(new KeyValuePair<ComplexTypeDetails, XmlSchemaComplexType>(details, complexType));
                }
                else
                {
                    // A simple type without enumeration facets is not registered; a property of
                    // that type is later treated as built-in through GetBuiltInType.
                    var values = GetEnumValues(type as XmlSchemaSimpleType);
                    if (values.Count > 0)
                        _types[type.QualifiedName] = new EnumTypeDetails(type.QualifiedName, values);
                }
            }

            // Second pass; it runs only after every named type is in _types.
            foreach (var pair in complexTypes)
                ReadComplexType(pair.Key, pair.Value);

            foreach (XmlSchemaElement element in schemaSet.GlobalElements.Values)
            {
                // A missing attribute gives null, which never equals the role, so such elements
                // are skipped.
                if (GetAttribute(element, "role") != ResourceKindRole)
                    continue;

                // Each flag is true only for "true" in any case. TypeDetails is null when the
                // element's type is neither complex nor an enumeration.
                var resource = new ResourceDetails
                {
                    Name = element.Name,
                    PluralName = GetAttribute(element, "pluralName"),
                    TypeDetails = GetTypeDetails(element.ElementSchemaType),
                    CanGet = GetFlag(element, "canGet"),
                    CanPost = GetFlag(element, "canPost"),
                    CanPut = GetFlag(element, "canPut"),
                    CanPatch = GetFlag(element, "canPatch"),
                    CanDelete = GetFlag(element, "canDelete"),
                };
                _resources.Add(resource);
                _resourceNames[resource] = element.QualifiedName;
            }
        }

        /// <summary>
        /// The resource in the name's namespace whose plural name, else name, is the name's; null if none.
        /// </summary>
        public ResourceDetails GetResource(XmlQualifiedName name)
        {
            // Plural names win across all candidates: with elements account (plural accounts) and
            // accounts in one namespace, looking up accounts finds the first element by its plural
            // name.
            var candidates = _resources.Where(r => _resourceNames[r].Namespace == name.Namespace).ToList();
            return candidates.FirstOrDefault(r => r.PluralName == name.Name) ?? candidates.FirstOrDefault(r => r.Name == name.Name);
        }

        /// <summary>
        /// The resource whose element is of that type; null if none.
        /// </summary>
        public ResourceDetails GetResourceByType(XmlQualifiedName typeName)
        {
            return _resources.FirstOrDefault(r => r.TypeDetails != null && r.TypeDetails.QualifiedName == typeName);
        }

        public IEnumerable<ResourceDetails> AllResources()
        {
            // Each Process call appends to this same list, so a second call adds its resources
            // after those of the first.
            return _resources;
        }

        public IEnumerable<EnumTypeDetails> AllEnums()
        {
            return _types.Values.OfType<EnumTypeDetails>();
        }

        private void ReadComplexType(ComplexTypeDetails details, XmlSchemaComplexType type)
        {
            var particle = type.Particle;
            // With complex-content extension, only the extension's own particle is read, so
            // inherited elements stay on BaseType and do not become properties here.
            var extension = type.ContentModel == null ? null : type.ContentModel.Content as XmlSchemaComplexContentExtension;
            if (extension != null)
            {
                particle = extension.Particle;
                SchemaTypeDetails baseType;
                // BaseType stays null when the base is not a registered complex type, for example
                // a built-in type.
                _types.TryGetValue(extension.BaseTypeName, out baseType);
                details.BaseType = baseType as ComplexTypeDetails;
            }

            var elements = GetElements(particle).ToList();
            // A list type gets no properties: its single element only supplies
            // CollectionMemberType.
            if (SchemaHelper.IsCollectionType(details.Name))
            {
                details.IsCollectionType = true;
                // Zero elements or several end processing with a DiagnosesException carrying
                // status 500.
                if (elements.Count != 1)
                    throw new DiagnosesException(String.Format(Resources.ErrorListTypeWrongPropertyCount, details.Name), HttpStatusCode.InternalServerError);
                details.CollectionMemberType = GetTypeDetails(elements[0].ElementSchemaType);
                return;
            }

            foreach (var element in elements)
                details._properties.Add(ReadProperty(element));
        }

        /// <summary>
        /// Only the direct elements of a sequence, choice or all group are taken; nested groups are
        /// passed over, and a null or non-group particle yields nothing.
        /// </summary>
        private static IEnumerable<XmlSchemaElement> GetElements(XmlSchemaParticle particle)
        {
            var group = particle as XmlSchemaGroupBase;
            if (group == null)
                return Enumerable.Empty<XmlSchemaElement>();
            return group.Items.OfType<XmlSchemaElement>();
        }

        private PropertyDetails ReadProperty(XmlSchemaElement element)
        {
            var schemaType = element.ElementSchemaType;
            var typeDetails = GetTypeDetails(schemaType);
            PropertyDetails property;
            // Complex and enumeration types keep their shared details; any other type becomes an
            // XSPropertyDetails holding its built-in XSD type and the matching CLR type, or string
            // when _clrTypes has none.
            if (typeDetails is ComplexTypeDetails || typeDetails is EnumTypeDetails)
            {
                property = new PropertyDetails { TypeDetails = typeDetails };
            }
            else
            {
                // For example, a simple type restricting xs:int without enumeration facets
                // resolves to xs:int, then to whatever _clrTypes holds under "int".
                var builtIn = GetBuiltInType(schemaType);
                Type clrType;
                property = new XSPropertyDetails
                {
                    TypeDetails = new SchemaTypeDetails(builtIn),
                    Type = _clrTypes.TryGetValue(builtIn.Name, out clrType) ? clrType : typeof(string),
                };
            }

            // element.Name is null for an element reference; the qualified name then supplies the
            // name.
            property.Name = element.Name ?? element.QualifiedName.Name;
            property.Nillable = element.IsNillable;
            property.CanGet = GetFlag(element, "canGet");
            property.CanPost = GetFlag(element, "canPost");
            property.CanPut = GetFlag(element, "canPut");
            property.CanPatch = GetFlag(element, "canPatch");
            property.CanDelete = GetFlag(element, "canDelete");
            property.CanFilter = GetFlag(element, "canFilter");
            property.CanSort = GetFlag(element, "canSort");
            property.Unsupported = GetFlag(element, "unsupported");
            property.IsMandatory = GetFlag(element, "isMandatory");
            // Unlike the other flags, this one defaults to true: only an explicit "false", in any
            // case, turns it off.
            property.AllowHistorical = !String.Equals(GetAttribute(element, "allowHistorical"), "false", StringComparison.OrdinalIgnoreCase);
            property.DateOnly = GetFlag(element, "dateOnly");
            property.TotalDigits = GetNumber<int>(element, "totalDigits") ?? 0;
            property.FractionDigits = GetNumber<int>(element, "fractionDigits") ?? 0;
            property.MinLength = GetNumber<int>(element, "minLength");
            property.MaxLength = GetNumber<int>(element, "maxLength");
            // Text that is not a number makes Convert.ChangeType throw, which ends the read.
            property.MinValue = GetNumber<decimal>(element, "minValue");
            property.MaxValue = GetNumber<decimal>(element, "maxValue");
            property.Format = GetAttribute(element, "format");
            property.Inverse = GetAttribute(element, "inverse");
            RelationshipType relationship;
            // Matched ignoring case, so "parent" gives Parent; missing or unknown text gives None,
            // and Enum.TryParse also accepts a numeric string as a member's value.
            property.Relationship = Enum.TryParse(GetAttribute(element, "relationship"), true, out relationship) ? relationship : RelationshipType.None;
            return property;
        }

        /// <summary>
        /// The complex or enumeration type read for a schema type; null for other types.
        /// </summary>
        private SchemaTypeDetails GetTypeDetails(XmlSchemaType type)
        {
            if (type == null)
                return null;

            SchemaTypeDetails details;
            // Registered named types are shared, so every property of one named type points at the
            // same details object.
            if (!type.QualifiedName.IsEmpty && _types.TryGetValue(type.QualifiedName, out details))
                return details;

            var complexType = type as XmlSchemaComplexType;
            // An anonymous complex type is read on the spot into a new details object that is
            // never registered, so two elements with identical inline types get separate objects;
            // built-in complex types such as xs:anyType give null.
            if (complexType != null && complexType.QualifiedName.Namespace != XmlSchema.Namespace)
            {
                var anonymous = new ComplexTypeDetails(type.QualifiedName, this);
                ReadComplexType(anonymous, complexType);
                return anonymous;
            }

            return null;
        }

        /// <summary>
        /// The built-in type that a simple type is, or restricts.
        /// </summary>
        private static XmlQualifiedName GetBuiltInType(XmlSchemaType type)
        {
            // Climbs the base types until it reaches the XSD namespace: a type restricting a type
            // that restricts xs:decimal resolves to xs:decimal. Running out of bases falls back to
            // xs:string.
            while (type != null && type.QualifiedName.Namespace != XmlSchema.Namespace)
                type = type.BaseXmlSchemaType;
            return type == null ? new XmlQualifiedName("string", XmlSchema.Namespace) : type.QualifiedName;
        }

        private static List<string> GetEnumValues(XmlSchemaSimpleType type)
        {
            // Only a restriction's enumeration facets count; list and union types, and a null
            // type, give an empty list.
            var restriction = type == null ? null : type.Content as XmlSchemaSimpleTypeRestriction;
            if (restriction == null)
                return new List<string>();
            return restriction.Facets.OfType<XmlSchemaEnumerationFacet>().Select(f => f.Value).ToList();
        }

        private static string GetAttribute(XmlSchemaAnnotated item, string localName)
        {
            // sme: attributes are not part of the XSD vocabulary, so the parser leaves them in
            // UnhandledAttributes; the first one with a matching local name wins, whatever its
            // namespace.
            if (item.UnhandledAttributes == null)
                return null;
            var attribute = item.UnhandledAttributes.FirstOrDefault(a => a.LocalName == localName);
            return attribute == null ? null : attribute.Value;
        }

        private static bool GetFlag(XmlSchemaAnnotated item, string localName)
        {
            // "1", a missing attribute or any text other than "true" in any case gives false.
            return String.Equals(GetAttribute(item, localName), "true", StringComparison.OrdinalIgnoreCase);
        }

        private static T? GetNumber<T>(XmlSchemaAnnotated item, string localName) where T : struct
        {
            var text = GetAttribute(item, localName);
            if (String.IsNullOrEmpty(text))
                return null;
            // The text is converted with the invariant culture, so a decimal minValue of "12.5" is
            // read with a dot whatever the machine's culture.
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
