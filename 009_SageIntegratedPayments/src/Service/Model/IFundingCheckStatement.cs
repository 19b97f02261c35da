/*
 * One received statement entry, giving the date, account, sort code, decimal amount and an
 * optional debtor.
 */
using System;

namespace Sage.IntegratedPayments.Service.Model
{
    public interface IFundingCheckStatement
    {
        DateTime DateReceived { get; }
        string AccountNumber { get; }
        string SortCode { get; }
        decimal Amount { get; }
        Guid? DebtorId { get; }
    }
}
