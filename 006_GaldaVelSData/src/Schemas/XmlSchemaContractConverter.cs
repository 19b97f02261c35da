/*
 * Builds an XSD schema as text from the types a ContractProcessor reports, by appending markup
 * fragments to one shared StringBuilder. GetDocument stores the processor, starts a fresh builder
 * and runs GenerateSchema. GenerateSchema writes the schema header, then three pieces for each
 * type, then closes the schema: a resource element, a complexType holding one element per
 * property, and a list complexType. Property elements are chosen by the Usage of the property's
 * data type, and simple types are mapped to XSD built-ins through _xsdTypes. Each GetDocument call
 * overwrites both instance fields, so one instance can only build one document at a time.
 */
namespace GaldaVel.SData.Schemas
{
	using System;
	using System.Text;
	using System.Linq;
	using System.Collections.Generic;
	using System.Xml.Schema;
    using GaldaVel.SData.Properties;
    using GaldaVel.Diagnostics;
	
	   
	public class XmlSchemaContractConverter
	{
        /// <summary>
        /// Markup fragments and attribute names used by the writers below. Start tags end in a
        /// space so that attributes can follow directly, and ElementEnd self-closes an element.
        /// </summary>
        private static class XsdKeyword
        {
            public const string True = "true";
            public const string AllStart = "<xs:all>";
            public const string AllEnd = "</xs:all>";
            public const string ComplexTypeStart = "<xs:complexType ";
            public const string ComplexTypeEnd = "</xs:complexType>";
            public const string ElementStart = "<xs:element ";
            public const string ElementEnd = "/>";
            public const string ElementClose = ">";

            public const string SchemaStart = "<xs:schema ";
            public const string SchemaEnd = "</xs:schema>";

            public const string SequenceStart = "<xs:sequence> ";
            public const string SequenceEnd = "</xs:sequence>";
            
            public const string Name = "name";
            public const string Type = "type";

            public const string SmeCanGet = "sme:canGet";
            public const string SmeCanPost = "sme:canPost";
            public const string SmeCanPut = "sme:canPut";
            public const string SmeCanPatch = "sme:canPatch";
            public const string SmeCanDelete = "sme:canDelete";
            public const string SmeCanSort = "sme:canSort";
            public const string SmeCanFilter = "sme:canFilter";
            public const string SmeIsMandatory = "sme:isMandatory";
            public const string SmeTotalDigits = "sme:totalDigits";
            public const string SmeFractionDigits = "sme:fractionDigits";
            public const string SmeRelationship = "sme:relationship";
            public const string SmeLabel = "sme:label";
            public const string SmeIsCollection = "sme:isCollection";
            public const string SmeInverse = "sme:inverse";
            public const string SmeRole = "sme:role";
            public const string SmeHasUuid = "sme:hasUuid";
            public const string SmePluralName = "sme:pluralName";
            public const string SmeIsSyncSource = "sme:isSyncSource";
            public const string SmeIsSyncTarget = "sme:isSyncTarget";
            public const string SmeCanPagePrevious = "sme:canPagePrevious";
            public const string SmeCanPageNext = "sme:canPageNext";
            public const string SmeCanPageIndex = "sme:canPageIndex";

            public const string ResourceKind = "resourceKind";
            public const string Child = "child";
            public const string Parent = "parent";
            public const string Association = "association";
            public const string Nillable = "nillable";
            public const string MinOccurs = "minOccurs";
            public const string MaxOccurs = "maxOccurs";
            public const string Unbounded = "unbounded";
            public const string Id = "id";
            public const string Qualified = "qualified";
            public const string TargetNamespace = "targetNamespace";
            public const string ElementFormDefault = "elementFormDefault";
        }
        
        /// <summary>
        /// Suffixes used by the name converters: a type named "Account--type" yields the element
        /// name "Account" and the list type name "Account--list".
        /// </summary>
        public const string ListSuffix = "--list";
        public const string TypeSuffix = "--type";

        public const string XmlHeader = @"<?xml version=""1.0"" encoding=""utf-8""?>";

        public const string NamespaceTargetUrl = @"http://schemas.vendor.example/datacloud/resource/testing/2013/1";

        public const string NamespaceDefault = @"xmlns";
        public const string NamespaceDefaultUrl = @"http://schemas.vendor.example/datacloud/resource/testing/2013/1";

