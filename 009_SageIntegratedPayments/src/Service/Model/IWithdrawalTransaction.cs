/*
 * Read-only withdrawal record in which TransactionDate and DebtorId are nullable, so a row may
 * lack either, and the currency uses the ISO4217 type.
 */
using System;
using Sage.IntegratedPayments.Model;

namespace Sage.IntegratedPayments.Service.Model
{
    /// <summary>
    ///  interface for IWithdrawal Transaction.
    /// </summary>
    public interface IWithdrawalTransaction
    {
        DateTime? TransactionDate { get; }
        string AccountNumber { get; }
        string SortCode { get; }
        decimal Amount { get; }
        Guid? DebtorId { get; }
        ISO4217 Currency { get; }
    }
}
