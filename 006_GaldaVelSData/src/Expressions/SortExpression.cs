using System;

namespace GaldaVel.SData.Expressions
{
	/// <summary>
	/// The sort expression allows the expression evaulation logic to specify whether a 'Sort' parse
	/// statement that signals a <see cref="MultipleInfo"/> collection should be sorted in either
	/// ascending (default) or descending order.
	/// </summary>
	public class SortExpression : Expression, ISortExpression
	{
		#region Private members

		/// <summary>
		/// This flag is the source of truth for Descending. The literal child only mirrors it, for
		/// visitors and text.
		/// </summary>
		private bool _bDescending = false;

		#endregion Private members

		/// <summary>
		/// Initializes a new instance of the <see cref="SortExpression"/> class.
		/// </summary>
		/// <param name="lhs">The left-side of the sort operator.</param>
		/// <param name="descending"></param>
		/// <param name="startLine">The starting line number of the range of characters that comprise the expression.</param>
		/// <param name="startChar">The starting character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		/// <param name="endLine">The ending line number of the range of characters that comprise the expression.</param>
		/// <param name="endChar">The ending character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		public SortExpression( IExpression lhs, bool descending, int startLine, int startChar, int endLine, int endChar ) : base( startLine, startChar, endLine, endChar )
		{
			_bDescending = descending;
			this.Children.Add( lhs );
			// The direction is stored as a second child, so visitors and ToString see "ASC" or
			// "DESC" as a literal. Child order matters: Lhs is always index 0.
			this.Children.Add( new LiteralExpression( descending ? "DESC" : "ASC", startLine, startChar, endLine, endChar ) );
		}

		#region Overridden Expression methods

		/// <summary>
		/// Checks the argument and expression types and ensures they are compatible on an operator-by-operator
		/// basis.
		/// </summary>
		/// <param name="env">A <see cref="IExpressionEnvironment"/> containing parameter and bind variable values.</param>
		/// <returns></returns>
		public override Type CheckTypes( IExpressionEnvironment env )
		{
			// The type is string because the node renders as text. It does not come from checking
			// the target expression's type.
			return typeof( string );
		}

		/// <summary>
		/// This evaluation method is evaluated by a parent <see cref="ParenthesesExpression"/> class, which will then
		/// evaluate only this child node. The output of the evaluation method is always true.
		/// </summary>
		/// <param name="env"></param>
		/// <returns></returns>
		public override object Evaluate( IExpressionEnvironment env )
		{
			// The sort node carries no value of its own. Its meaning lies in the Lhs and
			// Descending properties that consumers read.
			return true;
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
			// For example, Name with descending set renders as the target text followed by DESC.
			return this.Children[0].ToString() + " " + this.Children[1].ToString();
		}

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

		#endregion Overridden Expression methods

		#region ISortExpression Members

		/// <summary>
		/// The left-hand expression describing the target for the sort.
		/// </summary>
		public IExpression Lhs
		{
			// The sort target must stay first among the children, ahead of the direction literal.
			get { return this.Children[0]; }
		}

		/// <summary>
		/// Gets a value indicating whether or not the defined sort should be ascending (default) or descending.
		/// </summary>
		/// <value>
		/// When this value is set to true, the sort direction should be descending, otherwise the default (ascending) will be used.
		/// </value>
		public bool Descending
		{
			// This reflects the constructor argument and cannot change afterwards.
			get { return _bDescending; }
		}

		#endregion
	}
}
