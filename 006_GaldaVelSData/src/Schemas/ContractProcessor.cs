using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GaldaVel.Concurrent;
using GaldaVel.Diagnostics;

namespace GaldaVel.SData.Schemas
{
    /// <summary>
    /// Abstract base class that is used to encapsulate all contracts so they can be consumed in a uniform fashion.
    /// </summary>
    public abstract class ContractProcessor
    {
        /// <summary>
        /// One lazily built processor per type, shared across threads for the life of the process,
        /// so a type's schema is loaded at most once.
        /// </summary>
        private static ConcurrentDictionary<Type, Lazy<ContractProcessor>> _typeToProcessor = new ConcurrentDictionary<Type, Lazy<ContractProcessor>>();

        /// <summary>
        /// Contract processor factory method.
        /// </summary>
        /// <param name="types">The types that require access to their schema and metadata.</param>
        /// <returns>A suitable processor that is generated from the types for the particular schema source.</returns>
        public static ContractProcessor GetProcessor(Type[] types)
        {
            // Types are tried in order and the first non-null processor wins; an empty array
            // returns null.
            foreach (Type nextType in types)
            {
                var type = nextType;

                // SDataObjectT and SDataObjectCollection wrappers are looked up by their first
                // type argument, so a wrapped type and its bare type share one cache entry.
                if (type.IsGenericType)
                {
                    if (typeof(SDataObjectT<>).IsAssignableFrom(type.GetGenericTypeDefinition()) ||
                        typeof(SDataObjectCollection<>).IsAssignableFrom(type.GetGenericTypeDefinition()))
                    {
                        type = type.GetGenericArguments()[0];
                    }
                }
                // The factory runs inside the cached lazy value; the failure is logged in the
                // diagnosis block and rethrown unchanged to the caller.
                var processor = _typeToProcessor.GetOrAddSafe(type, key => {
                        using (var diagnosisScope = new DiagnosisBlock("ContractProcessor::GetProcessor _typeToProcessor.GetOrAddSafe", "GaldaVel.Schema"))
                        {
                            try
                            {
                                return XmlSchemaContractProcessor.GetProcessor(key);
                            }
                            catch (Exception ex)
                            {
                                diagnosisScope.LogException(ex);
                                throw;
                            }
                        }
                    });
                // A null from the factory moves on to the next type instead of ending the search.
                if (processor != null)
                {
                    return processor;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the root collection type for the specified collection name.
        /// </summary>
        /// <param name="collectionName">The SData collection name.</param>
        public abstract TypeMetadata GetRootCollectionType(string collectionName);

        /// <summary>
        /// Gets the top-level type for the collection type.
        /// </summary>
        /// <param name="type">The type that requires access to its metadata.</param>
        /// <returns>The top level type for the specified type.</returns>
        public TypeMetadata GetRootCollectionType(Type type)
        {
            // An SMECollectionAttribute, inherited ones included, overrides the type name; only
            // the first attribute found is used.
            SMECollectionAttribute[] collectionAttributes = (SMECollectionAttribute[])type.GetCustomAttributes(typeof(SMECollectionAttribute), true);
            if (collectionAttributes.Length > 0)
            {
                return this.GetRootCollectionType(collectionAttributes[0].CollectionName);
            }

            return this.GetRootCollectionType(type.Name);
        }

        /// <summary>
        /// Gets the XML schema document.
        /// </summary>
        /// <param name="specificType">The type that requires access to its metadata.</param>
        /// <param name="specificNamespace">The namespace for the specified type.</param>
        /// <param name="baseUri">Base url for generating uuid type restful service urls.</param>
        /// <returns>The generated XML schema document.</returns>
        public abstract string GetXmlSchema(TypeMetadata specificType, string specificNamespace, Uri baseUri);

        /// <summary>
        /// Gets the JSON schema document.
        /// </summary>
        /// <param name="specificType">The type that requires access to its metadata.</param>
        /// <param name="specificNamespace">The namespace for the specified type.</param>
        /// <param name="baseUri">Base url for generating uuid type restful service urls.</param>
        /// <returns>The generated JSON schema document.</returns>
        public abstract string GetJsonDocument(TypeMetadata specificType, string specificNamespace, Uri baseUri);

        /// <summary>
        /// Gets all the type metadata instances that are in this contract schema.
        /// </summary>
        /// <returns>A collection of type metadata instances.</returns>
        public abstract IEnumerable<TypeMetadata> GetAllTypes();

        /// <summary>
        /// Converts one contract into another format.
        /// </summary>
        /// <param name="processor">The current contract processor.</param>
        /// <param name="destinationType">The contract schema type to convert to.</param>
        /// <param name="baseUrl">Base url for generating uuid type restful service urls.</param>
        /// <returns>The converted schema document.</returns>
        public string ConvertContract(ContractProcessor processor, ContractSchemaType destinationType, string baseUrl)
        {
            string schemaDoc = string.Empty;

            // Any schema type other than Xsd or Json throws, so a new format needs its own case
            // here.
            switch (destinationType)
            {
                case ContractSchemaType.Xsd:
                    {
                        var converter = new XmlSchemaContractConverter();
                        schemaDoc = converter.GetDocument(processor);
                        break;
                    }
                case ContractSchemaType.Json:
                    {
                        var converter = new JsonMetadataContractConverter();
                        schemaDoc = converter.GetDocument(processor, baseUrl);
                        break;
                    }
                default:
                    {
                        throw new InvalidOperationException();
                    }
            }

            return schemaDoc;
        }
    }
}
