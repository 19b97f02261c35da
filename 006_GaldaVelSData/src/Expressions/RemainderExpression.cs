using System;

namespace GaldaVel.SData.Expressions
{
	/// <summary>
	/// Represents a 'Remainder' expression operator that evaluates to the left hand expression's
	/// remainder after division by the right hand expression.
	/// </summary>
	public class RemainderExpression : BinaryOperatorExpression, IModulusExpression
	{
		/// <summary>
		/// Creates a new instance of the <see cref="RemainderExpression"/> class.
		/// </summary>
		/// <param name="lhs">The left-hand expression.</param>
		/// <param name="rhs">The right-hand expression.</param>
		/// <param name="startLine">The starting line number of the range of characters that comprise the expression.</param>
		/// <param name="startChar">The starting character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		/// <param name="endLine">The ending line number of the range of characters that comprise the expression.</param>
		/// <param name="endChar">The ending character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		public RemainderExpression( IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar )
			: base( lhs, rhs, startLine, startChar, endLine, endChar )
		{
		}

		#region Overridden Expression methods

		/// <summary>
		/// The operator implementation method 'op_Modulus'
		/// </summary>
		protected override string OperatorName
		{
			// This name is the standard operator method name for %.
			get { return "op_Modulus"; }
		}

		/// <summary>
		/// Gets a friendly operator (as a modulus symbold - '%') that represents this operator statement.
		/// </summary>
		protected override string FriendlyOperatorName
		{
			// The quotes are part of the friendly text.
			get { return "'%'"; }
		}

		#endregion Overridden Expression metods

		#region Delegate implementation helper methods

		/// <summary>
		/// This implements the operator evaluation when both the left and right 
		/// operands are nullable integers.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Returns null if either the left hand operand or the right hand operand are null otherwise the remainder operation result is returned.
		/// </returns>
		public static int? PrimitiveOperator( int? lhs, int? rhs )
		{
			// A null on either side gives null.
			if ( !lhs.HasValue || !rhs.HasValue )
				return null;
			// The sign follows the dividend: -7 % 3 gives -1. A divisor of 0 throws
			// DivideByZeroException.
			return lhs.Value % rhs.Value;
		}

		/// <summary>
		/// This implements the operator evaluation when the left operand is a nullable integer 
		/// and the right operand is a nullable double.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Returns null if either the left hand operand or the right hand operand are null otherwise the remainder operation result is returned.
		/// </returns>
		public static double? PrimitiveOperator( int? lhs, double? rhs )
		{
			if ( !lhs.HasValue || !rhs.HasValue )
				return null;
			// With a double divisor, 0 gives NaN rather than an exception. 7 % 2.5 gives 2.
			return lhs.Value % rhs.Value;
		}

		/// <summary>
		/// This implements the operator evaluation when the left operand is a nullable double
		/// and the right operand is a nullable int.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Returns null if either the left hand operand or the right hand operand are null otherwise the remainder operation result is returned.
		/// </returns>
		public static double? PrimitiveOperator( double? lhs, int? rhs )
		{
			if ( !lhs.HasValue || !rhs.HasValue )
				return null;
			// The int divisor is widened to double, so a zero divisor gives NaN here too.
			return lhs.Value % rhs.Value;
		}

		/// <summary>
		/// This implements the operator evaluation when both the left and right 
		/// operands are nullable doubles.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Returns null if either the left hand operand or the right hand operand are null otherwise the remainder operation result is returned.
		/// </returns>
		public static double? PrimitiveOperator( double? lhs, double? rhs )
		{
			if ( !lhs.HasValue || !rhs.HasValue )
				return null;
			// Floating remainder keeps fractions: 5.5 % 2 gives 1.5.
			return lhs.Value % rhs.Value;
		}

		#endregion Delegate implementation helper methods

		#region Overridden Expression methods

		/// <summary>
		/// This implements the <see cref="IVisitable"/> interface by causing double-dispatch against the given <see cref="ExpressionVisitor"/> parameter.
		/// </summary>
		/// <param name="visitor">The visitor to accept.</param>
		protected override void AcceptCore(ExpressionVisitor visitor)
		{
			// Children are visited only when OnVisiting allows it, and OnVisited always follows.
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
			return this.Lhs.ToString() + " mod " + this.Rhs.ToString();
		}

		#endregion Overridden Expression methods
	}
}
