using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using GaldaVel.Diagnostics;
using GaldaVel.SData.Properties;

namespace GaldaVel.SData.Schemas
{
    /// <summary>
    /// Processes XSD contracts that either are specified directly through the constructor or through any type that 
    /// has the <c>XmlSchemaProviderAttribute</c>.
    /// </summary>
    /// <remarks>
    /// <para>It is possible to have several sources of metadata, say DataBases and custom types that have the <c>
    /// XmlSchemaProviderAttribute</c>, Static types and types that are supplied at runtime and both should be 
    /// present for the server to provide an aggregated view. To support partial runtime / partial static metadata 
    /// in a robust way we didn't want to manipulate the schema after the fact (dynamically adding elements to it) 
    /// Instead its best to build out the complete schema , located all the root elements for new types and merge it 
    /// in to the existing metadata which is why we pass in a XmlSchemaSet to the constructor of this class via the 
    /// processor's <c>GetProcessor(type)</c> instance factory.</para>
    /// </remarks> 
    public class XmlSchemaContractProcessor : ContractProcessor
    {
        /// <summary>
        /// Serialises calls to provider methods that fill a shared XmlSchemaSet, across all threads
        /// and types.
        /// </summary>
        private static object _processorLock = new Object();

        private XmlSchemaSet _schemaSet;

        private SchemaProcessor.SchemaProcessor _schemaProcessor;

        /// <summary>
        /// Factory method to produce XSD contract processors specific to a named type - which uses information wrapped 
        /// within the one or more types that have <c>XmlSchemaProviderAttribute</c>.
        /// </summary>
        internal static XmlSchemaContractProcessor GetProcessor(Type type)
        {
            XmlSchemaContractProcessor processor = null;

            XmlSchemaSet schemaSet = new XmlSchemaSet();
            object[] args = new object[] { schemaSet };

            // Attributes inherited from base types are included. The first provider that adds any
            // schema to the set wins, and later providers are not called.
            foreach (XmlSchemaProviderAttribute xmlSchemaProvider in type.GetCustomAttributes(typeof(XmlSchemaProviderAttribute), true))
            {
                MethodInfo method = type.GetMethod(xmlSchemaProvider.MethodName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy);

                if (method != null)
                {
                    lock (_processorLock)
                    {
                        // The returned root type name is not used. Only the side effect of adding
                        // schemas to the set matters.
                        XmlQualifiedName rootType = (XmlQualifiedName)method.Invoke(null, args);
                        if( schemaSet.Count > 0 )
                        {
                            processor = new XmlSchemaContractProcessor(schemaSet);
                            break;
                        }
                    }
                }
            }

            return processor;
        }

        /// <summary>
        /// Initialises the processor and compiles all the metadata provided to yield a reduced set of objects that can 
        /// be used to interrogate the metadata at runtime by the SData server.
        /// </summary>
        public XmlSchemaContractProcessor(XmlSchemaSet schemaSet)
        {
            _schemaSet = schemaSet;
            _schemaProcessor = new SchemaProcessor.SchemaProcessor();
            _schemaProcessor.Process(_schemaSet);
        }

        /// <summary>
        /// Gets a resource definition that indicates the type of collection in response to a request made with that 
        /// collection name. For example the name passed in could be a resource definition name such as Accounts in 
        /// which case the type for that resource should be of Type Collection an of member type Account.
        /// </summary>
        public override TypeMetadata GetRootCollectionType(string collectionName)
        {
            // The collection name is tried in every schema's target namespace, and the first
            // resource match wins.
            foreach (XmlSchema schema in _schemaSet.Schemas())
            {
                XmlQualifiedName rootTypeId = new XmlQualifiedName(collectionName, schema.TargetNamespace);
                SchemaProcessor.ResourceDetails resourceDetails = _schemaProcessor.GetResource(rootTypeId);
                if (resourceDetails != null)
                {
                    return new XmlSchemaTypeMetadata(resourceDetails, resourceDetails.TypeDetails);
                }
            }

            return null;
        }

