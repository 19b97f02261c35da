using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GaldaVel.SData
{
    /// <summary>
    /// An SData resource: the persistent object with its key, its URL and, inside a batch, the HTTP method that
    /// the entry stands for.
    /// </summary>
    [DataContract(Name = Common.ATOM.EntryName, Namespace = Common.ATOM.Namespace)]
    public class SDataObject : PersistentObject
    {
        protected SDataObject()
        {
        }

        protected SDataObject(PersistentObject source)
            : base(source)
        {
        }

        [DataMember(Name = Common.JSON.KeyName)]
        [XmlElement(Common.ATOM.KeyName)]
        [DefaultValue(null)]
        public string Key { get; set; }

        [DataMember(Name = Common.JSON.UrlName)]
        [XmlElement(Common.ATOM.UrlName)]
        [DefaultValue(null)]
        public string Url { get; set; }

        [DataMember(Name = Common.JSON.HttpMethodName)]
        [XmlElement(Common.ATOM.HttpMethodName)]
        [DefaultValue(null)]
        public RequestVerb? HttpMethod { get; set; }
    }
}
