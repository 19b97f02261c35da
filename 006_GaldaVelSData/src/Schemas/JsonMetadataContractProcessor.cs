using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using GaldaVel.SData.Properties;
using System.IO;

namespace GaldaVel.SData.Schemas
{
    /// <summary>
    /// Routines to convert a JSON metadata contract file to different 
    /// contract and document formats.  
    /// There are two primary input formats: 
    /// - JSON metadata, i.e. a JSON representation of a JSON schema
    /// - JSON schema 
    /// </summary>
    public class JsonMetadataContractProcessor : ContractProcessor
    {
        /// <summary>
        /// Holds the parsed document, the types built from its resources, and the property and type
        /// references that are linked once every resource has been read.
        /// </summary>
        private string _baseurl;
        private string _title;
        private Dictionary<string, object> _metadata = new Dictionary<string, object>();
        private string _jsonDocument = "";
        private List<JsonMetadataTypeMetadata> _types = new List<JsonMetadataTypeMetadata>();
        private List<JsonMetadataPropertyMetadata> _inverseProperties = new List<JsonMetadataPropertyMetadata>();
        private List<object> _references = new List<object>();

        #region Constructors
        /// <summary>
        /// Create a new JsonMetadataContractProcessor instance
        /// </summary>
        /// <param name="schema">
        /// JSON metadata string. 
        /// </param>
        public JsonMetadataContractProcessor(string schema)
        {
            // The whole document is deserialized up front; a body that is not a JSON object fails
            // here, before any resource is read.
            JsonMetadataContractSerializer serializer = new JsonMetadataContractSerializer(schema);
            _metadata = serializer.Metadata;
            _jsonDocument = schema;
            string key;

            // Only "$baseUrl", "$title" and "$resources" are read; any other top-level key stays
            // in _metadata and is written back out unchanged by GetJsonDocument.
            foreach (KeyValuePair<string, object> keypair in _metadata)
            {
                key = keypair.Key;

                if (keypair.Value is string)
                {
                    if (key.Equals("$baseUrl"))
                    {
                        _baseurl = (string)keypair.Value;
                    }
                    if (key.Equals("$title"))
                    {
                        _title = (string) keypair.Value;
                    }
                }
                else if ((keypair.Value is List<object>)
                         &&  key.Equals("$resources"))
                {
                    // Constructing the types queues references and inverses as a side effect, so
                    // both resolve passes must run after this call and not before it.
                    ProcessResources((List<object>)keypair.Value);
                    // References are resolved before inverses because ResolveInverses reads each
                    // property's DataType, which a reference property only gets from
                    // ResolveReferences.
                    ResolveReferences();
                    ResolveInverses();
                }
            }

        }

        #endregion

        #region Public methods
        public void AddReference(object reference) 
        {
            _references.Add(reference);
        }

        public void AddType(JsonMetadataTypeMetadata typeMetadata)
        {
            _types.Add(typeMetadata);
        }

        public void AddInverse(JsonMetadataPropertyMetadata property)
        {
            _inverseProperties.Add(property);
        }
        /// <summary>
        /// Resolve $ref tags in the metadata
        /// </summary>
        private void ResolveReferences()
        {
            bool   refResolved;
            string refProto;

            // Each queued reference is matched to the first root type whose Prototype equals its
            // ReferencePrototype; later matches are never looked at.
            foreach (object reference in _references)
            {
                refResolved = false;
                refProto = ""; 
                
                foreach (JsonMetadataTypeMetadata rootType in GetRootTypes())
                {
                    // if we're resolving a property reference, resolve the type and item type
                    if (reference is JsonMetadataPropertyMetadata)
                    {
                        JsonMetadataPropertyMetadata prop = (JsonMetadataPropertyMetadata)reference;
                        refProto = prop.ReferencePrototype;

                        // The comparison is an exact, case-sensitive string match, and a null
                        // ReferencePrototype matches no type.
                        if (prop.ReferencePrototype != null && prop.ReferencePrototype.Equals(rootType.Prototype))
                        {
                            prop.ResolveReference(rootType);
                            refResolved = true;
                            break;
                        }
                    }
                    // if we are resolving a reference within a list, resolve the member type 
                    // assign the list's overall name as appropriate
                    else if (reference is JsonMetadataTypeMetadata)
                    {
                        JsonMetadataTypeMetadata typeRef = (JsonMetadataTypeMetadata)reference;
                        refProto = typeRef.ReferencePrototype;

                        if (typeRef.ReferencePrototype != null && typeRef.ReferencePrototype.Equals(rootType.Prototype))
                        {
                            typeRef.ResolveReference(rootType);
                            refResolved = true;
                            break;
                        }

                    }
                }
              
                // Resolution stops at the first reference with no matching root type; any
                // references queued after it are left unresolved.
                if (! refResolved)
                {
                    // (JSON contract link is not resolved.) 
                    throw new DiagnosesException(
                        string.Format(Resources.ErrorJsonMetadataPropertyReference, refProto),
                        HttpStatusCode.NotAcceptable);
                }
            }
        }

