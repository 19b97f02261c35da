/*
 * Serializable record of a credit transfer to a creditor bank account, plus two small companion
 * types. CreditTransferTransaction keeps the amount in its own currency next to an optional FX
 * rate, the date that rate was applied and the base-currency amount. It also holds optional dates
 * for authorisation, submission and completion. It embeds a full Creditor and a CreditorChecksum
 * string, and hands Creditor and Note to ICreditTransferTransaction as interface types. Identity
 * and metadata come from PersistentObject and are re-exposed through explicit IResourceObject and
 * IUniqueObject members.
 */
using System;

using System.Runtime.Serialization;
using DotNetExtensions = System.Linq.Enumerable;
using GaldaVel;
using GaldaVel.SData;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Model.Security.Hashing;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service
{
	[DataContract]
	[SMECollection("creditTransferTransactions")]
	public class CreditTransferTransaction : PersistentObject, ICreditTransferTransaction
	{
		public CreditTransferTransaction()
		{
		}

		[DataMember]
		public Guid CreditorBankAccountId { get; set; }

		[DataMember]
		public ISO4217 Currency { get; set; }

		[DataMember]
		public decimal Amount { get; set; }

		[DataMember]
		public CreditTransferTransactionStatus Status { get; set; }

		[DataMember]
		public string Reference { get; set; }

		[DataMember]
		public DateTime? PaymentCompletedDate { get; set; }

		[DataMember]
		public DateTime DateToBePaid { get; set; }

		[DataMember]
		public DateTime? AuthorisedDate { get; set; }

		[DataMember]
		public DateTime? SubmittedDate { get; set; }

		[DataMember]
		public string Tags { get; set; }

		[DataMember]
		public Note Note { get; set; }

		[DataMember]
		public string CreditorChecksum { get; set; }

		[DataMember]
		public Creditor Creditor { get; set; }

		Service.Model.ICreditor ICreditTransferTransaction.Creditor
		{
			get { return Creditor; }
		}

		INote ICreditTransferTransaction.Note 
		{ 
			get { return Note; }
		}

		[DataMember]
		public decimal? FxRate { get; set; }

		[DataMember]
		public DateTime? FxDateApplied { get; set; }

		[DataMember]
		public decimal AmountInBaseCurrency { get; set; }

		[DataMember]
		public CreditTransferTransactionType Type { get; set; }
		/// <summary>
		/// Has no DataMember attribute, so DataContractSerializer leaves it out even though its
		/// neighbours are included.
		/// </summary>
		public string CreditorNameWhenSubmitted { get; set; }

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

		/// <summary>
		/// Both interfaces declare UUID, so each needs its own explicit member; both return the
		/// same inherited value.
		/// </summary>
		Guid IUniqueObject.UUID
		{
			get { return UUID; }
		}
		#endregion
	}

	[DataContract]
	public class CreditTransferTransactionWithChangeFlag : CreditTransferTransaction
	{
		[DataMember]
		public bool CreditorDetailsHaveChanged { get; set; }
	}

	public class SearchSuggestion : Service.Model.ISearchSuggestion
	{
		public string Suggestion { get; set; }
	}
}