        public const string NamespaceMSTns = @"xmlns:mstns";
        public const string NamespaceMSTnsUrl = @"http://tempuri.org/Generated.xsd";

        public const string NamespaceXsd = @"xmlns:xs";
        public const string NamespaceXsdUrl = @"http://www.w3.org/2001/XMLSchema";

        public const string NamespaceSme = @"xmlns:sme";
        public const string NamespaceSmeUrl = @"http://schemas.vendor.example/sdata/sme/2007";

        /// <summary>
        /// Keyed by Type.Name, the short CLR name without its namespace. A runtime type whose short
        /// name is not a key, such as a generic "Nullable`1", makes GenerateSimpleElement throw.
        /// </summary>
        public static Dictionary<string, string> _xsdTypes = new Dictionary<string, string> 
		{
			{"String","xs:string"},
			{"Byte","xs:byte"},
			{"Boolean","xs:boolean"},
			{"Decimal","xs:decimal"},
			{"DateTime","xs:dateTime"},
			{"TimeSpan","xs:time"},
			{"Double","xs:double"},
			{"Single","xs:float"},
			{"Int16","xs:short"},
			{"Int32","xs:int"},
			{"Int64","xs:long"},
			{"UInt16","xs:unsignedShort"},
			{"UInt32","xs:unsignedInt"},
			{"UInt64","xs:unsignedLong"},
			{"Uri","xs:anyURI"},
			{"Byte[]","xs:hexBinary"},
		};

        /// <summary>
        /// Both fields are set by GetDocument. Every Write helper appends to _sb, so the helpers
        /// only work after GetDocument has assigned it.
        /// </summary>
        protected ContractProcessor _contractProcessor;
        protected StringBuilder _sb;

		/// <summary>
		/// Strips one trailing TypeSuffix and returns other names unchanged, so "Account--type"
		/// becomes "Account" and "Account" stays "Account". Checking EndsWith first makes
		/// LastIndexOf find the trailing occurrence, and Remove drops everything from there to the
		/// end.
		/// </summary>
		protected string ConvertTypeNameToName(string typeName)
        {
            string name = typeName;

            if (typeName.EndsWith(TypeSuffix))
            {
                int index = typeName.LastIndexOf(TypeSuffix);
                name = typeName.Remove(index);
            }

            return name;
        }

        /// <summary>
        /// Applies the same stripping, then always appends ListSuffix: both "Account--type" and
        /// "Account" become "Account--list".
        /// </summary>
        protected string ConvertTypeNameToListName(string typeName)
        {
            string name = typeName;

            if (name.EndsWith(TypeSuffix))
            {
                int index = typeName.LastIndexOf(TypeSuffix);
                name = typeName.Remove(index);
            }

            name += ListSuffix;

            return name;
        }

		/// <summary>
		/// Writes one tab per indent level, then the text, then a newline.
		/// </summary>
		protected void WriteLine(int indent, string line)
		{
            string tabs = new String('\t', indent);
            _sb.AppendLine(tabs + line);
		}

        /// <summary>
        /// Writes without a newline, so the attribute writers can continue on the same line.
        /// </summary>
        protected void WriteItem(int indent, string line)
        {
            string tabs = new String('\t', indent);
            _sb.Append(tabs + line);
        }

        protected void WriteItem(string line)
        {
            _sb.Append(line);
        }

        
        protected void WriteLine()
        {
            _sb.AppendLine();
        }

        /// <summary>
        /// Writes name="value" followed by a separator space. The value is inserted as given, so
        /// callers must pass text that is already valid inside a double-quoted XML attribute.
        /// </summary>
        protected void WriteAttribute(string name, string value)
        {
            _sb.AppendFormat("{0}=\"{1}\" ", name, value);
        }

        /// <summary>
        /// Used for the schema root's attributes, one per line. The trailing space stays before the
        /// newline.
        /// </summary>
        protected void WriteAttributeLine(int indent, string name, string value)
        {
            string tabs = new String('\t', indent);
            _sb.AppendFormat("{0}{1}=\"{2}\" ", tabs, name, value);
            _sb.AppendLine();
        }

