/*
 * Adds a typed payload to an SData resource. The payload is left out of the data contract and is
 * written in XML as an element in the SData namespace. Create builds a resource with a freshly
 * constructed payload, while the parameterless constructor leaves Payload null.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GaldaVel.SData
{
    /// <summary>
    /// An SData resource with a typed payload. In JSON the payload's fields stand beside the resource's own.
    /// </summary>
    [DataContract(Name = Common.ATOM.EntryName, Namespace = Common.ATOM.Namespace)]
    public class SDataObjectT<TPayload> : SDataObject where TPayload : class, new()
    {
        /// <summary>
        /// default(TPayload) is null because TPayload is a class, so Payload starts empty; Create
        /// gives a filled one.
        /// </summary>
        public SDataObjectT()
            : this(default(TPayload))
        {
        }

        public SDataObjectT(TPayload payload)
        {
            this.Payload = payload;
        }

        public SDataObjectT(PersistentObject source, TPayload payload)
            : base(source)
        {
            this.Payload = payload;
        }

        [IgnoreDataMember]
        [XmlElement(Common.SData.PayloadName, Namespace = Common.SData.Namespace)]
        public TPayload Payload { get; set; }

        public static SDataObjectT<TPayload> Create()
        {
            // The new() constraint on TPayload is what lets Create construct the payload.
            return new SDataObjectT<TPayload>(new TPayload());
        }
    }
}
