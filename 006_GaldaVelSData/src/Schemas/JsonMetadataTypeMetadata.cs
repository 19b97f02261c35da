using System;
using System.Collections.Generic;
using System.Linq;
using GaldaVel.SData.Properties;
using System.Net;

namespace GaldaVel.SData.Schemas
{
    /// <summary>
    /// Builds one type from its JSON; the type's kind comes from $type, and the constructor fills
    /// in its name, URL, properties, links or choice values.
    /// </summary>
    public class JsonMetadataTypeMetadata : TypeMetadata
    {
        public const string ListSuffix = "--list";
        public const string TypeSuffix = "--type";

        private JsonMetadataContractProcessor _contractProcessor;
        private Dictionary<string, object> _metadata;
        private Type _runtimeType;

        private bool _isEmbeddedChild = false;  // object
        private bool _isReferenceType = false;  // object or property
        private bool _isroot = false;

        private string _name;
        private string _url;
        private string _sdataType;

        private string _referencePrototype;

        private EnumItemMetadata[] _enumValues;

        private JsonMetadataPropertyProcessor _propertyProcessor;

        private JsonMetadataTypeMetadata _itemType;
        
        //synchronization
        private object _syncRoot = new Object();

        //link metadata
        private TypeUsage _typeusage = TypeUsage.Simple;

        private JsonMetadataLinkProcessor _linkProcessor = new JsonMetadataLinkProcessor();


        #region Constructors
        public JsonMetadataTypeMetadata(JsonMetadataContractProcessor contractProcessor,
                                        bool root,
                                        Dictionary<string, object> metadata,
                                        bool isReferenceType)
        {
            _contractProcessor = contractProcessor;
            _isroot = root;
            _metadata = metadata;

            // A type is a reference either because its $type is "sdata/reference" or because the
            // caller forced it, which happens for the $item of a reference.
            if (IsSDataReference(metadata) || isReferenceType)
            {
                _isReferenceType = true;
            }

            // Determine the contract type 
            _typeusage = CalculateTypeUsage(metadata);

            // correspondingly we may get a reference
            switch (_typeusage)
            {
                case TypeUsage.Object:
                    ProcessObject(metadata);
                    break;
                case TypeUsage.Collection:
                    ProcessCollection(metadata);
                    break;
                case TypeUsage.Simple:
                    ProcessSimple(metadata);
                    break;
                case TypeUsage.Enumeration:
                    ProcessEnumeration(metadata);
                    break;
            }
        }

        #endregion

        #region Metadata Processors

        public string Prototype
        {
            get
            {
                return _url;
            }
        }

        public string ReferencePrototype
        {
            get
            {
                return _referencePrototype;
            }
        }

        /// <summary>
        /// Only a collection takes the resolved type, as its item type and list name; other kinds
        /// ignore the call.
        /// </summary>
        public void ResolveReference(JsonMetadataTypeMetadata dataType)
        {
            if (_typeusage == TypeUsage.Collection)
            {
                _itemType = dataType;
                _name = ConvertTypeNameToListName(dataType.Name);
            }
        }

        /// <summary>
        /// Create an inferred name by stripping --type and adding --list
        /// As best practice we should compare this the guessed name against 
        /// the explicit name metadata to find inconsistent designs
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        private string ConvertTypeNameToListName(string typeName)
        {
            // For example, "account--type" becomes "account--list" and "account" becomes
            // "account--list". A null name throws here.
            string name = typeName;
            if (name.EndsWith(TypeSuffix))
            {
                int index = typeName.LastIndexOf(JsonMetadataTypeMetadata.TypeSuffix);
                name = typeName.Remove(index);
            }
            name += JsonMetadataTypeMetadata.ListSuffix;

            return name;

        }
        public TypeUsage CalculateTypeUsage(Dictionary<string, object> metadata)
        {
            TypeUsage tu = TypeUsage.Simple;

            // A $type that is not one of the listed values, such as a scalar type or a reference,
            // leaves the kind as Simple.
            if (metadata.ContainsKey("$type"))
            {
                _sdataType = (string)metadata["$type"];

                if (_sdataType.Equals("sdata/array"))
                {
                    tu = TypeUsage.Collection;
                }

                if (_sdataType.Equals("sdata/choice"))
                {
                    tu = TypeUsage.Enumeration;
                }

                if (_sdataType.Equals("sdata/object"))
                {
                    tu = TypeUsage.Object;
                    _isEmbeddedChild = true;
                    // This adds the type while it is still under construction; it ends up in the
                    // root list before its properties exist.
                    _contractProcessor.AddType(this);
                }
            }
            else
            {
                // if there is no explicit $type then use the default which is object
                tu = TypeUsage.Object;
            }
            return tu;
        }

