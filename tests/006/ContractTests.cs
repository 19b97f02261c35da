/*
 * Exercises the two contract processors that turn resource metadata into typed descriptions: one
 * is built from the JSON metadata in AccountsJson, the other from an XML schema set. AccountsXsd
 * runs the JSON processor to produce XSD text. The XSD tests therefore describe the same account
 * resource, often after string edits that add, remove or annotate elements. ToSchema and FromXsd
 * parse that text into a schema set and wrap it in an XSD processor. Later tests pass the
 * resulting types to ResourceValidator and check the diagnoses and HTTP status codes it reports.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using GaldaVel.SData;
using GaldaVel.SData.Schemas;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.SData
{
    /// <summary>
    /// The XML serializer gets this class's schema from GetSchema instead of by reflection, and
    /// ContractProcessor.GetProcessor reads the attribute to choose an XSD-based processor.
    /// </summary>
    [XmlSchemaProvider("GetSchema")]
    public class ProvidedAccount
    {
        /// <summary>
        /// Adds the schema generated from AccountsJson to the caller's set and names account--type
        /// in Namespace as this class's type, so the provided schema and the JSON metadata describe
        /// the same type.
        /// </summary>
        public static XmlQualifiedName GetSchema(XmlSchemaSet schemas)
        {
            schemas.Add(ContractTests.ToSchema(ContractTests.AccountsXsd()));
            return new XmlQualifiedName("account--type", ContractTests.Namespace);
        }
    }

    public class ContractTests
    {
        /// <summary>
        /// GetSchema looks up account--type in this target namespace.
        /// </summary>
        public const string Namespace = "http://schemas.vendor.example/datacloud/resource/testing/2013/1";

        /// <summary>
        /// Metadata for one accounts collection of account--type: name is a mandatory string capped
        /// at 5 characters, and balance is a nillable decimal. The $create link with POST is what
        /// makes the type postable. Several tests edit this text with Replace, so anchors such as
        /// "balance": { and "sdata/decimal", must stay exactly as written.
        /// </summary>
        public const string AccountsJson = @"{
  ""$baseUrl"": ""http://localhost/sdata/app/contract/-"",
  ""$resources"": [ {
    ""$title"": ""account--type"",
    ""$url"": ""{$baseUrl}/accounts"",
    ""$prototype"": {
      ""$properties"": {
        ""name"": { ""$title"": ""name"", ""$type"": ""sdata/string"", ""$maxLength"": 5, ""$isMandatory"": true },
        ""balance"": { ""$title"": ""balance"", ""$type"": ""sdata/decimal"", ""$capabilities"": ""get,post,nillable"" }
      },
      ""$links"": { ""$create"": { ""$method"": ""POST"" } }
    }
  } ]
}";

        /// <summary>
        /// Generates XSD text from the JSON metadata under the given base URI; every XSD test
        /// starts from this output, so its exact element markup is what their Replace calls match.
        /// </summary>
        public static string AccountsXsd()
        {
            return new JsonMetadataContractProcessor(AccountsJson).GetXmlSchema(null, null, new Uri("http://localhost/sdata"));
        }

        public static XmlSchema ToSchema(string xsd)
        {
            using (var reader = new StringReader(xsd))
                return XmlSchema.Read(reader, null);
        }

        /// <summary>
        /// Parses the XSD, adds it to a fresh set and builds the processor; the constructor can
        /// itself throw DiagnosesException for a contract it refuses, as
        /// ListTypesNeedExactlyOneElement shows.
        /// </summary>
        private static XmlSchemaContractProcessor FromXsd(string xsd)
        {
            var schemas = new XmlSchemaSet();
            schemas.Add(ToSchema(xsd));
            return new XmlSchemaContractProcessor(schemas);
        }

        [Fact]
        public void JsonMetadataDescribesTheResourceAndConvertsToXsdAndBack()
        {
            var processor = new JsonMetadataContractProcessor(AccountsJson);
            var type = processor.GetRootCollectionType("accounts");
            Assert.Equal("account--type", type.Name);
            Assert.Equal(TypeUsage.Object, type.Usage);
            // CanPost comes from the $create POST link; no delete link is declared, so CanDelete
            // stays false.
            Assert.True(type.CanPost);
            Assert.False(type.CanDelete);

            var schemas = new XmlSchemaSet();
            schemas.Add(ToSchema(processor.GetXmlSchema(null, null, new Uri("http://localhost/sdata"))));
            // Compile throws if the generated XSD is not a valid schema, and that is the real
            // check of this step.
            schemas.Compile();
            // The JSON document is regenerated under a different base URI, and only the last path
            // segment of $url is compared, so the check holds whatever base is prefixed.
            Assert.Equal("accounts", JObject.Parse(processor.GetJsonDocument(null, null, new Uri("http://h/x")))["$resources"][0]["$url"].ToString().Split('/').Last());
        }

        [Fact]
        public void ArraysOfUntitledInlineObjectsKeepTheirOwnTitle()
        {
            // Inserts before balance a lines array whose $item object has no $title; the item type
            // must then take the array property's name, "lines".
            var processor = new JsonMetadataContractProcessor(AccountsJson.Replace(@"""balance"": {", @"""lines"": { ""$title"": ""lines"", ""$type"": ""sdata/array"", ""$item"": { ""$type"": ""sdata/object"" } },
        ""balance"": {"));
            Assert.Equal("lines", processor.GetRootCollectionType("accounts").GetProperty("lines").DataType.Name);
        }

        [Fact]
        public void XsdDescribesTheSameResource()
        {
            // Adds a kind--enum simple type with gold and silver just before the account--list
            // type, then appends an optional kind element to the account type's xs:all, so the XSD
            // now has a property the JSON never declared.
            var xsd = AccountsXsd()
                .Replace("<xs:complexType name=\"account--list\"", "<xs:simpleType name=\"kind--enum\"><xs:restriction base=\"xs:string\"><xs:enumeration value=\"gold\" /><xs:enumeration value=\"silver\" /></xs:restriction></xs:simpleType><xs:complexType name=\"account--list\"")
                .Replace("</xs:all>", "<xs:element name=\"kind\" type=\"kind--enum\" minOccurs=\"0\" /></xs:all>");
            var processor = FromXsd(xsd);
            var type = processor.GetRootCollectionType("accounts");
            Assert.Equal("account--type", type.Name);
            Assert.True(type.CanPost);
            // The storage collection name, read back from the XSD rather than from JSON, must
            // still be accounts.
            Assert.Equal("accounts", type.StorageCollectionName);
            var balance = type.GetProperty("balance");
            Assert.Equal(typeof(decimal), balance.DataType.RuntimeType);
            // Nillable comes from the nillable capability in the JSON, carried through the
            // generated XSD.
            Assert.True(balance.IsNillable);
            Assert.Equal(typeof(string), type.GetProperty("name").DataType.RuntimeType);
            var kind = type.GetProperty("kind").DataType;
            Assert.Equal(TypeUsage.Enumeration, kind.Usage);
            Assert.Equal(new[] { "gold", "silver" }, kind.GetEnumValues().Select(v => v.Name).ToArray());
            // After the edit, the processor must report exactly two types.
            Assert.Equal(2, processor.GetAllTypes().Count());

            // Regenerating XSD from the XSD processor and compiling it checks that the round trip
            // still yields a valid schema.
            var again = new XmlSchemaSet();
            again.Add(ToSchema(processor.GetXmlSchema(null, null, new Uri("http://localhost/sdata"))));
            again.Compile();
        }

        [Fact]
        public void TypesWithASchemaProviderGetAnXsdProcessor()
        {
            // The type argument carries the schema provider attribute, which is enough for
            // GetProcessor to return an XSD processor whose root collection is the account type
            // supplied by GetSchema.
            var processor = ContractProcessor.GetProcessor(new[] { typeof(SDataObjectT<ProvidedAccount>) });
            Assert.IsType<XmlSchemaContractProcessor>(processor);
            Assert.Equal("account--type", processor.GetRootCollectionType("accounts").Name);
            // For Account, GetProcessor returns null, so callers must handle having no processor.
            Assert.Null(ContractProcessor.GetProcessor(new[] { typeof(Account) }));
        }

        [Fact]
        public void JsonContractsCarryTitledLinksAndUnknownNamespacesAreNotFound()
        {
            var processor = new JsonMetadataContractProcessor(AccountsJson);
            // Converting the JSON contract to JSON under a new base must keep the title "Create
            // accounts" for the $create link.
            var json = JObject.Parse(processor.ConvertContract(processor, ContractSchemaType.Json, "http://h/sdata"));
            Assert.Contains("Create accounts", json.ToString());

            // Asking for a namespace the schema set does not hold fails with 404.
            var e = Assert.Throws<DiagnosesException>(() => FromXsd(AccountsXsd()).GetXmlSchema(null, "urn:unknown", new Uri("http://h/sdata")));
            Assert.Equal(HttpStatusCode.NotFound, e.HttpStatusCode);
        }

        [Fact]
        public void ListTypesNeedExactlyOneElement()
        {
            // Removing the account element leaves account--list with no element, and the XSD
            // processor refuses this with 500 while it is being built.
            var xsd = AccountsXsd().Replace(@"<xs:element name=""account"" type=""account--type"" minOccurs=""0"" maxOccurs=""unbounded"" />", "");
            var e = Assert.Throws<DiagnosesException>(() => FromXsd(xsd));
            Assert.Equal(HttpStatusCode.InternalServerError, e.HttpStatusCode);
        }

        [Fact]
        public void ResourcesAreValidatedAgainstTheirType()
        {
            var processor = new JsonMetadataContractProcessor(AccountsJson);
            var type = processor.GetRootCollectionType("accounts");
            // "TooLongName" has 11 characters against a maximum of 5, and extra is not a declared
            // property, so exactly two diagnoses are expected: one naming the field and its limit,
            // one naming extra.
            var resource = JObject.Parse(@"{""name"":""TooLongName"",""extra"":1}");
            var diagnoses = new ResourceValidator(processor).Validate(new JObjectPropertyAccessor(), new ResourceValidatorContext(RequestVerb.POST, resource, type)).Result;
            Assert.Equal(2, diagnoses.Length);
            Assert.Contains(diagnoses, d => d.Message.Contains("name") && d.Message.Contains("5"));
            Assert.Contains(diagnoses, d => d.Message.Contains("extra"));

            // Leaving out the mandatory name on a POST yields a diagnosis that names it.
            var missing = new ResourceValidator(processor).Validate(new JObjectPropertyAccessor(), new ResourceValidatorContext(RequestVerb.POST, JObject.Parse(@"{""balance"":1}"), type)).Result;
            Assert.Contains(missing, d => d.Message.Contains("name"));

            // Adds an sme:maxLength attribute to the name element so the XSD processor sees the
            // 5-character limit; parsing relies on the generated XSD declaring the sme prefix.
            var fromXsd = FromXsd(AccountsXsd().Replace("<xs:element name=\"name\" ", "<xs:element name=\"name\" sme:maxLength=\"5\" "));
            var xsdType = fromXsd.GetRootCollectionType("accounts");
            // "Ann" fits in 5 characters and balance is present, so there are no diagnoses.
            Assert.Empty(new ResourceValidator(fromXsd).Validate(new JObjectPropertyAccessor(), new ResourceValidatorContext(RequestVerb.POST, JObject.Parse(@"{""name"":""Ann"",""balance"":1}"), xsdType)).Result);
            // Only the length error is expected; the absent balance gives no diagnosis.
            var tooLong = new ResourceValidator(fromXsd).Validate(new JObjectPropertyAccessor(), new ResourceValidatorContext(RequestVerb.POST, JObject.Parse(@"{""name"":""TooLongName""}"), xsdType)).Result;
            Assert.Contains("name", Assert.Single(tooLong).Message);

            // Adds $minValue 0 to balance by matching its "sdata/decimal", text, so a balance of
            // -1 gives one diagnosis naming balance.
            var bounded = new JsonMetadataContractProcessor(AccountsJson.Replace(@"""sdata/decimal"",", @"""sdata/decimal"", ""$minValue"": 0,"));
            var negative = new ResourceValidator(bounded).Validate(new JObjectPropertyAccessor(), new ResourceValidatorContext(RequestVerb.POST, JObject.Parse(@"{""name"":""Ann"",""balance"":-1}"), bounded.GetRootCollectionType("accounts"))).Result;
            Assert.Contains("balance", Assert.Single(negative).Message);
        }
    }
}
