/*
 * Persistent withdrawal record that, unlike WithdrawalInstruction, keeps the account number and
 * sort code as plain strings and allows a null DebtorId and TransactionDate. Its decimal Amount is
 * paired with an ISO4217 Currency.
 */
using System;

using System.Runtime.Serialization;
using GaldaVel;
using GaldaVel.SData;
using Sage.IntegratedPayments.Model;

namespace Sage.IntegratedPayments.Service
{
	[DataContract]
	[SMECollection("withdrawalTransactions")]
	public class WithdrawalTransaction : PersistentObject, Service.Model.IWithdrawalTransaction
	{
		public WithdrawalTransaction()
		{
		}

		[DataMember]
		public Guid? DebtorId { get; set; }

		[DataMember]
		public decimal Amount { get; set; }

		[DataMember]
		public string AccountNumber { get; set; }

		[DataMember]
		public string SortCode { get; set; }

		[DataMember]
		public DateTime? TransactionDate { get; set; }

		[DataMember]
		public ISO4217 Currency { get; set; }
	}
}