        /// <summary>
        /// Writes the attribute only when available is true. Boolean flags are therefore omitted
        /// rather than written as "false".
        /// </summary>
        protected void WriteAttribute(bool available, string name, string value)
        {
            if (available)
            {
                WriteAttribute(name, value);
            }
        }

		/// <summary>
		/// The open xs:schema start tag spans several lines: the id goes on the first line, each
		/// namespace declaration on its own tab-indented line, and a lone "&gt;" closes the tag.
		/// </summary>
		protected void GenerateSchemaStart()
		{
            int indent = 1;
            WriteLine(0, XmlHeader);

	        WriteItem(0, XsdKeyword.SchemaStart);
	        WriteAttribute(XsdKeyword.Id, "ResourceTest");
	        WriteLine(0, " ");
            WriteAttributeLine(indent, XsdKeyword.TargetNamespace, NamespaceTargetUrl);
            WriteAttributeLine(indent, XsdKeyword.ElementFormDefault, XsdKeyword.Qualified);
            // The default namespace is set to the target namespace, so the unprefixed type="..."
            // references written later resolve to complexTypes in this schema.
            WriteAttributeLine(indent, NamespaceDefault, NamespaceTargetUrl);
            WriteAttributeLine(indent, NamespaceMSTns, NamespaceMSTnsUrl);
            WriteAttributeLine(indent, NamespaceXsd, NamespaceXsdUrl);
            WriteAttributeLine(indent, NamespaceSme, NamespaceSmeUrl);
            WriteLine(0, ">");     
		}

		protected void GenerateSchemaEnd()
		{
            WriteLine(0, XsdKeyword.SchemaEnd);
        }

		/// <summary>
		/// Writes only the opening tag, for example &lt;xs:complexType name="Account--type" &gt;.
		/// The caller must write the matching ComplexTypeEnd.
		/// </summary>
		protected void GenerateComplexTypeElement(string name)
		{   
            int indent = 1;
            WriteItem(indent, XsdKeyword.ComplexTypeStart);
            WriteAttribute(XsdKeyword.Name, name);
            WriteItem(XsdKeyword.ElementClose);
            WriteLine();
		}

		/// <summary>
		/// Declares the top-level resource element. Its type points at the complexType that
		/// GenerateTypeBody writes under the unstripped name, so "Account--type" gives
		/// name="Account" type="Account--type". Verb flags come from the metadata, while the uuid,
		/// sync and paging flags are always "true".
		/// </summary>
		protected void GenerateTypeHeader(TypeMetadata typeMetadata)
        {
            int indent = 1;
            
            WriteItem(indent, XsdKeyword.ElementStart);
            WriteAttribute(XsdKeyword.Name, ConvertTypeNameToName(typeMetadata.Name));
            WriteAttribute(XsdKeyword.Type, typeMetadata.Name);
            WriteAttribute(XsdKeyword.SmeRole, XsdKeyword.ResourceKind);
            WriteLine();

            // Continuation attribute lines sit at four tabs, under the element's attributes.
            indent += 3;
            WriteItem(indent, "");
            WriteAttribute(XsdKeyword.SmePluralName, typeMetadata.StorageCollectionName);
            WriteAttribute(XsdKeyword.SmeHasUuid, XsdKeyword.True);
            // bool.ToString gives "True" or "False", and lowering it gives the XSD boolean
            // literals "true" and "false".
            WriteAttribute(XsdKeyword.SmeCanGet, typeMetadata.CanGet.ToString().ToLower());
            WriteLine();

            WriteItem(indent, "");
            WriteAttribute(XsdKeyword.SmeCanPost, typeMetadata.CanPost.ToString().ToLower());
            WriteAttribute(XsdKeyword.SmeCanPut, typeMetadata.CanPut.ToString().ToLower());
            WriteAttribute(XsdKeyword.SmeCanPatch, typeMetadata.CanPatch.ToString().ToLower());
            WriteAttribute(XsdKeyword.SmeCanDelete, typeMetadata.CanDelete.ToString().ToLower());
            WriteLine();

            WriteItem(indent, "");
            WriteAttribute(XsdKeyword.SmeIsSyncSource, XsdKeyword.True);
            WriteAttribute(XsdKeyword.SmeIsSyncTarget, XsdKeyword.True);
            WriteLine();

            WriteItem(indent, "");
            WriteAttribute(XsdKeyword.SmeCanPagePrevious, XsdKeyword.True);
            WriteAttribute(XsdKeyword.SmeCanPageNext, XsdKeyword.True);
            WriteAttribute(XsdKeyword.SmeCanPageIndex, XsdKeyword.True);
            WriteItem(XsdKeyword.ElementEnd);
            WriteLine();
        }

