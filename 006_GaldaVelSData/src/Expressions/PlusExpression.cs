using System;

namespace GaldaVel.SData.Expressions
{
	/// <summary>
	/// Represents a 'Plus' expression operator that evaluates to the addition of its 
	/// left and right expressions.
	/// </summary>
	public class PlusExpression : BinaryOperatorExpression, IPlusExpression
	{
		/// <summary>
		/// Creates a new instance of the <see cref="PlusExpression"/> class.
		/// </summary>
		/// <param name="lhs">The left-hand expression.</param>
		/// <param name="rhs">The right-hand expression.</param>
		/// <param name="startLine">The starting line number of the range of characters that comprise the expression.</param>
		/// <param name="startChar">The starting character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		/// <param name="endLine">The ending line number of the range of characters that comprise the expression.</param>
		/// <param name="endChar">The ending character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		public PlusExpression( IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar ) : base( lhs, rhs, startLine, startChar, endLine, endChar )
		{
		}

		#region Overridden Expression metods

		/// <summary>
		/// The operator implementation method 'op_Addition'
		/// </summary>
		protected override string OperatorName
		{
			// This name is the standard operator method name for addition, matching what
			// user-defined + operators compile to.
			get { return "op_Addition"; }
		}

		/// <summary>
		/// Gets a friendly operator (such as '+' or '-') that represents this operator statement.
		/// </summary>
		protected override string FriendlyOperatorName
		{
			// The quotes are part of the returned text.
			get { return "'+'"; }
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
		/// Returns null if either the left hand operand or the right hand operand are null otherwise the addition result is returned.
		/// </returns>
		public static int? PrimitiveOperator( int? lhs, int? rhs )
		{
			// Missing values spread through the result: if either side is null, the sum is null
			// rather than treating null as zero.
			if ( !lhs.HasValue || !rhs.HasValue )
				return null;
			// Integer addition here is unchecked by default, so int.MaxValue + 1 wraps to
			// int.MinValue instead of throwing.
			return lhs.Value + rhs.Value;
		}

		/// <summary>
		/// This implements the operator evaluation when the left operand is a nullable integer 
		/// and the right operand is a nullable double.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Returns null if either the left hand operand or the right hand operand are null otherwise the addition result is returned.
		/// </returns>
		public static double? PrimitiveOperator( int? lhs, double? rhs )
		{
			if ( !lhs.HasValue || !rhs.HasValue )
				return null;
			// The int operand is widened to double, so 2 + 0.5 gives 2.5.
			return lhs.Value + rhs.Value;
		}

		/// <summary>
		/// This implements the operator evaluation when the left operand is a nullable double
		/// and the right operand is a nullable int.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Returns null if either the left hand operand or the right hand operand are null otherwise the addition result is returned.
		/// </returns>
		public static double? PrimitiveOperator( double? lhs, int? rhs )
		{
			if ( !lhs.HasValue || !rhs.HasValue )
				return null;
			return lhs.Value + rhs.Value;
		}

		/// <summary>
		/// This implements the operator evaluation when both the left and right 
		/// operands are nullable doubles.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Returns null if either the left hand operand or the right hand operand are null otherwise the addition result is returned.
		/// </returns>
		public static double? PrimitiveOperator( double? lhs, double? rhs )
		{
			if ( !lhs.HasValue || !rhs.HasValue )
				return null;
			return lhs.Value + rhs.Value;
		}

		/// <summary>
		/// This implements the operator evaluation when both the left and right 
		/// operands are strings.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Returns the concatenation of the left hand operand and the right hand operand.
		/// </returns>
		public static string PrimitiveOperator( string lhs, string rhs )
		{
			// String concatenation treats a null operand as empty, so null + "a" gives "a", unlike
			// the numeric overloads, which return null.
			return lhs + rhs;
		}

		/// <summary>
		/// This implements the operator evaluation when the left operand is a 
		/// DateTime and the right operand is a nullable double.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Treats a null right hand operand as zero, performs the addition and returns the result.
		/// </returns>
		public static DateTime PrimitiveOperator( DateTime lhs, double? rhs )
		{
			// A number added to a date counts as days, and fractions are allowed: 1.5 adds 36
			// hours. A null offset leaves the date unchanged.
			return lhs + TimeSpan.FromDays( rhs ?? 0 );
		}

		/// <summary>
		/// This implements the operator evaluation when the left operand is a 
		/// TimeSpan and the right operand is a nullable double.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Treats a null right hand operand as zero, performs the addition and returns the result.
		/// </returns>
		public static TimeSpan PrimitiveOperator( TimeSpan lhs, double? rhs )
		{
			// The double is read as days here as well, so a span of 1 hour plus 0.5 gives 13
			// hours.
			return lhs + TimeSpan.FromDays( rhs ?? 0 );
		}

		/// <summary>
		/// This implements the operator evaluation when the left operand is a 
		/// DateTime and the right operand is a nullable int.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns>
		/// Treats a null right hand operand as zero, performs the addition and returns the result.
		/// </returns>
		public static DateTime PrimitiveOperator( DateTime lhs, int? rhs )
		{
			// A whole-day offset uses AddDays. A null offset adds nothing.
			return lhs.AddDays( rhs ?? 0 );
		}

		#endregion Delegate implementation helper methods

		#region Overridden Expression methods

		/// <summary>
		/// This implements the <see cref="IVisitable"/> interface by causing double-dispatch against the given <see cref="ExpressionVisitor"/> parameter.
		/// </summary>
		/// <param name="visitor">The visitor to accept.</param>
		protected override void AcceptCore(ExpressionVisitor visitor)
		{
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
			// No brackets are added here. Grouping in the text comes only from
			// ParenthesesExpression nodes.
			return this.Lhs.ToString() + " + " + this.Rhs.ToString();
		}

		#endregion Overridden Expression methods
	}
}
