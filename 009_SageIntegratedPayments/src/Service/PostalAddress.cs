/*
 * Persistent postal address whose ten address fields are all data members and all marked Hashable,
 * so each of them feeds the text HashExtensions hashes. That text is concatenated in property-name
 * order, not in the declaration order shown here. The explicit interface members return the
 * PersistentObject base values for IResourceObject and IUniqueObject.
 */
using System.Runtime.Serialization;
using GaldaVel;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Model.Security.Hashing;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service
{
    [DataContract]
    public class PostalAddress : PersistentObject, Service.Model.IPostalAddress, Sage.IntegratedPayments.Model.IPostalAddress, IResourceObject, IUniqueObject
    {
        /// <summary>
        /// The order of the attributes makes no difference, because HashExtensions only checks that
        /// a Hashable attribute is present.
        /// </summary>
        [Hashable]
        [DataMember]
        public string FlatNumber { get; set; }

        [DataMember]
        [Hashable]
        public string BuildingNumber { get; set; }

        [Hashable]
        [DataMember]
        public string BuildingName { get; set; }

        [DataMember]
        [Hashable]
        public string Address1 { get; set; }

        [DataMember]
        [Hashable]
        public string Address2 { get; set; }

        [Hashable]
        [DataMember]
        public string Address3 { get; set; }

        [Hashable]
        [DataMember]
        public string Address4 { get; set; }

        [DataMember]
        [Hashable]
        public string City { get; set; }

        [DataMember]
        [Hashable]
        public string PostalCode { get; set; }

        [DataMember]
        [Hashable]
        public string Country { get; set; }

        #region Explicit members

        string IResourceObject.ETag
        {
            get { return base.ETag; }
        }

        System.DateTime IResourceObject.Updated
        {
            get { return base.Updated; }
        }

        System.DateTime IResourceObject.Published
        {
            get { return base.Published; }
        }

        System.Guid IResourceObject.UUID
        {
            get { return base.UUID; }
        }

        System.Guid IUniqueObject.UUID
        {
            get { return base.UUID; }
        }

        #endregion
    }
}
