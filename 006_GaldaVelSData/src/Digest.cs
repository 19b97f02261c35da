using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GaldaVel.SData
{
    /// <summary>
    /// A synchronisation digest: the endpoint it comes from and an entry per endpoint known.
    /// </summary>
    [DataContract]
    [XmlRoot(Common.ATOM.Digest, Namespace = Common.SData.Namespace)]
    public class Digest
    {
        [DataMember(Name = Common.JSON.Origin)]
        [XmlElement(Common.ATOM.Origin)]
        public string Origin { get; set; }

        [DataMember(Name = Common.JSON.Entries)]
        [XmlElement(Common.ATOM.Entries)]
        public DigestEntry[] Entries { get; set; }
    }
}
