using System;
using System.CodeDom.Compiler;
using GaldaVel.SData.Expressions.Support;

namespace GaldaVel.SData.Expressions
{
	/// <summary>
	/// Represents a 'Parentheses' grouping expression that evaluates to its child. Implicit parentheses can be added to an
	/// expression to avoid confusion when determining the order of evaluation.
	/// </summary>
	public class ParenthesesExpression : UnaryOperatorExpression, IParenthesesExpression
	{
		/// <summary>
		/// Creates a new instance of the <see cref="ParenthesesExpression"/> class.
		/// </summary>
		/// <param name="child">Inner expression grouped by the parentheses.</param>
		/// <param name="startLine">The starting line number of the range of characters that comprise the expression.</param>
		/// <param name="startChar">The starting character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		/// <param name="endLine">The ending line number of the range of characters that comprise the expression.</param>
		/// <param name="endChar">The ending character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		public ParenthesesExpression( IExpression child, int startLine, int startChar, int endLine, int endChar ) : base( child, startLine, startChar, endLine, endChar )
		{
		}

		#region Public methods

		/// <summary>
		/// Evaluates the given expression and returns the value.
		/// </summary>
		/// <param name="env"></param>
		/// <returns></returns>
		public override object Evaluate( IExpressionEnvironment env )
		{
			// Grouping adds no behaviour of its own, so the value is exactly the operand's value,
			// including null.
			return Operand.Evaluate( env );
		}

		/// <summary>
		/// Checks the argument and expression types and ensures they are compatible on an operator-by-operator
		/// basis.
		/// </summary>
		/// <param name="env">A <see cref="IExpressionEnvironment"/> containing parameter and bind variable values.</param>
		/// <returns></returns>
		public override Type CheckTypes( IExpressionEnvironment env )
		{
			// The grouped expression has the same static type as its operand, so type checking
			// passes straight through.
			return Operand.CheckTypes( env );
		}

		#endregion Public methods

		#region Overridden Expression methods

		/// <summary>
		/// This implements the <see cref="IVisitable"/> interface by causing double-dispatch against the given <see cref="ExpressionVisitor"/> parameter.
		/// </summary>
		/// <param name="visitor">The visitor to accept.</param>
		protected override void AcceptCore(ExpressionVisitor visitor)
		{
			// Children are visited only when the visitor agrees to descend. OnVisited is still
			// called either way, so every OnVisiting is paired with an OnVisited.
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
			// The brackets are written back out so that the rendered text keeps the grouping and
			// the order of evaluation.
			return "(" + this.Operand.ToString() + ")";
		}

		#endregion Overridden Expression methods
	}
}