		/// <summary>
		/// Properties go inside xs:all in the order GetProperties returns them. An unrecognised
		/// Usage throws NotImplementedException partway through, and GetDocument then returns
		/// nothing.
		/// </summary>
		protected void GenerateTypeBody(TypeMetadata typeMetadata)
        {
            int indent = 2;

            GenerateComplexTypeElement(typeMetadata.Name);
            WriteLine(indent, XsdKeyword.AllStart);

            PropertyMetadata[] properties = typeMetadata.GetProperties();

            foreach (PropertyMetadata property in properties)
            {
                TypeMetadata pTypeMetadata = property.DataType;
                switch (pTypeMetadata.Usage)
                {
                    case TypeUsage.Collection:
                       GenerateCollectionElement(property, pTypeMetadata);
                       break;
                    case TypeUsage.Object:
                       GenerateObjectElement(property, pTypeMetadata);
                       break;
                    case TypeUsage.Simple:
                       GenerateSimpleElement(property, pTypeMetadata);
                       break;
                    default:
                       throw new NotImplementedException();
                }
            }

            // The post-decrement writes AllEnd at indent 2 and then ComplexTypeEnd at indent 1,
            // matching the indents of the opening tags.
            WriteLine(indent--, XsdKeyword.AllEnd);
            WriteLine(indent, XsdKeyword.ComplexTypeEnd);
        }

        /// <summary>
        /// Declares the list type as a sequence of zero or more elements of the resource type,
        /// named as in GenerateTypeHeader.
        /// </summary>
        protected void GenerateListType(TypeMetadata typeMetadata)
        {
            int indent = 2;

            GenerateComplexTypeElement(ConvertTypeNameToListName(typeMetadata.Name));
            WriteLine(indent, XsdKeyword.SequenceStart);

            indent++;
            WriteItem(indent, XsdKeyword.ElementStart);
            WriteAttribute(XsdKeyword.Name, ConvertTypeNameToName(typeMetadata.Name));
            WriteAttribute(XsdKeyword.Type, typeMetadata.Name);
            WriteAttribute(XsdKeyword.MinOccurs, "0");
            WriteAttribute(XsdKeyword.MaxOccurs, XsdKeyword.Unbounded);
            WriteItem(XsdKeyword.ElementEnd);
            WriteLine();

            // The indent steps back from 3 to 2 and then to 1 to close the sequence and the
            // complexType.
            WriteLine(indent -= 1, XsdKeyword.SequenceEnd);
            WriteLine(indent -= 1, XsdKeyword.ComplexTypeEnd);
        }

        /// <summary>
        /// Each flag appears only when true. Digit counts appear only when positive, so TotalDigits
        /// 10 with FractionDigits 0 writes only sme:totalDigits="10".
        /// </summary>
        protected void GenerateSmeAttributes(PropertyMetadata property, TypeMetadata typeMetadata)
        {
            // The null check guards the read of Inverse.Name.
            if(property.Inverse != null)
            {
                WriteAttribute(property.Inverse != null, XsdKeyword.SmeInverse, property.Inverse.Name);
            }

            WriteAttribute(property.CanPost, XsdKeyword.SmeCanPost, XsdKeyword.True);
            WriteAttribute(property.CanPut, XsdKeyword.SmeCanPut, XsdKeyword.True);
            WriteAttribute(property.CanPatch, XsdKeyword.SmeCanPatch, XsdKeyword.True);
            WriteAttribute(property.CanDelete, XsdKeyword.SmeCanDelete, XsdKeyword.True);
            WriteAttribute(property.CanSort, XsdKeyword.SmeCanSort, XsdKeyword.True);
            WriteAttribute(property.CanFilter, XsdKeyword.SmeCanFilter, XsdKeyword.True);
            WriteAttribute(property.IsMandatory, XsdKeyword.SmeIsMandatory, XsdKeyword.True);
            WriteAttribute(property.TotalDigits > 0, XsdKeyword.SmeTotalDigits, property.TotalDigits.ToString());
            WriteAttribute(property.FractionDigits > 0, XsdKeyword.SmeFractionDigits, property.FractionDigits.ToString());
        }

