using System;

namespace Sage.IntegratedPayments.Service.Model
{
    /// <summary>
    /// interface for withdrawal instruction
    /// </summary>
    public interface IWithdrawalInstruction
    {
        /// <summary>
        /// A withdrawal instruction gives only the debtor and the amount.
        /// </summary>
        Guid DebtorId { get; set; }
        decimal Amount { get; set; }
    }
}
