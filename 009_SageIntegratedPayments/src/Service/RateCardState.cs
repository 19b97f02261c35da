/*
 * Availability state of the rate card, with DownTimeEnd held as a TimeSpan rather than a full
 * DateTime.
 */
using System;

using System.Runtime.Serialization;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service
{
	[DataContract]
	public class RateCardState : IRateCardState
	{
		[DataMember]
		public bool IsAvailable { get; set; }

		[DataMember]
		public  TimeSpan DownTimeEnd { get; set; }
	}
}
