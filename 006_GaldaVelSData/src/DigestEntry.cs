/*
 * Describes one digest entry, named by Common.JSON constants in JSON and by inline element names
 * in XML; DefaultValue lets the XML serializer omit a null endpoint, a zero tick or a zero
 * priority, while Stamp, which has no default, is always written.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Xml;
using System.ComponentModel;

namespace GaldaVel.SData
{
  [DataContract]
  public class DigestEntry
  {
    [DataMember(Name = Common.JSON.EndPoint)]
    [XmlElement("endpoint")]
    [DefaultValue(null)]
    public string EndPoint { get; set; }

    [DataMember(Name = Common.JSON.Tick)]
    [XmlElement("tick")]
    [DefaultValue(0L)]
    public long Tick { get; set; }

    [DataMember(Name = Common.JSON.Stamp)]
    [XmlElement("stamp")]
    public DateTime Stamp { get; set; }

    [DataMember(Name = Common.JSON.ConflictPriority)]
    [XmlElement("conflictPriority")]
    [DefaultValue(0)]
    public int ConflictPriority { get; set; }
  }
}