        /// <summary>
        /// Retrieves the XSD for a particular namespace or the whole for the whole contract when the namespace 
        /// parameter is <c>null</c>.
        /// </summary>
        /// <remarks>
        /// Points the locations of the imported schemas to the schema endpoint below the base URI.
        /// </remarks>
        public override string GetXmlSchema(TypeMetadata specificType, string specificNamespace, Uri baseUri)
        {
            // Per-type schemas are not supported. Any non-null type raises the not-implemented
            // error before anything else.
            if (specificType != null)
            {
                DiagnosesException.ThrowNotImplementedError();
            }

            XmlSchema schema = null;
            // With no namespace, the unique root schema is returned, or an error is raised if
            // there is not exactly one.
            if (string.IsNullOrEmpty(specificNamespace))
            {
                schema = XmlSchemaHelper.GetRootSchema(_schemaSet);
            }
            else
            {
                foreach (XmlSchema s in _schemaSet.Schemas())
                {
                    // The namespace match ignores case. If several schemas match, the last one
                    // wins.
                    if (string.Equals(specificNamespace, s.TargetNamespace, StringComparison.InvariantCultureIgnoreCase))
                    {
                        schema = s;
                    }
                }
            }

            if (schema == null)
            {
                throw new DiagnosesException(string.Format(Resources.ErrorSchemaNotFound, specificNamespace), System.Net.HttpStatusCode.NotFound);
            }
            else
            {
                // Import locations are changed on a copy of the include list, so the shared schema
                // set is left untouched.
                XmlSchema cloned = XmlSchemaHelper.DeepCloneIncludes(schema);
                foreach (XmlSchemaExternal externalRef in cloned.Includes)
                {
                    XmlSchemaImport importRef = externalRef as XmlSchemaImport;
                    if (importRef != null)
                    {
                       importRef.SchemaLocation = string.Format("{0}/$schema?namespace={1}", baseUri, Uri.EscapeDataString(importRef.Namespace));
                    }
                }
               
                return SchemaToString(cloned);
            }
        }

        /// <summary>
        /// The type and namespace arguments are not used. baseUri must not be null.
        /// </summary>
        public override string GetJsonDocument(TypeMetadata specificType, string specificNamespace, Uri baseUri)
        {
            return ConvertContract(this, ContractSchemaType.Json, baseUri.ToString());
        }

        /// <summary>
        /// Gets a complete list of types from all namespaces handled by this processor.
        /// </summary>
        public override IEnumerable<TypeMetadata> GetAllTypes()
        {
            foreach (var resource in _schemaProcessor.AllResources())
            {
                yield return new XmlSchemaTypeMetadata(resource, resource.TypeDetails);
            }
            foreach (var enumType in _schemaProcessor.AllEnums())
            {
                yield return new XmlSchemaTypeMetadata(null, enumType);
            }
        }

        private string SchemaToString(XmlSchema schema)
        {
            using (StringWriter sw = new StringWriter())
            {
                schema.Write(sw);
                return sw.ToString();
            }
        }
    }

    /// <summary>
    /// Some helper methods used to perform various tasks when processing XSD Contracts.
    /// </summary>
    public class XmlSchemaHelper
    {
        /// <summary>
        /// A node in the import graph of a schema set, with edges in both directions.
        /// </summary>
        public class SchemaRefInfo
        {
            public SchemaRefInfo(XmlSchema schema)
            {
                Schema = schema;
                References = new List<SchemaRefInfo>();
                ReferencedBy = new List<SchemaRefInfo>();
            }

            public XmlSchema Schema { get; private set; }
            public List<SchemaRefInfo> References { get; private set; }
            public List<SchemaRefInfo> ReferencedBy { get; private set; }

            public string TargetNamespace { get { return this.Schema.TargetNamespace; } }
        }

