using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Base of the comparison operators: the operator is picked as for any binary operator, and the result is
    /// Boolean.
    /// </summary>
    public abstract class ComparisonOperatorExpression : BinaryOperatorExpression
    {
        /// <summary>
        /// The tolerance within which two doubles are equal.
        /// </summary>
        protected const double _dSmallValue = 1e-9;

        protected ComparisonOperatorExpression(IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar)
            : base(lhs, rhs, startLine, startChar, endLine, endChar)
        {
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            base.CheckTypes(env);
            return typeof(bool);
        }
    }
}