        /// <summary>
        /// Always writes exactly one sme:relationship. Parent and Child map to their own keywords,
        /// and every other value, including Link, falls back to association.
        /// </summary>
        protected void GenarateRelationshipAttribute(PropertyMetadata property)
        {
            if (property.Relationship == RelationshipType.Parent)
            {
                WriteAttribute(XsdKeyword.SmeRelationship, XsdKeyword.Parent);
            }
            else if (property.Relationship == RelationshipType.Child)
            {
                WriteAttribute(XsdKeyword.SmeRelationship, XsdKeyword.Child);
            }
            else
            {
                WriteAttribute(XsdKeyword.SmeRelationship, XsdKeyword.Association);
            }
        }

        /// <summary>
        /// Leaves the element tag open so that callers can add attributes and ElementEnd. Every
        /// property element gets minOccurs="0". The label is title-cased with the current culture,
        /// which lowers the rest of each word: "accountName" becomes "Accountname".
        /// </summary>
        private void GenerateElementStart(PropertyMetadata property, string name)
        {
            WriteItem(3, XsdKeyword.ElementStart);
            WriteAttribute(XsdKeyword.Name, property.Name);
            WriteAttribute(XsdKeyword.Type, name);
            WriteAttribute(property.IsNillable, XsdKeyword.Nillable, XsdKeyword.True);
            WriteAttribute(XsdKeyword.MinOccurs, "0");
            WriteAttribute(XsdKeyword.SmeLabel, System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(property.Name));
        }

        /// <summary>
        /// The type attribute is the collection type's own name, and sme:isCollection marks the
        /// element.
        /// </summary>
        protected void GenerateCollectionElement(PropertyMetadata property, TypeMetadata typeMetadata)
        {
            GenerateElementStart(property, typeMetadata.Name);
            GenarateRelationshipAttribute(property);
            WriteAttribute(XsdKeyword.SmeIsCollection, XsdKeyword.True);

            GenerateSmeAttributes(property, typeMetadata);
            WriteItem(XsdKeyword.ElementEnd);
            WriteLine();
        }

		/// <summary>
		/// Same as a collection element but without sme:isCollection.
		/// </summary>
		public void GenerateObjectElement(PropertyMetadata property, TypeMetadata typeMetadata)
        {
            GenerateElementStart(property, typeMetadata.Name);
            GenarateRelationshipAttribute(property);

            GenerateSmeAttributes(property, typeMetadata);
            WriteItem(XsdKeyword.ElementEnd);
            WriteLine();
        }

		/// <summary>
		/// Maps the runtime type's short name, so Int32 becomes xs:int. An unmapped name throws
		/// InvalidOperationException before anything for this property is written.
		/// </summary>
		protected void GenerateSimpleElement(PropertyMetadata property, TypeMetadata typeMetadata)
        {
            string mappedType = typeMetadata.RuntimeType.Name;
            string typeValue = "";
            if (_xsdTypes.ContainsKey(mappedType))
            {
                typeValue = _xsdTypes[mappedType];
            }
            else
            {
                throw new System.InvalidOperationException();
            }

            GenerateElementStart(property, typeValue);
            GenerateSmeAttributes(property, typeMetadata);
            WriteItem(XsdKeyword.ElementEnd);
            WriteLine();
        }

		/// <summary>
		/// Types are written in the order GetAllTypes yields them, each as header, body, then list
		/// type.
		/// </summary>
		protected  void GenerateSchema()
		{
            GenerateSchemaStart();

            foreach (TypeMetadata tm in _contractProcessor.GetAllTypes())
            {
                GenerateTypeHeader(tm);
                GenerateTypeBody(tm);
                GenerateListType(tm);
            }
            
            GenerateSchemaEnd();
		}
        /// <summary>
        /// Starts a new builder on every call, so repeated calls never carry over earlier output.
        /// </summary>
        public string GetDocument(ContractProcessor contractProcessor)
		{
            _contractProcessor = contractProcessor;
            _sb = new StringBuilder();

            GenerateSchema();

			return _sb.ToString();
		}
	}
	
}
