using System.Xml;

namespace GaldaVel.SData.SchemaProcessor
{
    /// <summary>
    /// A type of a schema, by its qualified name.
    /// </summary>
    public class SchemaTypeDetails
    {
        public SchemaTypeDetails(XmlQualifiedName qualifiedName)
        {
            QualifiedName = qualifiedName;
        }

        public XmlQualifiedName QualifiedName { get; private set; }

        public string Name
        {
            get { return QualifiedName.Name; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
