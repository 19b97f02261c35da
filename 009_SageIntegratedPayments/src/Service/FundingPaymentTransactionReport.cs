/*
 * Serializable report of one funding payment: value date, currency, amount, debtor bank account
 * id, references, funding party and account details. Unlike BankAccount, it has no Hashable
 * properties and no persistence base, and Updated and Published are plain settable properties.
 */
using System;
using System.Runtime.Serialization;
using GaldaVel.SData;
using Sage.IntegratedPayments.Model.Security.Hashing;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service
{
    [DataContract]
    [SMECollection("fundingPaymentTransactionReports")]
    public class FundingPaymentTransactionReport : IFundingPaymentTransactionReport
    {
        /// <summary>
        /// Effective date of when funds have been credited to the debtors bank account
        /// </summary>
        [DataMember]
        public DateTime ValueDate { get; set; }

        [DataMember]
        public string Currency { get; set; }

        /// <summary>
        /// Amount funded in currency specified
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }

        [DataMember]
        public Guid DebtorBankAccountId { get; set; }

        [DataMember]
        public string Reference { get; set; }

        [DataMember]
        public System.DateTime Updated { get; set; }

        [DataMember]
        public System.DateTime Published { get; set; }

        [DataMember]
        public string EndToEndIdentifier { get; set; }

        [DataMember]
        public string FundingParty { get; set; }

        /// <summary>
        /// ModelExtensions.ToContract does not copy AccountNumber or SortCode, so reports built
        /// that way leave both null.
        /// </summary>
        [DataMember]
        public string AccountNumber { get; set; }

        [DataMember]
        public string SortCode { get; set; }
    }
}
