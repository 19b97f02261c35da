using System;

namespace GaldaVel.SData.Expressions
{
	/// <summary>
	/// Represents a 'String Literal' expression operator, constants in the expression as well as keywords
	/// defined by the parsing expressions grammar.
	/// </summary>
	public class StringLiteralExpression : LiteralExpression
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StringLiteralExpression"/> class.
		/// </summary>
		/// <param name="value">The string value - which was quoted previously.</param>
		/// <param name="startLine">The starting line number of the range of characters that comprise the expression.</param>
		/// <param name="startChar">The starting character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		/// <param name="endLine">The ending line number of the range of characters that comprise the expression.</param>
		/// <param name="endChar">The ending character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		public StringLiteralExpression( string value, int startLine, int startChar, int endLine, int endChar ) : base( null, startLine, startChar, endLine, endChar )
		{
			// remove the quotes from this expression
			_oValue = value.Substring( 1, value.Length - 2 );
		}

		#region Overridden Expression methods

		/// <summary>
		/// This implements the <see cref="IVisitable"/> interface by causing double-dispatch against the given <see cref="ExpressionVisitor"/> parameter.
		/// </summary>
		/// <param name="visitor">The visitor to accept.</param>
		protected override void AcceptCore(ExpressionVisitor visitor)
		{
			// A string literal has no children, so normally only OnVisiting and OnVisited run.
			if ( visitor.OnVisiting( this ) && this.ChildrenCount > 0 )
				AcceptChildren( visitor, this.Children );
			visitor.OnVisited( this );
		}

		#endregion Overridden Expression methods
	}
}
