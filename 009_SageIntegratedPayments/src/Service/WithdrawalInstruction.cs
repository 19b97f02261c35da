/*
 * Persistent withdrawal instruction holding a debtor id, an amount and an account reference stored
 * as the Guid AccountNumberId rather than as account number text.
 */
using System;

using System.Runtime.Serialization;
using GaldaVel;
using GaldaVel.SData;

namespace Sage.IntegratedPayments.Service
{
	[DataContract]
	[SMECollection("withdrawalInstructions")]
	public class WithdrawalInstruction : PersistentObject, Service.Model.IWithdrawalInstruction
	{
		public WithdrawalInstruction()
		{
		}

		[DataMember]
		public Guid DebtorId { get; set; }

		[DataMember]
		public decimal Amount { get; set; }

		[DataMember]
		public Guid AccountNumberId	{ get; set; }
	}
}
