/*
 * Contract for a query object that yields its IExpression.
 */
#region Using
using GaldaVel.SData.Expressions;
#endregion

namespace GaldaVel.SData {
	public interface ISDataQuery {
		IExpression GetExpression();
	}
}
