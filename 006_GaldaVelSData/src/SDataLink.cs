/*
 * Describes one navigation link, written as a FeedLink element whose href, rel, type and title
 * attributes come from the Atom name constants; in data-contract output the members keep their CLR
 * names.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace GaldaVel.SData
{
    /// <summary>
    /// Provides for the single link structure used in navigation of SData services
    /// </summary>
    [XmlRootAttribute(SData.Common.ATOM.FeedLinkName),
    DataContractAttribute]
    public class SDataLink
    {
        [XmlAttribute(Common.ATOM.UriName)]
        [DataMember]
        public string Uri { get; set; }

        [XmlAttribute(Common.ATOM.LinkTypeName)]
        [DataMember]
        public LinkType LinkType { get; set; }

        [DataMember]
        [XmlAttribute(Common.ATOM.MediaTypeName)]
        public MediaType Type { get; set; }

        [DataMember]
        [XmlAttribute(Common.ATOM.TitleName)]
        public string Title { get; set; }
    }
}
