/*
 * Read-only funding check request; DebtorId may be null, and AmountRequested is a whole Int32
 * rather than a decimal.
 */
using System;

namespace Sage.IntegratedPayments.Service.Model
{
    public interface IFundingCheck
    {
        Guid? DebtorId { get; }
        Int32 AmountRequested { get; }
        string VAMAccountNumber { get; }
        string NominatedAccountName { get; }
        string NominatedAccountNumber { get; }
        string NominatedSortCode { get; }
    }
}
