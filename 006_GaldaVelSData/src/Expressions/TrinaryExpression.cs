using System;

namespace GaldaVel.SData.Expressions
{
	/// <summary>
	/// Represents a ternary expression that evaluates an expression and than evaluates
	/// to either the left or right hand target expression, each of varying types, picking the
	/// most common type.
	/// </summary>
	public class TrinaryExpression : Expression, ITrinaryExpression
	{
		/// <summary>
		/// The result type is fixed by the first CheckTypes. Both branches are converted to it, so
		/// either branch yields the same type.
		/// </summary>
		Type _oReturnType = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="TrinaryExpression"/> class.
		/// </summary>
		/// <param name="test">The test expression.</param>
		/// <param name="trueExp">The true test expression.</param>
		/// <param name="falseExp">The false test expression.</param>
		/// <param name="startLine">The starting line number of the range of characters that comprise the expression.</param>
		/// <param name="startChar">The starting character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		/// <param name="endLine">The ending line number of the range of characters that comprise the expression.</param>
		/// <param name="endChar">The ending character (zero based index from beginning of <paramref name="startLine"/> of the range of characters that comprise the expression.</param>
		public TrinaryExpression( IExpression test, IExpression trueExp, IExpression falseExp, int startLine, int startChar, int endLine, int endChar )
			: base( startLine, startChar, endLine, endChar )
		{
			this.Children.Add( test );
			this.Children.Add( trueExp );
			this.Children.Add( falseExp );
		}

		#region Overridden Expression methods

		/// <summary>
		/// Evaluates the given expression and returns the value.
		/// </summary>
		/// <param name="env"></param>
		/// <returns></returns>
		public override object Evaluate( IExpressionEnvironment env )
		{
			// Type checking is run lazily, so _oReturnType is set before any conversion below.
			if ( _oReturnType == null )
				CheckTypes( env );

			// The cast throws if the test evaluates to null at runtime. Only the chosen branch is
			// evaluated.
			bool test = (bool)this.TestExpression.Evaluate( env );
			if ( test )
				return CustomBinder.Current.ChangeType( this.TrueExpression.Evaluate( env ), _oReturnType, null );
			else
				return CustomBinder.Current.ChangeType( this.FalseExpression.Evaluate( env ), _oReturnType, null );
		}

		/// <summary>
		/// Checks the argument and expression types and ensures they are compatible on an operator-by-operator
		/// basis.
		/// </summary>
		/// <param name="env">A <see cref="IExpressionEnvironment"/> containing parameter and bind variable values.</param>
		/// <returns></returns>
		public override Type CheckTypes( IExpressionEnvironment env )
		{
			// first check the types to make sure they are evaluable
			Type testType = this.TestExpression.CheckTypes( env );

			// the test expression must be a boolean
			if ( testType != typeof( Boolean ) )
				throw new ExpressionTypeException( "Only expressions of type 'System.Boolean' can be used in an '?' clause. Supplied expression was of type '" + testType.FullName + "'.", this );

			// now determine the type it will return based on both expressions
			Type trueType = this.TrueExpression.CheckTypes( env );
			// Both branches are checked even though only one runs, so that a common type can be
			// chosen.
			Type falseType = this.FalseExpression.CheckTypes( env );

			// now determine the appropriate type by pushing up the type's hierarchy and making the best fit
			_oReturnType = CustomBinder.FindCommonType( trueType, falseType );

			// A null here means two value types with no primitive promotion, for example int and
			// DateTime.
			if ( _oReturnType == null )
				throw new ExpressionTypeException( "True and false branch expressions are of different types.", this );

			// This return type is also cached for Evaluate.
			return _oReturnType;
		}

		#endregion Overridden Expression methods

		#region Properties

		/// <summary>
		/// Gets the test expression used to decide what the return value should be. If this expression evaluates
		/// to true, then the result of the <see cref="TrueExpression"/> is returned; otherwise the result of
		/// the <see cref="FalseExpression"/> is returned.
		/// </summary>
		/// <value>The test expression.</value>
		public IExpression TestExpression
		{
			// The child order, test then true then false, is fixed by the constructor. These
			// accessors depend on it.
			get { return this.Children[0]; }
		}

		/// <summary>
		/// Gets the actual test expression that, when the <see cref="TestExpression"/> evaluates to true, becomes
		/// the result of this expression.
		/// </summary>
		/// <value>The true expression.</value>
		public IExpression TrueExpression
		{
			get { return this.Children[1]; }
		}

		/// <summary>
		/// Gets the actual test expression that, when the <see cref="TestExpression"/> evaluates to false, becomes
		/// the result of this expression.
		/// </summary>
		/// <value>The false expression.</value>
		public IExpression FalseExpression
		{
			get { return this.Children[2]; }
		}

		#endregion Properties

		#region Overridden Expression methods

		/// <summary>
		/// This implements the <see cref="IVisitable"/> interface by causing double-dispatch against the given <see cref="ExpressionVisitor"/> parameter.
		/// </summary>
		/// <param name="visitor">The visitor to accept.</param>
		protected override void AcceptCore(ExpressionVisitor visitor)
		{
			// The test, true and false children are visited in that order, and only when
			// OnVisiting allows it.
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
			// The rendered text has no brackets, so nested conditionals appear in plain form.
			return this.TestExpression.ToString() + " ? " + this.TrueExpression.ToString() + " : " + this.FalseExpression.ToString();
		}

		#endregion Overridden Expression methods
	}
}
