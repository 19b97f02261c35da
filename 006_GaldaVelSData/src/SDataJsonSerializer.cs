/*
 * Reads and writes JSON for SData objects with Json.NET. Deserialize and Serialize look at the
 * target type: a closed SDataObjectT<> or SDataObjectCollection<> is routed by reflection to a
 * generic method, which builds settings with a cached per-payload contract resolver and
 * converters, while any other type uses the plain default settings. SDataJsonConvertor puts an
 * object's SData fields and its payload properties into one flat JSON object on write and splits
 * them again on read. To tell a bare reference from a full resource, it uses the set of SData
 * property names that the static constructor builds once. Dictionary payloads are post-processed
 * so nested JObject, JArray and JValue tokens become plain dictionaries, lists and values.
 */
#region Using
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using GaldaVel.IO;
using GaldaVel.SData.Schemas;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

#endregion

namespace GaldaVel.SData
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class SDataJsonSerializer
    {
        /// <summary>
        /// Handles to the four generic entry points, looked up by name once so the dispatching
        /// methods can close them over a payload type with MakeGenericMethod; if one of them were
        /// renamed, GetMethod would give null and the later MakeGenericMethod call would throw.
        /// </summary>
        private static MethodInfo _sdataSerializeMethod;
        private static MethodInfo _sdataDeserializeMethod;
        private static MethodInfo _sdataContainerSerializeMethod;
        private static MethodInfo _sdataContainerDeserializeMethod;
        /// <summary>
        /// Case-insensitive set of the JSON names used by SDataObject's own public properties; the
        /// bool values carry no meaning and the dictionary acts only as a hash set.
        /// </summary>
        private static Dictionary<string, bool> _sdataProperties;

        /// <summary>
        /// Runs once before first use; the lookups and the name set must be ready before any
        /// Serialize, Deserialize or IsReference call, and an exception here surfaces as a
        /// TypeInitializationException on every later use of the class.
        /// </summary>
        static SDataJsonSerializer()
        {
            var sdataSerializerType = typeof(SDataJsonSerializer);
            const BindingFlags staticPublic = BindingFlags.Static | BindingFlags.Public;
            _sdataSerializeMethod = sdataSerializerType.GetMethod("SDataSerialize", staticPublic);
            _sdataDeserializeMethod = sdataSerializerType.GetMethod("SDataDeserialize", staticPublic);
            _sdataContainerSerializeMethod = sdataSerializerType.GetMethod("SDataContainerSerialize", staticPublic);
            _sdataContainerDeserializeMethod = sdataSerializerType.GetMethod("SDataContainerDeserialize", staticPublic);

            PopulateSDataProperties();
        }

        /// <summary>
        /// For each public instance property of SDataObject, records every non-empty XmlElement
        /// name and DataMember name, and falls back to the CLR property name only when the property
        /// has neither attribute. A property whose attributes all have empty names adds nothing.
        /// Add throws if two properties yield the same name ignoring case.
        /// </summary>
        static void PopulateSDataProperties()
        {
            //using a dictionary as a hash
            _sdataProperties = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

            //get props from sdata
            var flags = BindingFlags.Instance | BindingFlags.Public;
            foreach(var propertyInfo in typeof(SDataObject).GetProperties(flags))
            {
                
                var eAttributes = (XmlElementAttribute[])propertyInfo.GetCustomAttributes(typeof(XmlElementAttribute), true);
                foreach (var element in eAttributes)
                {
                    if(!String.IsNullOrEmpty(element.ElementName))
                        _sdataProperties.Add(element.ElementName, true);
                }

                var dAttributes = (DataMemberAttribute[])propertyInfo.GetCustomAttributes(typeof(DataMemberAttribute), true);
                foreach (var dataMember in dAttributes)
                {
                    if(!String.IsNullOrEmpty(dataMember.Name))
                        _sdataProperties.Add(dataMember.Name, true);
                }

                if (dAttributes.Length == 0 && eAttributes.Length == 0)
                {
                    _sdataProperties.Add(propertyInfo.Name, true);
                }
            }
        }


        /// <summary>
        /// True only for a generic type whose definition is SDataObjectT&lt;&gt;; a non-generic
        /// class deriving from SDataObjectT&lt;X&gt; is not itself generic and yields false.
        /// </summary>
        private static bool IsSDataObjectT(Type type)
        {
            return type.IsGenericType
                && typeof(SDataObjectT<>).IsAssignableFrom(type.GetGenericTypeDefinition());
        }

        /// <summary>
        /// Same test for SDataObjectCollection&lt;&gt;, with the same limit for non-generic
        /// subclasses.
        /// </summary>
        private static bool IsSDataObjectCollection(Type type)
        {
            return type.IsGenericType
                && typeof(SDataObjectCollection<>).IsAssignableFrom(type.GetGenericTypeDefinition());
        }

        /// <summary>
        /// Example: asking for SDataObjectT&lt;X&gt; closes SDataDeserialize over X and invokes it,
        /// and a collection type goes to SDataContainerDeserialize the same way. Because of the
        /// reflection call, exceptions thrown inside arrive wrapped in TargetInvocationException.
        /// Any other type is read with the default settings, without a payload resolver or SData
        /// converters.
        /// </summary>
        public static object Deserialize(Stream stream, Type type)
        {
            if (IsSDataObjectT(type))
            {
                var t = type.GetGenericArguments()[0];
                var methodInfo = _sdataDeserializeMethod.MakeGenericMethod(t);
                return methodInfo.Invoke(null, new object[] { stream });
            }
            if (IsSDataObjectCollection(type))
            {
                var t = type.GetGenericArguments()[0];
                var methodInfo = _sdataContainerDeserializeMethod.MakeGenericMethod(t);
                return methodInfo.Invoke(null, new object[] { stream });
            }

            var settings = SDataJsonContractResolver.JSonDefaults.CreateDefaultSettings();
            var serializer = JsonSerializer.Create(settings);
            using (var reader = new StreamReader(new LeaveOpenStream(stream)))
            {
                object retVal = serializer.Deserialize(reader, type);

                // When reading into Dictionary<string, object>, Json.NET leaves nested objects and
                // arrays as JObject and JArray, so they are converted here; a JSON null gives a
                // null result, which is returned as is.
                if (type == typeof(Dictionary<string, object>) && retVal != null)
                {
                    retVal = PostProcessLoadedData((Dictionary<string, object>)retVal);
                }

                return retVal;
            }
        }

        /// <summary>
        /// The settings carry SDataJsonConvertor&lt;TPayload&gt;, which does the split between
        /// SData fields and payload. For dictionary payloads the payload then goes through the same
        /// token conversion as a top-level dictionary.
        /// </summary>
        public static SDataObjectT<TPayload> SDataDeserialize<TPayload>(Stream stream) where TPayload : class, new()
        {
            var settings = SDataJsonContractResolver.JSonDefaults.CreateDefaultSettingsT<TPayload>();
            var serializer = JsonSerializer.Create(settings);
            using (var reader = new StreamReader(new LeaveOpenStream(stream)))
            {
                var sdataObject = (SDataObjectT<TPayload>)serializer.Deserialize(reader, typeof(SDataObjectT<TPayload>));

                if (typeof(TPayload) == typeof(Dictionary<string, object>) && sdataObject != null && sdataObject.Payload != null)
                {
                    sdataObject.Payload = (TPayload)PostProcessDictionaryPayload(sdataObject.Payload);
                }

                return sdataObject;
            }
        }

        /// <summary>
        /// Collection counterpart of SDataDeserialize: each resource's dictionary payload is
        /// converted in turn, and resources with a null payload are left alone.
        /// </summary>
        public static SDataObjectCollection<TPayload> SDataContainerDeserialize<TPayload>(Stream stream) where TPayload : class, new()
        {
            var settings = SDataJsonContractResolver.JSonDefaults.CreateDefaultSettingsT<TPayload>();
            var serializer = JsonSerializer.Create(settings);
            using (var reader = new StreamReader(new LeaveOpenStream(stream)))
            {
                SDataObjectCollection<TPayload> sdataContainerObject
                    = (SDataObjectCollection<TPayload>)serializer.Deserialize(reader, typeof(SDataObjectCollection<TPayload>));

                if (typeof(TPayload) == typeof(Dictionary<string, object>) && sdataContainerObject != null)
                {
                    foreach (SDataObjectT<TPayload> sdataObject in sdataContainerObject.Resources)
                    {
                        if (sdataObject.Payload != null)
                            sdataObject.Payload = (TPayload)PostProcessDictionaryPayload(sdataObject.Payload);
                    }
                }
                return sdataContainerObject;
            }
        }

        /// <summary>
        /// Only reached when TPayload is Dictionary&lt;string, object&gt;, so the cast always
        /// holds.
        /// </summary>
        static object PostProcessDictionaryPayload(object dictionaryPayload)
        {
            Dictionary<string, object> payloadAsDictionary = (Dictionary<string, object>)dictionaryPayload;

            //if the data structure is an identifier+single prop bag, we need to convert the data from JObject/JArray
            //to appropriate native types. We will simply be recursive across the dictionary.
            return PostProcessLoadedData(payloadAsDictionary);
        }

        /// <summary>
        /// Returns a new dictionary and leaves the input untouched. Each value is mapped as JObject
        /// to dictionary, JArray to list, JValue to its raw Value, and anything else kept as is.
        /// Example: {"a":{"b":[1,2]}} gives "a" mapped to a dictionary whose "b" is a
        /// List&lt;object&gt; of two Int64 values.
        /// </summary>
        static Dictionary<string, object> PostProcessLoadedData(Dictionary<string, object> data)
        {
            Dictionary<string, object> convertedData = new Dictionary<string, object>();
            foreach (var entry in data)
            {
                if (entry.Value is JObject)
                {
                    convertedData.Add(entry.Key, JObjectToDictionary((JObject)entry.Value));
                }
                else if (entry.Value is JArray)
                {
                    convertedData.Add(entry.Key, JArrayToList((JArray)entry.Value));
                }
                else if (entry.Value is JValue)
                {
                    convertedData.Add(entry.Key, ( (JValue)entry.Value).Value);
                }
                else
                {
                    convertedData.Add(entry.Key, entry.Value);
                }
            }
            return convertedData;
        }

        /// <summary>
        /// Recursive form for a nested object, using the same mapping for each property; recursion
        /// depth equals the JSON nesting depth.
        /// </summary>
        static Dictionary<string, object> JObjectToDictionary(JObject jObject)
        {
            Dictionary<string, object> jObjectAsDictionary = new Dictionary<string, object>();
            foreach (var entry in jObject)
            {
                if (entry.Value is JObject)
                {
                    jObjectAsDictionary.Add(entry.Key, JObjectToDictionary((JObject)entry.Value));
                }
                else if (entry.Value is JArray)
                {
                    jObjectAsDictionary.Add(entry.Key, JArrayToList((JArray)entry.Value));
                }
                else if (entry.Value is JValue)
                {
                    jObjectAsDictionary.Add(entry.Key, ((JValue)entry.Value).Value);
                }
                else
                {
                    jObjectAsDictionary.Add(entry.Key, entry.Value);
                }
            }
            return jObjectAsDictionary;
        }

        /// <summary>
        /// Same mapping for array items, keeping their order, so arrays of arrays become lists of
        /// lists.
        /// </summary>
        static List<object> JArrayToList(JArray list)
        {
            List<object> arrayAsList = new List<object>();
            foreach (var item in list)
            {
                if (item is JObject)
                {
                    arrayAsList.Add(JObjectToDictionary((JObject)item));
                }
                else if (item is JArray)
                {
                    arrayAsList.Add(JArrayToList((JArray)item));
                }
                else if (item is JValue)
                {
                    arrayAsList.Add(((JValue)item).Value);
                }
                else
                {
                    arrayAsList.Add(item);
                }
            }
            return arrayAsList;
        }
        #region Serialziation Routines

        public static void Serialize(Stream stream, object value)
        {
            SDataUriQuery.InclusionNode inclusionTree = null;
            SDataJsonSerializer.Serialize(stream, value, inclusionTree);
        }

        /// <summary>
        /// Mirrors Deserialize: a non-null SDataObjectT or SDataObjectCollection is dispatched on
        /// its runtime type to the generic method. Null or any other value is written with the
        /// default settings, so null becomes the JSON literal null.
        /// </summary>
        public static void Serialize(Stream stream, object value, SDataUriQuery.InclusionNode inclusionTree)
        {
            if (value != null && IsSDataObjectT(value.GetType()))
            {
                var t = value.GetType().GetGenericArguments()[0];
                var methodInfo = _sdataSerializeMethod.MakeGenericMethod(t);
                methodInfo.Invoke(null, new[] { stream, value, inclusionTree });
                return;
            }

            if (value != null && IsSDataObjectCollection(value.GetType()))
            {
                var t = value.GetType().GetGenericArguments()[0];
                var methodInfo = _sdataContainerSerializeMethod.MakeGenericMethod(t);
                methodInfo.Invoke(null, new[] { stream, value, inclusionTree });
                return;
            }

            var settings = SDataJsonContractResolver.JSonDefaults.CreateDefaultSettings();
            var serializer = JsonSerializer.Create(settings);
            // Disposing the StreamWriter flushes the buffered JSON before the method returns.
            using (var writer = new StreamWriter(new LeaveOpenStream(stream)))
            {
                serializer.Serialize(writer, value);
            }
        }

        /// <summary>
        /// Writing the value with these settings calls
        /// SDataJsonConvertor&lt;TPayload&gt;.WriteJson, which produces the flattened object.
        /// </summary>
        public static void SDataSerialize<TPayload>(Stream stream, SDataObjectT<TPayload> value, SDataUriQuery.InclusionNode inclusionTree)
            where TPayload : class, new()
        {
            var settings = SDataJsonContractResolver.JSonDefaults.CreateDefaultSettingsT<TPayload>();
            var serializer = JsonSerializer.Create(settings);
            using (var writer = new StreamWriter(new LeaveOpenStream(stream)))
            {
                serializer.Serialize(writer, value);
            }
        }

        /// <summary>
        /// Each SDataObjectT&lt;TPayload&gt; inside the collection is written by the converter
        /// registered for TPayload.
        /// </summary>
        public static void SDataContainerSerialize<TPayload>(Stream stream, SDataObjectCollection<TPayload> value, SDataUriQuery.InclusionNode inclusionTree)
            where TPayload : class, new()
        {
            var settings = SDataJsonContractResolver.JSonDefaults.CreateDefaultSettingsT<TPayload>();
            var serializer = JsonSerializer.Create(settings);
            using (var writer = new StreamWriter(new LeaveOpenStream(stream)))
            {
                serializer.Serialize(writer, value);
            }
        }

        #endregion end of serialization Routines

        /// <summary>
        /// The lookup ignores case, so any casing of a recorded name matches.
        /// </summary>
        public static bool IsSDataProperty(string property)
        {
            return SDataJsonSerializer._sdataProperties.ContainsKey(property);
        }
        
        /// <summary>
        /// Treats the target as a bare reference when every property name the accessor reports is
        /// an SData name; a single payload name is enough to return false. A null target gives
        /// false, and a target with no properties gives true because the loop never runs.
        /// </summary>
        public static bool IsReference(IResourcePropertyAccessor accessor, object target)
        {
            if (target == null)
                return false;
            string[] propertyNames = accessor.GetPropertyNames(target);
            foreach (string propertyName in propertyNames)
            {
                if (!_sdataProperties.ContainsKey(propertyName))
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Contract resolver tied to a payload type and an optional inclusion tree;
        /// CreateProperties adds nothing to the default behaviour.
        /// </summary>
        public class SDataJsonContractResolver : DefaultContractResolver
        {
            /// <summary>
            /// Shared resolvers keyed by payload type and inclusion tree. Json.NET resolvers cache
            /// their contracts per instance, so reusing one instance per key avoids rebuilding
            /// contracts on every call. Access is guarded by locking this dictionary, and entries
            /// are never removed.
            /// </summary>
            private static Dictionary<QueryKey, SDataJsonContractResolver> _contractResolvers = new Dictionary<QueryKey, SDataJsonContractResolver>();

            public static SDataJsonContractResolver GetContractResolver(Type payloadType)
            {
                return GetContractResolver(payloadType, (SDataUriQuery.InclusionNode)null);
            }

            /// <summary>
            /// Looks up or creates the resolver under the lock, so concurrent callers with equal
            /// keys get the same instance; keys match when the types are equal and the trees are
            /// equal by Equals.
            /// </summary>
            public static SDataJsonContractResolver GetContractResolver(Type payloadType, SDataUriQuery.InclusionNode inclusionTree)
            {
                SDataJsonContractResolver contractResolver;
                QueryKey queryKey = null;
                lock (_contractResolvers)
                {
                    queryKey = new QueryKey(payloadType, inclusionTree);
                    if (!_contractResolvers.TryGetValue(queryKey, out contractResolver))
                    {
                        contractResolver = new SDataJsonContractResolver(payloadType, inclusionTree);
                        _contractResolvers[queryKey] = contractResolver;
                    }
                }
                return contractResolver;
            }

            private Type _payloadType;
            private SDataUriQuery.InclusionNode _inclusionTree;

            protected SDataJsonContractResolver(Type payloadType, SDataUriQuery.InclusionNode inclusionTree)
            {
                _payloadType = payloadType;
                _inclusionTree = inclusionTree;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, memberSerialization);
            }

            #region [Nested Classes]
            /// <summary>
            /// this class handles all the defaults for this serializer
            /// </summary>
            public static class JSonDefaults
            {                
                /// <summary>
                /// Because an IsoDateTimeConverter is added below, dates go through that converter
                /// rather than this date format. DefaultValueHandling.Include is the value that
                /// SDataJsonConvertor switches to Ignore for the SData fields only.
                /// </summary>
                public const TypeNameHandling TypeNameHandling = TypeNameHandling.None;
                public const DateFormatHandling DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
                public const DefaultValueHandling DefaultValueHandling = DefaultValueHandling.Include;
                public const Formatting Formatting = Formatting.Indented;
                public const ReferenceLoopHandling ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                /// <summary>
                /// Unknown members are skipped on read; the converter relies on this when it
                /// populates both the payload and the SData object from the same JSON object, each
                /// of which holds members the other lacks.
                /// </summary>
                public const MissingMemberHandling MissingMemberHandling = MissingMemberHandling.Ignore;

                /// <summary>
                /// Builds a new settings object on each call, so callers can add converters without
                /// affecting one another; StringEnumConverter writes enums as their names.
                /// </summary>
                public static JsonSerializerSettings CreateDefaultSettings()
                {
                    var settings = new JsonSerializerSettings
                    {
                        TypeNameHandling = TypeNameHandling,
                        DateFormatHandling = DateFormatHandling,
                        DefaultValueHandling = DefaultValueHandling,
                        Formatting = Formatting,
                        ReferenceLoopHandling = ReferenceLoopHandling,
                        MissingMemberHandling = MissingMemberHandling
                    };
                    
                    settings.Converters.Add(new StringEnumConverter());
                    settings.Converters.Add(new IsoDateTimeConverter());

                    return settings;
                }

                /// <summary>
                /// Adds the shared resolver for TPayload, with no inclusion tree, and one
                /// SDataJsonConvertor per payload type reachable from TPayload. Example: if
                /// TPayload has a property of type SDataObjectCollection&lt;Y&gt;, converters for
                /// both TPayload and Y are added.
                /// </summary>
                public static JsonSerializerSettings CreateDefaultSettingsT<TPayload>() where TPayload : class, new()
                {
                    JsonSerializerSettings settings = CreateDefaultSettings();

                    settings.ContractResolver = SDataJsonContractResolver.GetContractResolver(typeof(TPayload));

                    //optimization
                    //these converters are usually the same for a given TPayload so we cache them to avoid reflection
                    JsonConverter[] converters =
                        _jsonConverters.GetOrAdd(typeof(TPayload), type => GetConverters(type));

                    foreach (JsonConverter c in converters)
                    {
                        settings.Converters.Add(c);
                    }
                    
                    return settings;
                }

                /// <summary>
                /// The dictionary both removes duplicate payload types and stops recursion on
                /// cycles.
                /// </summary>
                private static JsonConverter[] GetConverters(Type payloadType)
                {
                    Dictionary<Type, JsonConverter> converters = new Dictionary<Type, JsonConverter>();
                    AddConverters(payloadType, converters);
                    
                    List<JsonConverter> convertersArray = new List<JsonConverter>();
                    foreach (var pair in converters)
                    {
                        convertersArray.Add(pair.Value);
                    }
                    return convertersArray.ToArray();
                }

                /// <summary>
                /// Depth-first walk that registers payloadType before visiting its properties, so a
                /// type that refers back to itself, directly or through another payload, stops at
                /// the ContainsKey check. Only properties typed SDataObjectT&lt;X&gt;,
                /// SDataObjectCollection&lt;X&gt; or SDataObjectT&lt;X&gt;[] are followed;
                /// List&lt;SDataObjectT&lt;X&gt;&gt; and other generics are not.
                /// </summary>
                private static void AddConverters(Type payloadType, Dictionary<Type, JsonConverter> processed)
                {
                    if (processed.ContainsKey(payloadType))
                        return;

                    processed[payloadType] = CreateSDataConverter(payloadType);

                    foreach (PropertyInfo info in payloadType.GetProperties())
                    {
                        Type propType = info.PropertyType;
                        if (propType.IsGenericType)
                        {
                            Type genericTypeDef = propType.GetGenericTypeDefinition();
                            if (genericTypeDef == typeof(SDataObjectT<>) || genericTypeDef == typeof(SDataObjectCollection<>))
                            {
                                AddConverters(propType.GetGenericArguments()[0], processed);
                            }
                        }
                        else if (propType.IsArray)
                        {
                            Type elementType = propType.GetElementType();
                            if (elementType.IsGenericType
                                && elementType.GetGenericTypeDefinition() == typeof(SDataObjectT<>))
                            {
                                AddConverters(elementType.GetGenericArguments()[0], processed);
                            }
                        }
                    }                   
                }

                /// <summary>
                /// MakeGenericMethod checks the class, new() constraint at run time and throws
                /// ArgumentException for a value type or a type without a public parameterless
                /// constructor.
                /// </summary>
                private static JsonConverter CreateSDataConverter(Type payloadType)
                {
                    MethodInfo converterMethod = typeof(JSonDefaults).GetMethod("CreateSDataConverterT", BindingFlags.NonPublic | BindingFlags.Static);
                    return (JsonConverter)converterMethod.MakeGenericMethod(payloadType).Invoke(null, null);
                }

                private static JsonConverter CreateSDataConverterT<TPayload>() where TPayload : class, new()
                {
                    return new SDataJsonConvertor<TPayload>();
                }

                /// <summary>
                /// Copies the listed settings into a new serializer so the converter can change
                /// defaults and converters without touching the caller's serializer. Settings not
                /// copied here, such as MissingMemberHandling, keep the new serializer's defaults.
                /// The converter list is new, but the converter objects themselves are shared.
                /// </summary>
                public static JsonSerializer Clone(JsonSerializer source)
                {
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.TypeNameHandling = source.TypeNameHandling;
                    serializer.DateFormatHandling = source.DateFormatHandling;
                    serializer.DefaultValueHandling = source.DefaultValueHandling;
                    serializer.Formatting = source.Formatting;
                    serializer.ReferenceLoopHandling = source.ReferenceLoopHandling;
                    serializer.ContractResolver = source.ContractResolver;
                    foreach (var converter in source.Converters)
                    {
                        serializer.Converters.Add(converter);
                    }
                    return serializer;
                }

                /// <summary>
                /// Converter arrays per payload type, shared by all threads.
                /// </summary>
                private static ConcurrentDictionary<Type, JsonConverter[]> _jsonConverters
                    = new ConcurrentDictionary<Type, JsonConverter[]>();
            }
            #endregion

            private class QueryKey
            {
                public QueryKey(Type payloadType, SDataUriQuery.InclusionNode inclusionTree)
                {
                    this.PayloadType = payloadType;
                    this.InclusionTree = inclusionTree;
                }

                public Type PayloadType
                {
                    get;
                    private set;
                }

                public SDataUriQuery.InclusionNode InclusionTree
                {
                    get;
                    private set;
                }

                /// <summary>
                /// For null or any other type this falls back to reference equality with this,
                /// which cannot hold, so the result is false.
                /// </summary>
                public override bool Equals(object obj)
                {
                    QueryKey other = obj as QueryKey;
                    if (other == null)
                    {
                        return base.Equals(obj);
                    }
                    return other.PayloadType == this.PayloadType && object.Equals(other.InclusionTree, this.InclusionTree);
                }

                /// <summary>
                /// Agrees with Equals: a null tree adds nothing to the hash. This relies on
                /// InclusionNode's GetHashCode agreeing with its Equals.
                /// </summary>
                public override int GetHashCode()
                {
                    int hashCode = this.PayloadType.GetHashCode();
                    if (this.InclusionTree != null)
                    {
                        hashCode = hashCode ^ this.InclusionTree.GetHashCode();
                    }
                    return hashCode;
                }

                public override string ToString()
                {
                    // Gives text such as "TypeName:null" for a key without a tree.
                    return String.Format("{0}:{1}", this.PayloadType.Name, this.InclusionTree == null ? "null" : this.InclusionTree.ToString());
                }
            }
        }

        /// <summary>
        /// Handles only SDataObjectT&lt;TPayload&gt;. In the JSON, the SData fields and the
        /// payload's properties sit side by side in one object instead of the payload being nested
        /// under its own key.
        /// </summary>
        internal class SDataJsonConvertor<TPayload> : JsonConverter
             where TPayload : class, new()
        {
            /// <summary>
            /// Requires an exact type match, so subclasses of SDataObjectT&lt;TPayload&gt; are not
            /// handled here.
            /// </summary>
            public override bool CanConvert(Type objectType)
            {
                return (typeof(SDataObjectT<TPayload>) == objectType);
            }

            /// <summary>
            /// Loads the whole object once, then populates from two fresh readers over it: first a
            /// new TPayload, then the SDataObjectT itself. When every name in the object is an
            /// SData name, the payload step is skipped and Payload keeps whatever a new
            /// SDataObjectT holds; one extra name is enough to build a payload.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                    return null;

                JObject obj = JObject.Load(reader);
                SDataObjectT<TPayload> sdataObject = new SDataObjectT<TPayload>();

                //if we are not a reference, we populate the payload first
                //if we run across a resource that is not a reference and doesn't have
                //any payload, we will get the default constructed payload
                if (!SDataJsonSerializer.IsReference(new JObjectPropertyAccessor(), obj))
                {
                    TPayload payload = new TPayload();
                    sdataObject.Payload = payload;
                    using (JsonReader payloadReader = obj.CreateReader())
                    {
                        serializer.Populate(payloadReader, payload);
                    }
                }

                //then the sdataObject
                using (JsonReader sdataObjectReader = obj.CreateReader())
                {
                    serializer.Populate(sdataObjectReader, sdataObject);
                }
                return sdataObject;
            }

            /// <summary>
            /// The converter is removed from the cloned serializer because JObject.FromObject would
            /// otherwise call back into this WriteJson without end. The SData fields are written
            /// with defaults ignored, so unset fields are dropped, and the payload with defaults
            /// included. Payload properties are added only when their name is not already present,
            /// matched exactly including case, so an SData field wins over a payload property with
            /// the same name.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var filteredSerializer = SDataJsonContractResolver.JSonDefaults.Clone(serializer);
                filteredSerializer.Converters.Remove(this);
                // The same clone is used for both FromObject calls, so this setting must be made
                // before the first call and reset before the second.
                filteredSerializer.DefaultValueHandling = DefaultValueHandling.Ignore;
                JObject obj = JObject.FromObject(value, filteredSerializer);

                filteredSerializer.DefaultValueHandling = DefaultValueHandling.Include;
                SDataObjectT<TPayload> sDataObject = value as SDataObjectT<TPayload>;
                if (sDataObject != null && sDataObject.Payload != null)
                {
                    JObject sDataObjectPayloadJObject = JObject.FromObject(sDataObject.Payload, filteredSerializer);
                    JToken payloadValue;
                    foreach (var prop in sDataObjectPayloadJObject)
                    {
                        //json.net asserts if a property has already been added to an jobject
                        //https://github.com/JamesNK/Newtonsoft.Json/blob/master/Src/Newtonsoft.Json/Linq/JObject.cs#L475
                        //changes will not be overwritten
                        if (!obj.TryGetValue(prop.Key, out payloadValue))
                            obj.Add(prop.Key, prop.Value);
                    }
                }

                // The merged object goes out through the caller's serializer and writer.
                serializer.Serialize(writer, obj);
            }
        }
    }
}
