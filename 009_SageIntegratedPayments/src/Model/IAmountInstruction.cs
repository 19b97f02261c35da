/*
 * Read-only contract pairing an ISO4217 currency with a decimal amount.
 */
#region


#endregion ;

namespace Sage.IntegratedPayments.Model
{
	public interface IAmountInstruction
	{
		ISO4217 Currency { get; }
		decimal Amount { get; }
	}
}
