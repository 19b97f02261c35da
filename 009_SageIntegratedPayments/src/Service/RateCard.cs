/*
 * Two rate card shapes. RateCard is a full entry with its own UUID, a source file name and spot,
 * buy and sell rates. RateCardRow is the row type that CurrentRateCard serializes, marks every
 * property as a DataMember and carries only the effective date, currency, cutoff time,
 * availability flag and sell rate. CutoffTime is a TimeSpan in both, so it holds a time or
 * duration with no date attached.
 */
using System;

using GaldaVel.SData;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Service.Model;
namespace Sage.IntegratedPayments.Service
{
    [SMECollectionAttribute("currentratecards")]
    [System.Runtime.Serialization.DataContract]
    public class RateCard :  IRateCard
    {
        /// <summary>
        /// Declared here rather than inherited, since RateCard does not derive from
        /// PersistentObject.
        /// </summary>
        public System.Guid UUID
        { 
            get;set;
        }
        
        public System.DateTime EffectiveDate { 
            get;set;
        }
        public Sage.IntegratedPayments.Model.ISO4217 Currency { 
            get;set;
        }
        public TimeSpan CutoffTime { 
            get;set; 
        }
        public bool Available { 
            get;set;
        }
        public string Filename { 
            get;set;
        }
        public decimal SpotRate { 
            get;set;
        }
        public decimal BuyRate { 
            get;set;
        }
        public decimal SellRate { 
            get;set;
        }
     }

    [System.Runtime.Serialization.DataContract]
    public class RateCardRow : IRateCardRow
    {
        [System.Runtime.Serialization.DataMember]
        public DateTime EffectiveDate { 
            get;set;
        }
        [System.Runtime.Serialization.DataMember]
        public Sage.IntegratedPayments.Model.ISO4217 Currency { 
            get;set;
        }
        [System.Runtime.Serialization.DataMember]
        public TimeSpan CutoffTime { 
            get;set; 
        }
        [System.Runtime.Serialization.DataMember]
        public bool Available { 
            get;set;
        }
        [System.Runtime.Serialization.DataMember]
        public decimal SellRate { 
            get;set;
        }
    }
}
