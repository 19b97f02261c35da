/*
 * Serializable snapshot of the current rate card, an availability state plus rate rows, both also
 * exposed through ICurrentRateCard.
 */
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization;
using DotNetExtensions = System.Linq.Enumerable;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service
{
	[DataContract]
	public class CurrentRateCard : ICurrentRateCard
	{
 		[DataMember]
        public RateCardState State { get; set; }

        IRateCardState ICurrentRateCard.State { get { return State; } }

        [DataMember]
        public IEnumerable<RateCardRow> Rates { get; set; }

        /// <summary>
        /// Copies Rates into a new array on every read, and a null Rates makes ToArray throw
        /// ArgumentNullException.
        /// </summary>
        IRateCardRow[] ICurrentRateCard.Rates { get { return Rates.ToArray(); } }
	}
}
