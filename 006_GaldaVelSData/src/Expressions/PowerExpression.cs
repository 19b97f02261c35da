using System;

namespace GaldaVel.SData.Expressions
{
	/// <summary>
	/// Represents a 'Power' expression operator that evaluates to the first parameter raised to the power
	/// of the second parameter.
	/// </summary>
	public class PowerExpression : BinaryOperatorExpression, IPowerExpression
	{
		/// <summary>
		/// Creates a new instance of the <see cref="PowerExpression"/> class.
		/// </summary>
		/// <param name="lhs">The left-hand expression.</param>
		/// <param name="rhs">The right-hand expression.</param>
		/// <param name="startLine">The starting line number of the range of characters that comprise the expression.</param>
		/// <param name="startChar">The starting character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		/// <param name="endLine">The ending line number of the range of characters that comprise the expression.</param>
		/// <param name="endChar">The ending character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		public PowerExpression( IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar ) : base( lhs, rhs, startLine, startChar, endLine, endChar )
		{
		}

		#region Overridden Expression methods

		/// <summary>
		/// Gets a friendly operator (such as '+' or '-') that represents this operator statement.
		/// </summary>
		protected override string FriendlyOperatorName
		{
			// No OperatorName is given here, so only the primitive double overload below defines
			// this operator's evaluation.
			get { return "'^'"; }
		}

		#endregion Overridden Expression metods

		#region Delegate implementation helper methods

		/// <summary>
		/// This implements the operator evaluation when both the left operand is a nullable double
		/// and the right operand is a nullable double.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Returns the result of raising the left hand operand to the power of the right hand operand.
		/// </returns>
		public static double PrimitiveOperator( double? lhs, double? rhs )
		{
			// A null operand counts as 0 here, unlike addition, which returns null. So null ^ 2
			// gives 0, and 5 ^ null gives 1, because any number to the power 0 is 1.
			return Math.Pow( lhs ?? 0, rhs ?? 0 );
		}

		#endregion Delegate implementation helper methods

		#region Overridden Expression methods

		/// <summary>
		/// This implements the <see cref="IVisitable"/> interface by causing double-dispatch against the given <see cref="ExpressionVisitor"/> parameter.
		/// </summary>
		/// <param name="visitor">The visitor to accept.</param>
		protected override void AcceptCore(ExpressionVisitor visitor)
		{
			// Children are visited only if OnVisiting returns true, and OnVisited is always
			// called.
			if ( visitor.OnVisiting( this ) && this.ChildrenCount > 0 )
				AcceptChildren( visitor, this.Children );
			visitor.OnVisited( this );
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public override string ToString()
		{
			// The operands are rendered with no added brackets.
			return this.Lhs.ToString() + " ^ " + this.Rhs.ToString();
		}

		#endregion Overridden Expression methods
	}
}
