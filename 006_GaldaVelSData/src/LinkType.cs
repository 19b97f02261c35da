/*
 * Kinds of link relation for resource links, each with two wire names: the XmlEnum text written by
 * XmlSerializer and the EnumMember value written by data-contract serialization. A bare
 * [EnumMember] uses the member name, so Alternate is written as "Alternate" there but as
 * "alternate" in XML.
 */
#region Using
using System.Xml.Serialization;
using System.Runtime.Serialization;
#endregion

namespace GaldaVel.SData {
    [DataContract]
    public enum LinkType {
        [XmlEnum("alternate")]
        [EnumMember]
        Alternate,
        [XmlEnum("related")]
        [EnumMember]
        Related,
        [XmlEnum("self")]
        [EnumMember]
        Self,
        [XmlEnum("enclosure")]
        [EnumMember]
        Enclosure,
        [XmlEnum("via")]
        [EnumMember]
        Via,
        /// <summary>
        /// From here some members carry an explicit dollar-prefixed EnumMember value, so XML and
        /// data-contract output differ in more than case; Edit and Batch below go back to the bare
        /// member name.
        /// </summary>
        [XmlEnum("next")]
        [EnumMember(Value="$next")]
        Next,
        [XmlEnum("previous")]
        [EnumMember(Value = "$previous")]
        Previous,
        [XmlEnum("edit")]
        [EnumMember]
        Edit,
        [XmlEnum("batch")]
        [EnumMember]
        Batch,
        /// <summary>
        /// These XML names are full relation URIs rather than short words, so matching on them
        /// during XML reads must use the exact string.
        /// </summary>
        [XmlEnum("http://schemas.sage.com/sdata/link-relations/schema")]
        [EnumMember(Value="$schema")]
        Schema,
        [XmlEnum("first")]
        [EnumMember(Value="$first")]
        First,
        [XmlEnum("last")]
        [EnumMember(Value="$last")]
        Last,
        [XmlEnum("schemas.sage.com/sdata/link-relations/template")]
        [EnumMember(Value="$template")]
        Template,
        [XmlEnum("schemas.sage.com/sdata/link-relations/post")]
        [EnumMember(Value="$post")]
        Post,
        [XmlEnum("schemas.sage.com/sdata/link-relations/service")]
        [EnumMember(Value="$service")]
        Service
    }
}
