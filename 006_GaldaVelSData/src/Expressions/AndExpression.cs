/*
 * Logical and node: both operands must type-check as Boolean, evaluation yields true only when
 * both values are Boolean true, and ToString writes the operands around 'and' with brackets where
 * precedence needs them.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Logical and of two Boolean operands.
    /// </summary>
    public class AndExpression : BinaryOperatorExpression, IAndExpression
    {
        public AndExpression(IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar)
            : base(lhs, rhs, startLine, startChar, endLine, endChar)
        {
        }

        public AndExpression(IExpression lhs, IExpression rhs)
            : this(lhs, rhs, 0, 0, 0, 0)
        {
        }

        protected override string FriendlyOperatorName => "'and'";

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            // Replaces the base operator lookup: no operator method is picked, and anything but
            // bool or bool? on either side throws ExpressionTypeException.
            CheckBoolean(FriendlyOperatorName, Lhs.CheckTypes(env), Rhs.CheckTypes(env));
            return typeof(bool);
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            // The right operand is evaluated only when the left is true; null or a non-Boolean
            // value counts as false.
            return IsTrue(Lhs.Evaluate(env)) && IsTrue(Rhs.Evaluate(env));
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        public override string ToString()
        {
            // At level 2, an or operand is bracketed on either side and an and on the right only:
            // (a and b) and c prints as a and b and c.
            return BinaryText(Lhs, "and", Rhs, GetLevel(this));
        }
    }
}
