using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace GaldaVel.SData.SchemaProcessor
{
    /// <summary>
    /// A complex type: its own properties in schema order (not inherited ones), its base type, and for a
    /// <c>--list</c> type the type of its members.
    /// </summary>
    public class ComplexTypeDetails : SchemaTypeDetails, IEnumerable<PropertyDetails>
    {
        internal readonly List<PropertyDetails> _properties = new List<PropertyDetails>();

        public ComplexTypeDetails(XmlQualifiedName qualifiedName, SchemaProcessor processor)
            : base(qualifiedName)
        {
            Processor = processor;
        }

        public SchemaProcessor Processor { get; private set; }

        public bool IsCollectionType { get; internal set; }

        public SchemaTypeDetails CollectionMemberType { get; internal set; }

        public ComplexTypeDetails BaseType { get; internal set; }

        /// <summary>
        /// The own property of that exact name, or null.
        /// </summary>
        public PropertyDetails GetProperty(string name)
        {
            return _properties.FirstOrDefault(p => p.Name == name);
        }

        public IEnumerator<PropertyDetails> GetEnumerator()
        {
            return _properties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
