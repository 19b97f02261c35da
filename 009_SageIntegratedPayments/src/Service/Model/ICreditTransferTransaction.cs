/*
 * Describes a credit transfer transaction as an amount instruction that is also a versioned
 * resource. It is linked to a creditor and a creditor bank account, with a status from
 * CreditTransferTransactionStatus and a Type from the enum declared here.
 */
using System;
using Sage.IntegratedPayments.Model;

namespace Sage.IntegratedPayments.Service.Model
{
    public enum CreditTransferTransactionType
    {
        [System.Runtime.Serialization.EnumMember(Value = "payment"), System.ComponentModel.Description("Payment")]
        Payment=0,
        [System.Runtime.Serialization.EnumMember(Value = "refund"), System.ComponentModel.Description("Refund")]
        Refund=1,
        [System.Runtime.Serialization.EnumMember(Value = "adhoc"), System.ComponentModel.Description("AdHoc")]
        AdHoc=2
    }

    public interface ICreditTransferTransaction:IAmountInstruction,IResourceObject
    {
        Guid CreditorBankAccountId{get;}
        CreditTransferTransactionStatus Status{get;}
        string Reference {get;}
        string Tags { get; }
        DateTime DateToBePaid { get; }
        DateTime? PaymentCompletedDate { get; }
        DateTime? AuthorisedDate { get; }
        DateTime? SubmittedDate { get; }
        INote Note{get;}
        string CreditorChecksum { get; }
        ICreditor Creditor { get; }
        /// <summary>
        /// Unlike the other members, the foreign-exchange rate, its applied date and the
        /// base-currency amount have setters, so they can be filled in after the rest of the
        /// transaction is built.
        /// </summary>
        decimal? FxRate { get; set; }
        DateTime? FxDateApplied { get; set; }
        decimal AmountInBaseCurrency { get; set; }
        CreditTransferTransactionType Type { get; }
     }
}
