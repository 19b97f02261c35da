using System.Collections.Generic;
using System.Xml;

namespace GaldaVel.SData.SchemaProcessor
{
    /// <summary>
    /// A simple type restricted to a list of values (enumeration facets), in schema order.
    /// </summary>
    public class EnumTypeDetails : SchemaTypeDetails
    {
        public EnumTypeDetails(XmlQualifiedName qualifiedName, IEnumerable<string> values)
            : base(qualifiedName)
        {
            Values = new List<string>(values);
        }

        public IEnumerable<string> Values { get; private set; }
    }
}