        public void ProcessObject(Dictionary<string, object> metadata)
        {
            if (metadata.ContainsKey("$title"))
            {
                _name = (string)metadata["$title"];
            }
            if (metadata.ContainsKey("$url"))
            {
                _url = (string)metadata["$url"];
            }
            // Properties and links under $prototype replace any that were set earlier from the top
            // level.
            if (metadata.ContainsKey("$prototype"))
            {
                Dictionary<string, object> prototype = (Dictionary<string, object>)metadata["$prototype"];
                ProcessPrototype(prototype);


            }
            if (metadata.ContainsKey("$properties"))
            {
                _propertyProcessor = new JsonMetadataPropertyProcessor(_contractProcessor, (Dictionary<string, object>)metadata["$properties"]);
            }
            // Top-level $links are only read for reference types; for other objects, links come
            // only from $prototype.
            if (_isReferenceType)
            {
                if (metadata.ContainsKey("$links"))
                {
                    _linkProcessor = new JsonMetadataLinkProcessor((Dictionary<string, object>)metadata["$links"]);
                }
            }
        }

        /// <summary>
        /// The prototype for an object describes the object.  
        /// Put the urls at the top level, but the properties under this dictionary key
        /// </summary>
        /// <param name="prototype"></param>
        public void ProcessPrototype(Dictionary<string, object> prototype)
        {
            if (prototype.ContainsKey("$properties"))
            {
                _propertyProcessor = new JsonMetadataPropertyProcessor(_contractProcessor, (Dictionary<string, object>)prototype["$properties"]);
            }

            if (prototype.ContainsKey("$links"))
            {
                _linkProcessor = new JsonMetadataLinkProcessor((Dictionary<string, object>)prototype["$links"]);
            }
        }
        public void ProcessCollection(Dictionary<string, object> metadata)
        {
            if (metadata.ContainsKey("$title"))
            {
                _name = (string)metadata["$title"];
            }
            if (metadata.ContainsKey("$url"))
            {
                _url = (string)metadata["$url"];
            }
            if (metadata.ContainsKey("$item"))
            {
                Dictionary<string, object> itemReference = (Dictionary<string, object>)metadata["$item"];

                JsonMetadataTypeMetadata item = new JsonMetadataTypeMetadata(_contractProcessor, false, itemReference, false);

                // if the item is just a reference to an object, then resolve the type once the type is known
                if (item._isReferenceType)
                {
                    // prototype is prefix to item id, like this: ($prototype + /item/id)
                    _referencePrototype = item._referencePrototype;
                    _contractProcessor.AddReference(this);

                }
                else
                {
                    _itemType = item;
                    // An inline item with no $title keeps the collection's own title.
                    _name = item.Name == null ? _name : ConvertTypeNameToListName(item.Name);
                }
            }
        }

        public void ProcessEnumeration(Dictionary<string, object> metadata)
        {
            if (metadata.ContainsKey("$title"))
            {
                _name = (string)metadata["$title"];
            }
            if (metadata.ContainsKey("$url"))
            {
                _url = (string)metadata["$url"];
            }
            if (metadata.ContainsKey("$item"))
            {
                Dictionary<string, object> itemReference = (Dictionary<string, object>)metadata["$item"];
                // A choice with no $item leaves _enumValues null, and GetEnumValues then returns
                // null.
                _enumValues = ConvertEnumValues(itemReference);
            }
        }

