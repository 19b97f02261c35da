/*
 * Read-only funding payment record that identifies the debtor bank account by a non-nullable Guid.
 * The currency is a plain string rather than the ISO4217 type used by rate cards. It declares its
 * own Updated and Published times instead of extending IResourceObject.
 */
using System;
using Sage.IntegratedPayments.Model;

namespace Sage.IntegratedPayments.Service.Model
{
    /// <summary>
    /// interface for funding payment transaction report.
    /// </summary>
    public interface IFundingPaymentTransactionReport
    {
        DateTime ValueDate { get; }
        string Currency { get; }
        decimal Amount { get; }
        Guid DebtorBankAccountId { get; }
        string Reference { get; }
        DateTime Updated { get; }
        DateTime Published { get; }
        string EndToEndIdentifier { get; }
        string FundingParty { get; }
        string AccountNumber { get; }
        string SortCode { get; }
    }
}
