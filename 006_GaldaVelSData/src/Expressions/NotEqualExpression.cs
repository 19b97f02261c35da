/*
 * Implements inequality by holding an EqualsExpression over the same two operands and inverting
 * it. Type checking is delegated to it unchanged, and evaluation negates the truth of its result.
 * The operands also go to the base class, so visitation and ToString walk this node's own children
 * and never the inner equality.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Inequality: the negation of <see cref="EqualsExpression"/> for the same operands.
    /// </summary>
    public class NotEqualExpression : ComparisonOperatorExpression, IInequalityExpression
    {
        private readonly EqualsExpression _oEquals;

        public NotEqualExpression(IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar)
            : base(lhs, rhs, startLine, startChar, endLine, endChar)
        {
            // Built with the same operands and span, so its type errors point at the same source
            // position as this node.
            _oEquals = new EqualsExpression(lhs, rhs, startLine, startChar, endLine, endChar);
        }

        public NotEqualExpression(IExpression lhs, IExpression rhs)
            : this(lhs, rhs, 0, 0, 0, 0)
        {
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            return _oEquals.CheckTypes(env);
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            // The result is always a bool: the inverse of what IsTrue makes of the equality's
            // result.
            return !IsTrue(_oEquals.Evaluate(env));
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        public override string ToString()
        {
            return BinaryText(Lhs, "ne", Rhs, GetLevel(this));
        }
    }
}