        /// <summary>
        /// Takes the passed dictionary which is the item component of a choice
        /// and converts it into an array of EnumItemMetadata that correpsonds to the
        /// union properties $type and $enum.
        /// 
        /// REMARKS:
        /// $type of choice must be sdata/string.
        /// Underlying itemDictionary must contain $value element.
        /// </summary>
        /// <param name="item">Expects a dictionary corresponding to the $item subdocument of a JSON Schema that contains $type = sdata/string and $enum = an array of objects that contains $value.</param>
        /// <returns>EnumMemberMetadata[]</returns>
        private EnumItemMetadata[] ConvertEnumValues(Dictionary<string, object> item)
        {
            object type;
            object enums;
            if( !item.TryGetValue("$type", out type) || !item.TryGetValue("$enum", out enums ) )
            {
                // throw a schema exception. there shouldn't be an invalid contract exception that is reserved for mapper validation.
                throw new DiagnosesException(Resources.ErrorInvalidEnumInSchema, HttpStatusCode.InternalServerError);
            }

            string typeString = type as string;
            List<object> enumList = enums as List<object>;
            // Only choices whose $type maps to string are accepted; any other runtime type is
            // rejected.
            if (string.IsNullOrEmpty(typeString) || enumList == null || !_runtimeTypes.ContainsKey(typeString) || _runtimeTypes[typeString] != typeof(string))
            {
                throw new DiagnosesException(Resources.ErrorInvalidEnumInSchema, HttpStatusCode.InternalServerError);
            }

            //the destination type is defined by the "$type" of the dictionary and as we are ignoring $type for the enumeration's ItemDataType
            //the only thing we really care about are the values for which there are names.
            List<EnumItemMetadata> enumValues = new List<EnumItemMetadata>();
            foreach (object enumObj in enumList)
            {
                Dictionary<string, object> itemDict = enumObj as Dictionary<string, object>;
                enumValues.Add(ConvertEnumValue(itemDict));
            }
            return enumValues.ToArray<EnumItemMetadata>();
        }

        /// <summary>
        /// Converts a dictionary that is the combination of the $value and $title into an EnumItemMetadata.
        /// </summary>
        /// <param name="itemDictionary"></param>
        /// <returns></returns>
        private EnumItemMetadata ConvertEnumValue(Dictionary<string, object> itemDictionary)
        {
            object value;
            // if there is no value, then it is invalid.. throw an exception
            if (itemDictionary == null || !itemDictionary.TryGetValue("$value", out value) || value == null)
            {
                throw new DiagnosesException(Resources.ErrorInvalidEnumInSchema, HttpStatusCode.InternalServerError);
            }

            string valueString = value as string;
            // A value that is not a string, such as a number, is rejected as well.
            if (string.IsNullOrEmpty(valueString))
            {
                throw new DiagnosesException(Resources.ErrorInvalidEnumInSchema, HttpStatusCode.InternalServerError);
            }

            EnumItemMetadata item = new EnumItemMetadata(valueString);

            const string titlePropName = "$title";
            object titleValue;
            string titleString;
            if (itemDictionary.TryGetValue(titlePropName, out titleValue))
            {
                titleString = titleValue as string;
                // An empty or non-string title is dropped, and Title stays null.
                if (!string.IsNullOrEmpty(titleString))
                {
                    item.Title = titleString;
                }
            }
            return item;
        }

        /// <summary>
        /// This defines what a reference is. Technically, there is a difference between
        /// a reference that is defined in line, versus one that is defined via a location
        /// but for this metadata, the URI is the same, thus the data type metadata is the same.
        /// </summary>
        /// <param name="metadata"></param>
        public void ProcessSimple(Dictionary<string, object> metadata)
        {
            if (IsSDataReference(metadata))
            {

                //treat type as opaque reference to a thing represented by the URI
                if (metadata.ContainsKey("$item"))
                {
                    Dictionary<string, object> itemReference = (Dictionary<string, object>)metadata["$item"];

                    _itemType = new JsonMetadataTypeMetadata(_contractProcessor, false, itemReference, true);
                    //if the reference defines the links, then set the reference prototype
                    //if the reference is just a relative reference, then the sdata type resolution will have to set the reference later
                    _referencePrototype = _itemType._linkProcessor.Prototype;

                }
            }
            // if the type is standard, then look it up and use it
            else if (metadata.ContainsKey("$type"))
            {
                string dataTypeName = (string)metadata["$type"];
                // A type name that is not in the table leaves both the name and the runtime type
                // null.
                if (_runtimeTypes.ContainsKey(dataTypeName))
                {
                    _runtimeType = _runtimeTypes[dataTypeName];
                    _name = _runtimeType.Name;
                }
            }
        }

        public bool IsSDataReference(Dictionary<string, object> metadata)
        {
            bool isReference = false;

            // The cast throws when $type is not a string.
            if (metadata.ContainsKey("$type"))
            {
                string type = (string)metadata["$type"];
                if (type.Equals("sdata/reference"))
                {
                    isReference = true;
                }
            }
            return isReference;
        }
        #endregion

        public bool IsReferenceType
        {
            get
            {
                return _isReferenceType;
            }
        }
        public bool IsRoot
        {
            get
            {
                return _isroot;
            }
        }

        #region Overrides

        public override string Name
        {
            get { return _name; }
        }

        public override TypeMetadata BaseType
        {
            get { return null; }
        }

        public override bool CanPost
        {
            get { return _linkProcessor.IsMethodEnabled(JsonMetadataLinkProcessor.CanPost); }
        }

