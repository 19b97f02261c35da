/*
 * Rate plan record marked both [Serializable] and [DataContract]. Only Name and Description carry
 * DataMember, so DataContractSerializer omits UUID, ExternalId and Deleted.
 */
using System;

using System.Runtime.Serialization;
using GaldaVel;
using GaldaVel.SData;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service
{
    [Serializable]
    [SMECollection("ratePlans")]
    [DataContract]
    public class RatePlan : IRatePlan
	{
        public Guid UUID { get; set; }
        public String ExternalId { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String Description { get; set; }

        public bool Deleted { get; set; }
    }
}
