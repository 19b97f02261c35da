/*
 * Generic entry that adds a typed Payload to the PersistentObject metadata; Create builds one
 * around a new TPayload, while the parameterless constructor leaves Payload null.
 */
using System.Xml.Serialization;
using System.Xml;
using System.Runtime.Serialization;

namespace GaldaVel
{
  /// <summary>
  /// The base class for all serializable objects
  /// </summary>
  [XmlRootAttribute(ElementName = SData.Common.ATOM.EntryName, Namespace = SData.Common.ATOM.Namespace)]
  [DataContractAttribute(Name = SData.Common.ATOM.EntryName, Namespace = SData.Common.ATOM.Namespace)]
  public class PersistentObjectT<TPayload> : PersistentObject where TPayload : class, new()
  {
    public PersistentObjectT() : this(default(TPayload))
    {
    }
    
    
    public PersistentObjectT(PersistentObject source, TPayload payload) : base(source)
    {
      this.Payload = payload;
    }

    public PersistentObjectT(TPayload payload)
    {
      this.Payload = payload;
    }

    /// <summary>
    /// IgnoreDataMember keeps Payload out of data-contract output, while XmlSerializer still writes
    /// it as a payload element in the SData namespace.
    /// </summary>
    [IgnoreDataMember]
    [XmlElement( SData.Common.SData.PayloadName, Namespace = SData.Common.SData.Namespace )]
    public TPayload Payload { get; set; }

    public static PersistentObjectT<TPayload> Create() { return new PersistentObjectT<TPayload>( new TPayload() ); }
  }
}