        public override bool CanPut
        {
            get { return _linkProcessor.IsMethodEnabled(JsonMetadataLinkProcessor.CanPut); }
        }

        public override bool CanPatch
        {
            get { return _linkProcessor.IsMethodEnabled(JsonMetadataLinkProcessor.CanPatch); }
        }

        public override bool CanGet
        {
            get { return _linkProcessor.IsMethodEnabled(JsonMetadataLinkProcessor.CanGet); }
        }

        public override bool CanDelete
        {
            get { return _linkProcessor.IsMethodEnabled(JsonMetadataLinkProcessor.CanDelete); }
        }

        public override TypeMetadata CollectionMemberType
        {
            get { return _itemType; }
        }

        public override bool IsEmbeddedChild
        {
            get
            {
                return _isEmbeddedChild;
            }
        }

        public override string RootCollectionName
        {
            get
            {
                return this.StorageCollectionName;
            }
        }

        public override Type RuntimeType
        {
            get
            {
                if (this.Usage != TypeUsage.Simple)
                {
                    throw new InvalidOperationException();
                }
                return _runtimeType;
            }
        }

        public override string StorageCollectionName
        {
            get
            {
                //use URI (identity url to get the collection root name and collection name
                string name = null;
                if (!string.IsNullOrEmpty(this._url))
                {
                    // For example, "{$baseUrl}/accounts" gives "accounts". A URL ending in "/"
                    // gives an empty string, not null.
                    string[] list = this._url.Split('/');
                    if (list.Length > 0)
                    {
                        name =  list[list.Length-1];
                    }
                }
                return name;
            }
        }

        public override TypeUsage Usage
        {
            get { return _typeusage; }
        }

        public override PropertyMetadata[] GetProperties()
        {
            // Object types built without $properties throw a null reference here instead.
            if (this.Usage != TypeUsage.Object)
            {
                throw new InvalidOperationException();
            }

            List<PropertyMetadata> properties = new List<PropertyMetadata>();

            foreach (PropertyMetadata property in this._propertyProcessor.GetProperties())
            {
                properties.Add(property);
            }

            return properties.ToArray<PropertyMetadata>();
        }

        public override PropertyMetadata GetProperty(string name)
        {
            return _propertyProcessor.GetProperty(name);
        }

        public override EnumItemMetadata[] GetEnumValues()
        {
            if (_typeusage != TypeUsage.Enumeration)
            {
                throw new InvalidOperationException();
            }

            return _enumValues;
        }


        /// <summary>
        /// The table is public and static, so every instance shares it; changing it affects type
        /// lookup everywhere.
        /// </summary>
        public static Dictionary<string, Type> _runtimeTypes = new Dictionary<string, Type>
                                                                   {
                                                                       {"sdata/boolean", typeof(bool)},
                                                                       {"sdata/byte", typeof(byte)},
                                                                       {"sdata/unsigned byte", typeof(byte)},
                                                                       {"sdata/string", typeof(string)},
                                                                       {"sdata/number", typeof(double)},
                                                                       {"sdata/decimal", typeof(decimal)},
                                                                       {"sdata/double", typeof(double)},
                                                                       {"sdata/float", typeof(float)},
                                                                       {"sdata/short", typeof(short)},
                                                                       {"sdata/unsigned short", typeof(ushort)},
                                                                       {"sdata/integer", typeof(int)},
                                                                       {"sdata/unsigned int", typeof(uint)},
                                                                       {"sdata/long", typeof(long)},
                                                                       {"sdata/unsigned long", typeof(ulong)},
                                                                       {"sdata/date", typeof(DateTime)},
                                                                       {"sdata/time", typeof(TimeSpan)},
                                                                       {"sdata/datetime", typeof(DateTime)},
                                                                       {"sdata/uri", typeof(Uri)},
                                                                       {"sdata/byte array", typeof(byte[])}
                                                                   };

        #endregion

    }


    /// <summary>
    /// A choice value; its Name is the $value string.
    /// </summary>
    public class EnumItemMetadata : Metadata
    {

        #region Constructors
        public EnumItemMetadata(string value)
        {
            this.Value = value;
        }
        #endregion

        #region Public Methods
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the value of the EnumItem. Technically this value comes
        /// from the $value json element.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Gets or sets the friendly Title for an EnumItem which comes
        /// from the $title element.
        /// </summary>
        public string Title { get; set; }
        #endregion

        #region Overrides
        public override string Name
        {
            get
            {
                return this.Value;
            }
        }
        #endregion
    }

}