        /// <summary>
        /// The inverse properties are embedded objects
        /// assume that the root types have been built
        /// </summary>
        public void ResolveInverses()
        {
            // Each inverse is looked up by name among the properties of its data type, or of the
            // member type when the data type is a collection.
            bool inverseResolved = false;
            JsonMetadataTypeMetadata type;
            JsonMetadataPropertyMetadata prop;

            foreach (JsonMetadataPropertyMetadata inverse in _inverseProperties)
            {
                inverseResolved = false;
                // This cast assumes the property's DataType is a JsonMetadataTypeMetadata, which
                // is only true after reference resolution has swapped it in.
                type = (JsonMetadataTypeMetadata)inverse.DataType;
                if (type.Usage == TypeUsage.Collection)
                {
                    type = (JsonMetadataTypeMetadata)type.CollectionMemberType;
                }

                // GetProperties throws InvalidOperationException unless the type found here is an
                // object type.
                foreach (PropertyMetadata currentprop in type.GetProperties())
                {
                    prop = (JsonMetadataPropertyMetadata)currentprop;
                    if (inverse.InverseName.Equals(prop.Name))
                    {
                        inverse.ResolveInverse(prop);
                        inverseResolved = true;
                        break;
                    }

                }
                if (!inverseResolved)
                {
                    throw new DiagnosesException(
                        string.Format(Resources.ErrorJsonMetadataInverseReference,inverse.InverseName),
                        HttpStatusCode.NotAcceptable);
                }
            }
        }

        /// <summary>
        /// Each entry must be a JSON object; every entry becomes a root type, whatever its $type
        /// says.
        /// </summary>
        public void ProcessResources(List<object> resources)
        {
            foreach (object resource in resources)
            {
                JsonMetadataTypeMetadata typeMetaData =
                    new JsonMetadataTypeMetadata(this, true, (Dictionary<string, object>)resource, false);
                this.AddType(typeMetaData);

            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Get the types that are root level entities.
        /// 
        /// This separates the embedded type definitions from entity.
        /// </summary>
        /// <returns>
        /// This might at some point return IEnumerable{XmlSchemaTypeMetadata}
        /// but for now it just returns IEnumerable
        /// </returns>
        public IEnumerable<TypeMetadata> GetRootTypes()
        {
            // _types also holds embedded sdata/object types, because CalculateTypeUsage registers
            // them, so the root list contains them too.
            foreach (JsonMetadataTypeMetadata typeMetaData in _types)
            {
                yield return (TypeMetadata)typeMetaData;
            }
        }

        public override IEnumerable<TypeMetadata> GetAllTypes()
        {
            // basically one in the same in this case
            return GetRootTypes();
        }

        /// <summary>
        /// This is used for type matching within the contract provided
        /// </summary>
        /// <param name="collectionName"></param>
        /// <returns></returns>
        public override TypeMetadata GetRootCollectionType(string collectionName)
        {
            TypeMetadata ret = null;

            // Returns the first type whose last URL segment equals collectionName, or null when
            // there is none. For example, "$url": "{$baseUrl}/accounts" matches "accounts".
            foreach (JsonMetadataTypeMetadata type in _types)
            {
                if (collectionName.Equals(type.StorageCollectionName))
                {
                    ret = (TypeMetadata)type;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Converts the metadata to the destinationSchemaType's format.
        ///
        /// Specifies if the destinationSchemaType is Xsd or Relax.
        /// </summary>
        /// <param name="specificType"></param>
        /// <param name="baseUri"></param>
        /// <param name="specificNamespace"></param>
        /// <returns></returns>
        public override string GetXmlSchema(
            TypeMetadata specificType,
            string specificNamespace,
            Uri baseUri)
        {
            // specificType and specificNamespace are ignored; the whole contract is always
            // converted to XSD.
            return ConvertContract(this, ContractSchemaType.Xsd, baseUri.ToString());
        }

        /// <summary>
        /// Converts the metadata to the JSON format, including processing
        /// links to include the base URL
        /// </summary>
        /// <param name="specificType"></param>
        /// <param name="baseUri"></param>
        /// <param name="specificNamespace"></param>
        /// <returns></returns>
        public override string GetJsonDocument(
            TypeMetadata specificType,
            string specificNamespace,
            Uri baseUri)
        {
            string metadata = string.Empty;
            // The copy is shallow, so replacing $baseUrl in it leaves _metadata untouched while
            // nested values stay shared.
            Dictionary<string, object> dictionary = new Dictionary<string, object>(_metadata);

            // prepend base url before all relative services
            if (dictionary.ContainsKey("$baseUrl"))
            {
                // The key is replaced only if the source document declared it; no $baseUrl is
                // added otherwise.
                dictionary["$baseUrl"] = baseUri.ToString();
            }

            using (MemoryStream ms = new MemoryStream())
            {
                MediaSerializer.Serialize(ms, dictionary, MediaType.JSON);
                metadata = System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }

            //process links (replace base url to full tenantized url)
            string prototype = String.Format("{{{0}}}", "$baseUrl");
            metadata = metadata.Replace(prototype, baseUri.ToString());

            return metadata;
        } 
        #endregion
    }
}
