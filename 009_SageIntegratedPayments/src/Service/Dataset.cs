/*
 * Holds two serializable types: a non-persistent call object carrying an application id and a
 * boolean Response, and a persistent dataset record with a dataset name and a debtor's name and
 * id. Dataset re-exposes the identity and metadata it inherits from PersistentObject through
 * explicit IResourceObject and IUniqueObject members.
 */
using System;

using System.Runtime.Serialization;
using GaldaVel;
using GaldaVel.SData;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service
{   
    [SMECollectionAttribute("associateDatasetCall")]
    [DataContract]
    public class AssociateDatasetCall : IAssociateDatasetCall
    {
        [DataMember]
        public string ApplicationId {  get; set; }

        [DataMember]
        public bool Response {  get; set; }

    }

    [SMECollectionAttribute("datasets")]
    [DataContract]
    public class Dataset : PersistentObject, IDataset
	{
        [DataMember]
        public string DatasetName { get; set; }

        [DataMember]
        public string DebtorName { get; set; }

        [DataMember]
        public Guid DebtorId { get; set; }

        /// <summary>
        /// Has no DataMember attribute, so DataContractSerializer omits it.
        /// </summary>
        public string AssociatedApplication { get; set;}

		#region IResourceObject Members

		string IResourceObject.ETag
		{
			get { return ETag; }
		}

		DateTime IResourceObject.Updated
		{
			get { return Updated; }
		}

		DateTime IResourceObject.Published
		{
			get { return Published; }
		}

		Guid IResourceObject.UUID
		{
			get { return UUID; }
		}
		#endregion

		#region IUniqueObject Members

		Guid IUniqueObject.UUID
		{
			get { return UUID; }
		}
		#endregion
	}
}