        /// <summary>
        /// Locates the XSD in which all of the other XSDs are included / imported.
        /// All XSD contracts have a root, no more and no less.
        /// </summary>
        /// <returns>The XmlSchema instance</returns>
        /// <exception cref="DiagnosesException">DiagnosesException</exception>
        public static XmlSchema GetRootSchema(XmlSchemaSet schemaSet)
        {
            var refInfoDict = ExtractSchemaReferenceInfo(schemaSet);

            // The root schema only has references from it, never to it, so select the schemas
            // that are not referenced by any other schema.
            var rootSchemaInfos = refInfoDict.Where( ri => ri.ReferencedBy.Count == 0);

            // Unless exactly one schema is left, no root schema can be determined.
            if (rootSchemaInfos.Count() != 1)
            {
                throw new DiagnosesException(Resources.ErrorRootSchemaNotDetermined, System.Net.HttpStatusCode.InternalServerError);
            }

            return rootSchemaInfos.First().Schema;
        }

        public static SchemaRefInfo[] ExtractSchemaReferenceInfo(XmlSchemaSet schemaSet)
        {
            Dictionary<string, SchemaRefInfo> refInfoDict = new Dictionary<string, SchemaRefInfo>();

            foreach (XmlSchema schema in schemaSet.Schemas())
            {
                // Keyed by target namespace. Two schemas with the same namespace make Add throw
                // ArgumentException.
                refInfoDict.Add(schema.TargetNamespace, new SchemaRefInfo(schema));
            }

            foreach (var keyValue in refInfoDict)
            {
                // Only xs:import creates an edge. Includes share a namespace and are ignored.
                foreach (XmlSchemaObject obj in keyValue.Value.Schema.Includes)
                {
                    XmlSchemaImport importRef = obj as XmlSchemaImport;
                    if (importRef != null)
                    {
                        SchemaRefInfo importRefInfo;
                        // Every imported namespace must be present in the set, or an internal
                        // error is raised.
                        if (!refInfoDict.TryGetValue(importRef.Namespace, out importRefInfo))
                        {
                            throw new DiagnosesException(string.Format(Resources.ErrorImportedSchemaNotFound, importRef.Namespace), System.Net.HttpStatusCode.InternalServerError);
                        }

                        importRefInfo.ReferencedBy.Add(keyValue.Value);
                        keyValue.Value.References.Add(importRefInfo);
                    }
                }
            }

            return refInfoDict.Values.ToArray();
        }

        /// <summary>
        /// Shallow copy: the items and namespaces are shared with the original, and only the
        /// include and import entries are new objects. Their locations can then be changed without
        /// altering the source schema.
        /// </summary>
        internal static XmlSchema DeepCloneIncludes(XmlSchema schema)
        {
            XmlSchema clone = new XmlSchema();
             
            clone.AttributeFormDefault = schema.AttributeFormDefault;
            clone.ElementFormDefault = schema.ElementFormDefault;
            clone.BlockDefault = schema.BlockDefault;
            clone.FinalDefault = schema.FinalDefault;
            clone.TargetNamespace = schema.TargetNamespace;
            clone.Version = schema.Version;

            for (int i = 0; i < schema.Items.Count; i++)
            {
                clone.Items.Add(schema.Items[i]);
            }

            for (int i = 0; i < schema.Includes.Count; i++)
            {
                clone.Includes.Add(CloneExternal((XmlSchemaExternal)schema.Includes[i]));
            }

            clone.Namespaces = schema.Namespaces;

            return clone;
        }

        private static XmlSchemaExternal CloneExternal(XmlSchemaExternal external)
        {
            // Anything other than an include is assumed to be an import. An xs:redefine would fail
            // this cast.
            if (external is XmlSchemaInclude)
            {
                XmlSchemaInclude included = (XmlSchemaInclude)external;

                return new XmlSchemaInclude
                {
                    Annotation = included.Annotation,
                    Id = included.Id,
                    Namespaces = included.Namespaces,
                    SchemaLocation = included.SchemaLocation,
                    SourceUri = included.SourceUri,
                    UnhandledAttributes = included.UnhandledAttributes
                };
            }
            else
            {
                XmlSchemaImport imported = (XmlSchemaImport)external;

                return new XmlSchemaImport
                {
                    Annotation = imported.Annotation,
                    Id = imported.Id,
                    Namespace = imported.Namespace,
                    Namespaces = imported.Namespaces,
                    SchemaLocation = imported.SchemaLocation,
                    SourceUri = imported.SourceUri,
                    UnhandledAttributes = imported.UnhandledAttributes
                };
            }
        }
    }
}
