/*
 * Builds a JSON metadata document describing every non-embedded type that a contract processor
 * exposes. GetDocument settles the base URL, GenerateSchema walks GetAllTypes and, for each type,
 * pairs a header dictionary with a "$prototype" body of properties and operation links. Each
 * property is dispatched on its TypeUsage into a simple, collection or reference shape, and all of
 * them share GenerateCommonProperties for title, type, capabilities and digit facets. The
 * resulting tree of nested dictionaries and lists is serialized as JSON through MediaSerializer
 * and decoded from UTF-8. IsRootType rescans GetAllTypes on every call, so each root check costs a
 * full pass over the contract.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GaldaVel.SData.Properties;
using System.IO;

namespace GaldaVel.SData.Schemas
{
    /// <summary>
    /// Converts a type contract to a JSON Metadata Schema.
    /// </summary>
    public class JsonMetadataContractConverter
    {
        /// <summary>
        /// Suffix stripped from type names to form the resource kind, so "contact--type" becomes
        /// "contact".
        /// </summary>
        public const string TypeSuffix = "--type";
        public const string MainTitle = "This is a generated JSON contract";

        /// <summary>
        /// Keyed by Type.Name of the runtime type, so Int32 maps to "sdata/integer" and a byte
        /// array matches "Byte[]". GenerateSimpleType throws for any name missing here, so a new
        /// simple runtime type needs an entry.
        /// </summary>
        public static Dictionary<string, string> _sdateTypes = new Dictionary<string, string>()
            {
                { "String", "sdata/string" },
                { "Byte", "sdata/byte" },
                { "Boolean", "sdata/boolean" },
                { "Decimal", "sdata/decimal" },
                { "DateTime", "sdata/datetime" },
                { "TimeSpan", "sdata/time" },
                { "Double", "sdata/double" },
                { "Single", "sdata/float" },
                { "Int16", "sdata/short" },
                { "Int32", "sdata/integer" },
                { "Int64", "sdata/long" },
                { "UInt16", "sdata/unsigned short" },
                { "UInt32", "sdata/unsigned int" },
                { "UInt64", "sdata/unsigned long" },
                { "Uri", "sdata/uri" },
                { "Byte[]", "sdata/byte array" }
        };

        /// <summary>
        /// True when some type from GetAllTypes has exactly this name, compared case-sensitively;
        /// each call enumerates the whole contract again.
        /// </summary>
        protected bool IsRootType(ContractProcessor contractProcessor, string name)
        {
            bool isRootType = false;
            foreach (var type in contractProcessor.GetAllTypes())
            {
                if (name.Equals(type.Name))
                {
                    isRootType = true;
                    break;
                }
            };
            return isRootType;
        }

        /// <summary>
        /// Removes only a trailing suffix, so "order--type" gives "order" while "order" or
        /// "--typeX" pass through unchanged.
        /// </summary>
        protected string ConvertTypeNameToName(string typeName)
        {
            string name = typeName;
            if (typeName.EndsWith(TypeSuffix))
            {
                // EndsWith has already confirmed the suffix is at the end, so the last occurrence
                // is that trailing one: "a--type--type" becomes "a--type".
                int suffixStart = typeName.LastIndexOf(TypeSuffix);
                name = typeName.Remove(suffixStart);
            }

            return name;
        }

        /// <summary>
        /// Keeps optional keys out of the output entirely rather than writing false or zero;
        /// Dictionary.Add throws if the name is already present.
        /// </summary>
        protected void AddKeyValue(Dictionary<string, Object> dictionary, bool add, string name, Object value)
        {
            if (add)
            {
                dictionary.Add(name, value);
            }
        }

        /// <summary>
        /// With base "{$baseUrl}" and name "contacts" this yields
        /// "{$baseUrl}/$prototypes/contacts".
        /// </summary>
        protected string GeneratePrototypesUrl(string baseUrl, string name)
        {
            return string.Format("{0}/{1}/{2}", baseUrl, "$prototypes", name);
        }

        protected string GenerateUuidUrl(string baseUrl, string name1, string name2)
        {
            // Doubled braces emit literal braces, so base "B", "accounts", "contacts" gives
            // "B/accounts/{$uuid}/contacts".
            return string.Format("{0}/{1}/{{{2}}}/{3}", baseUrl, name1, "$uuid", name2);
        }

        /// <summary>
        /// Root object of the document; GenerateSchema adds "$resources" to it afterwards.
        /// </summary>
        protected Dictionary<string, Object> GenerateSchemaStart(string baseUrl)
        {
            return new Dictionary<string, Object>()
            {
                { "$baseUrl", baseUrl },
                { "$title", MainTitle }
            };
        }

        /// <summary>
        /// "$resourceKind" is the lowercased name without the type suffix, while "$url" points at
        /// the prototypes of the storage collection, which can differ from the type name.
        /// </summary>
        protected Dictionary<string, Object> GenerateTypeHeader(string baseUrl, TypeMetadata typeMetadata)
        {
            return new Dictionary<string, object>
            {
                { "$title", typeMetadata.Name },
                { "$resourceKind", ConvertTypeNameToName(typeMetadata.Name).ToLower() },
                { "$url", GeneratePrototypesUrl(baseUrl, typeMetadata.StorageCollectionName) },
                { "$id", "default" }
            };
        }

        /// <summary>
        /// "$properties" is always written, even when empty, but "$links" is left out when the type
        /// permits no operation at all.
        /// </summary>
        protected Dictionary<string, Object> GenerateTypeBody(ContractProcessor contractProcessor, string baseUrl, TypeMetadata typeMetadata)
        {
            Dictionary<string, Object> typeBody = new Dictionary<string, Object>();
            Dictionary<string, Object> typeBodyProperties = GenerateTypeBodyProperties(contractProcessor, baseUrl, typeMetadata);
            Dictionary<string, Object> typeBodyLinks = GenerateTypeBodyLinks(baseUrl, typeMetadata);
            typeBody.Add("$properties", typeBodyProperties);
            if (typeBodyLinks.Count > 0)
            {
                typeBody.Add("$links", typeBodyLinks);
            }

            return typeBody;
        }

        /// <summary>
        /// Property shapes are keyed by property name, so two properties with the same name would
        /// make Add throw.
        /// </summary>
        protected Dictionary<string, Object> GenerateTypeBodyProperties(ContractProcessor contractProcessor, string baseUrl, TypeMetadata typeMetadata)
        {
            Dictionary<string, Object> typeProperties = new Dictionary<string, Object>();
            string rootName = typeMetadata.StorageCollectionName;
            foreach (PropertyMetadata property in typeMetadata.GetProperties())
            {
                var dataType = property.DataType;
                Dictionary<string, Object> propertyType = null;
                switch (dataType.Usage)
                {
                    case TypeUsage.Collection:
                        {
                            propertyType = GenerateCollectionType(contractProcessor, baseUrl, rootName, property, dataType);
                            typeProperties.Add(property.Name, propertyType);
                            break;
                        }
                    case TypeUsage.Object:
                        {
                            // The test here is on the owning type, not the property's type: object
                            // properties are written only for a root, non-embedded owner and
                            // otherwise skipped without output.
                            if (IsRootType(contractProcessor, typeMetadata.Name) && !typeMetadata.IsEmbeddedChild)
                            {
                                propertyType = GenerateReferenceType(rootName, baseUrl, property, dataType);
                                typeProperties.Add(property.Name, propertyType);
                            }
                            break;
                        }
                    case TypeUsage.Simple:
                        {
                            propertyType = GenerateSimpleType(property, dataType);
                            typeProperties.Add(property.Name, propertyType);
                            break;
                        }
                    default:
                        {
                            // Enumeration and any other usage not listed stop the whole document
                            // with NotImplementedException.
                            throw new NotImplementedException();
                        }
                }
            }

            return typeProperties;
        }

        /// <summary>
        /// Collection-level operations use url, while single-item operations use urlUuid carrying
        /// the literal "{$uuid}" placeholder.
        /// </summary>
        protected Dictionary<string, Object> GenerateTypeBodyLinks(string baseUrl, TypeMetadata typeMetadata)
        {
            Dictionary<string, Object> typeLinks = new Dictionary<string, Object>();
            string name = typeMetadata.StorageCollectionName;
            string url = string.Format("{0}/{1}", baseUrl, name);
            string urlUuid = string.Format("{0}/{1}/{{{2}}}", baseUrl, name, "$uuid");

            // Each link title comes from a resource format string filled with the storage
            // collection name.
            GenerateTypeBodyLink(typeLinks, typeMetadata.CanPost, "POST", "$create", url, 
                string.Format(Resources.LinkCreateTitle, name));

            GenerateTypeBodyLink(typeLinks, typeMetadata.CanDelete, "DELETE", "$delete", urlUuid,
                string.Format(Resources.LinkDeleteTitle, name));

            GenerateTypeBodyLink(typeLinks, typeMetadata.CanPut, "PUT", "$updatefull", urlUuid,
                string.Format(Resources.LinkUpdateTitle, name));

            GenerateTypeBodyLink(typeLinks, typeMetadata.CanGet, "GET", "$details", urlUuid,
                string.Format(Resources.LinkSingleTitle, name));

            // CanGet gates three links, "$details", "$list" and "$prototype", so a readable type
            // always gets all three.
            GenerateTypeBodyLink(typeLinks, typeMetadata.CanGet, "GET", "$list", url,
                string.Format(Resources.LinkListTitle, name));

            GenerateTypeBodyLink(typeLinks, typeMetadata.CanGet, "GET", "$prototype", GeneratePrototypesUrl(baseUrl, name),
                string.Format(Resources.LinkPrototypeTitle, name));
            
            return typeLinks;
        }

        /// <summary>
        /// When add is false nothing is written; a repeated link name would make Add throw.
        /// </summary>
        protected void GenerateTypeBodyLink(Dictionary<string, Object> links, bool add, string method, string name, string url, string title)
        {
            if (add)
            {
                Dictionary<string, Object> link = new Dictionary<string, Object>();
                link.Add("$url", url);
                link.Add("$method", method);
                link.Add("$title", title);
                links.Add(name, link);
            }
        }

        /// <summary>
        /// Title and type are always present; inverse, capabilities, mandatory and digit facets
        /// appear only when set, non-empty or above zero.
        /// </summary>
        private Dictionary<string, Object> GenerateCommonProperties(PropertyMetadata property, string type)
        {
            Dictionary<string, Object> commonProperties = new Dictionary<string, Object>();
            bool isMandatory = property.IsMandatory;
            int totalDigits = property.TotalDigits;
            int fractionDigits = property.FractionDigits;

            commonProperties.Add("$title", property.Name);
            commonProperties.Add("$type", type);
            if (property.Inverse != null)
            {
                commonProperties.Add("$inverse", property.Inverse.Name);
            }

            string capabilties = GenerateCapabilitiesProperty(property);
            // An empty capabilities string, which also results when only get is allowed, drops the
            // key.
            AddKeyValue(commonProperties, capabilties.Length > 0, "$capabilities", capabilties);
            AddKeyValue(commonProperties, isMandatory, "$isMandatory", isMandatory);
            AddKeyValue(commonProperties, totalDigits > 0, "$totalDigits", totalDigits);
            AddKeyValue(commonProperties, fractionDigits > 0, "$fractionDigits", fractionDigits);

            return commonProperties;
        }

        /// <summary>
        /// Wraps the item description in an "sdata/array" property under "$item": a member type
        /// that is a root, non-embedded type becomes a reference, anything else is described inline
        /// as an object.
        /// </summary>
        protected Dictionary<string, Object> GenerateCollectionType(ContractProcessor contractProcessor, string baseUrl, string rootName, PropertyMetadata property, TypeMetadata typeMetadata)
        {
            Dictionary<string, Object> embeddedType = new Dictionary<string, Object>();
            Dictionary<string, Object> commonProperties = GenerateCommonProperties(property, "sdata/array");
            if (!typeMetadata.CollectionMemberType.IsEmbeddedChild && IsRootType(contractProcessor, typeMetadata.CollectionMemberType.Name))
            {
                GenerateEmbeddedReferenceType(contractProcessor, embeddedType, baseUrl, rootName, property, typeMetadata);
            }
            else
            {
                GenerateEmbeddedObjectType(contractProcessor, embeddedType, baseUrl, rootName, property, typeMetadata);
            }
            commonProperties.Add("$item", embeddedType);

            return commonProperties;
        }

        /// <summary>
        /// Fills parentItem in place rather than returning a new dictionary. Simple member
        /// properties are described fully, object members only when they are root and not embedded,
        /// and collection members have no branch and are left out; enumerations throw.
        /// </summary>
        public void GenerateEmbeddedObjectType(ContractProcessor contractProcessor, Dictionary<string, Object> parentItem, string baseUrl, string rootName, PropertyMetadata property, TypeMetadata typeMetadata)
        {
            Dictionary<string, Object> embeddedType = new Dictionary<string, Object>();
            Dictionary<string, Object> commonProperties = new Dictionary<string, Object>();

            parentItem.Add("$title", typeMetadata.CollectionMemberType.Name);
            parentItem.Add("$type", "sdata/object");
            // The item URL nests the member's storage collection under the owning root's uuid URL.
            parentItem.Add("$url", GenerateUuidUrl(baseUrl, rootName, typeMetadata.CollectionMemberType.StorageCollectionName));
            parentItem.Add("$properties", embeddedType);
            foreach (PropertyMetadata nextProperty in typeMetadata.CollectionMemberType.GetProperties())
            {
                var propertyType = nextProperty.DataType;
                if (propertyType.Usage == TypeUsage.Simple)
                {
                    commonProperties = GenerateSimpleType(nextProperty, propertyType);
                    embeddedType.Add(nextProperty.Name, commonProperties);
                }
                else if (propertyType.Usage == TypeUsage.Enumeration)
                {
                    throw new NotImplementedException();
                }
                else if (propertyType.Usage == TypeUsage.Object)
                {
                    if (!propertyType.IsEmbeddedChild && IsRootType(contractProcessor, propertyType.Name))
                    {
                        Dictionary<string, Object> embeddedReferenceType = GenerateReferenceType(rootName, baseUrl, nextProperty, propertyType);
                        embeddedType.Add(nextProperty.Name, embeddedReferenceType);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Reference properties get an "$item" whose "$url" is the owner's uuid URL with the
        /// property name appended, and a "$prototype" link to the target type's prototypes list.
        /// </summary>
        public Dictionary<string, Object> GenerateReferenceType(string rootName, string baseUrl, PropertyMetadata property, TypeMetadata typeMetadata)
        {
            Dictionary<string, Object> embeddedType = new Dictionary<string, Object>();
            Dictionary<string, Object> links = new Dictionary<string, Object>();
            Dictionary<string, Object> prototype = new Dictionary<string, Object>();

            Dictionary<string, Object> commonProperties = GenerateCommonProperties(property, "sdata/reference");
            prototype.Add("$id", "list");
            prototype.Add("$url", GeneratePrototypesUrl(baseUrl, typeMetadata.StorageCollectionName));
            prototype.Add("$title", string.Format(Resources.PrototypeOfTitle, typeMetadata.StorageCollectionName));

            embeddedType.Add("$url", GenerateUuidUrl(baseUrl, rootName, property.Name));
            links.Add("$prototype", prototype);
            embeddedType.Add("$links", links);

            commonProperties.Add("$item", embeddedType);
            return commonProperties;
        }

        /// <summary>
        /// Writes the reference shape into parentItem; "$url" is added before rootName may be
        /// replaced, so it keeps the owner's name while only the prototype link uses the member's
        /// collection.
        /// </summary>
        public void GenerateEmbeddedReferenceType(ContractProcessor contractProcessor, Dictionary<string, Object> parentItem, string baseUrl, string rootName, PropertyMetadata property, TypeMetadata typeMetadata)
        {
            Dictionary<string, Object> embeddedType = new Dictionary<string, Object>();
            Dictionary<string, Object> links = new Dictionary<string, Object>();
            Dictionary<string, Object> prototype = new Dictionary<string, Object>();

            parentItem.Add("$type", "sdata/reference");
            parentItem.Add("$url", GenerateUuidUrl(baseUrl, rootName, property.Name));

            prototype.Add("$id", "list");
            // For a collection whose members are root types, the prototype should point at the
            // members' storage collection rather than the owner's.
            if (typeMetadata.Usage == TypeUsage.Collection && IsRootType(contractProcessor, typeMetadata.CollectionMemberType.Name))
            {
                rootName = typeMetadata.CollectionMemberType.StorageCollectionName;
            }
            prototype.Add("$url", GeneratePrototypesUrl(baseUrl, rootName));
            prototype.Add("$title", string.Format(Resources.PrototypeOfTitle, rootName));

            links.Add("$prototype", prototype);
            embeddedType.Add("$links", links);

            parentItem.Add("$item", embeddedType );
        }

        /// <summary>
        /// Looks up Type.Name in the table, so a Decimal runtime type yields "sdata/decimal"; an
        /// unmapped type raises InvalidOperationException.
        /// </summary>
        protected Dictionary<string, Object> GenerateSimpleType(PropertyMetadata property, TypeMetadata typeMetadata)
        {
            string runtimeType = typeMetadata.RuntimeType.Name;
            string type = string.Empty;
            if (_sdateTypes.ContainsKey(runtimeType))
            {
                type = _sdateTypes[runtimeType];
            }
            else
            {
                throw new InvalidOperationException();
            }

            return GenerateCommonProperties(property, type);
        }

        /// <summary>
        /// Capabilities are gathered in a fixed order and joined with commas, e.g. CanGet and
        /// CanSort give "get,sort". When get is the single capability the result is empty, so a
        /// plain read-only property emits no "$capabilities" key.
        /// </summary>
        protected string GenerateCapabilitiesProperty(PropertyMetadata property)
        {
            var capabilities = new List<string>();
            var capabilitiesString = new StringBuilder();
            this.AddCapability(capabilities, property.CanGet, "get");
            this.AddCapability(capabilities, property.CanPost, "post");
            this.AddCapability(capabilities, property.CanPut, "put");
            this.AddCapability(capabilities, property.CanDelete, "delete");
            this.AddCapability(capabilities, property.CanSort, "sort");
            this.AddCapability(capabilities, property.CanFilter, "filter");
            this.AddCapability(capabilities, property.IsNillable, "nillable");

            if (capabilities.Count() > 0)
            {
                // Skips output only in the case where the lone entry is "get"; a lone "nillable"
                // or "sort" is still written.
                if (capabilities.Count() != 1 || !property.CanGet)
                {
                    var capabilityArray = capabilities.ToArray();
                    int remaining = capabilityArray.Length;
                    for (int i = 0; i < capabilityArray.Length; i++)
                    {
                        capabilitiesString.Append(capabilityArray[i]);
                        // A comma follows every entry except the last, so a single entry has no
                        // separator.
                        if (remaining > 1 && i < (capabilityArray.Length - 1))
                        {
                            capabilitiesString.Append(",");
                        }
                        remaining--;
                    }
                }
            }

            return capabilitiesString.ToString();
        }

        protected void AddCapability(List<string> capabilities, bool add, string value)
        {
            if (add)
            {
                capabilities.Add(value);
            }
        }

        /// <summary>
        /// Embedded child types are not listed as resources; they appear only nested inside the
        /// properties of the types that contain them.
        /// </summary>
        protected Dictionary<string, Object> GenerateSchema(ContractProcessor contractProcessor, string baseUrl)
        {
            Dictionary<string, Object> jsonSchemaStart = GenerateSchemaStart(baseUrl);
            List<Object> resources = new List<Object>();
            // The list is attached before it is filled, and because it is held by reference the
            // resources added below still end up in the document.
            jsonSchemaStart.Add("$resources", resources);

            foreach (var type in contractProcessor.GetAllTypes())
            {
                if (!type.IsEmbeddedChild)
                {
                    Dictionary<string, Object> typeHeader = GenerateTypeHeader(baseUrl, type);
                    Dictionary<string, Object> typeBody = GenerateTypeBody(contractProcessor, baseUrl, type);
                    typeHeader.Add("$prototype", typeBody);
                    resources.Add(typeHeader);
                };
            }

            return jsonSchemaStart;
        }

        /// <summary>
        /// A null or empty Url yields the literal base "{$baseUrl}", so every generated URL keeps
        /// that placeholder for a client to substitute.
        /// </summary>
        public string GetDocument(ContractProcessor contractProcessor, string Url = "")
        {
            string jsonDocument = string.Empty;

            string baseUrl = string.Empty;
            if (string.IsNullOrEmpty(Url))
            {
                baseUrl = string.Format("{{{0}}}", "$baseUrl");
            }
            else
            {
                baseUrl = Url;
            }

            Dictionary<string, Object> jsonSchema = GenerateSchema(contractProcessor, baseUrl);
            using (MemoryStream jsonDocStream = new MemoryStream())
            {
                MediaSerializer.Serialize(jsonDocStream, jsonSchema, MediaType.JSON);
                // ToArray copies the written bytes regardless of stream position, which are then
                // decoded as UTF-8 into the returned string.
                jsonDocument = Encoding.UTF8.GetString(jsonDocStream.ToArray());
            }

            return jsonDocument;
        }
    }
}
