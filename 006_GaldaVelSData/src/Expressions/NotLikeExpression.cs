/*
 * Negated pattern match. Evaluate evaluates both operands and inverts LikeExpression.Matches on
 * their values. CheckTypes only runs each operand's own check, discards the types, and reports
 * bool, so no operand type is rejected at this level.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// The negation of <see cref="LikeExpression"/>: true when the text does not match the pattern.
    /// </summary>
    public class NotLikeExpression : BinaryOperatorExpression, INotLikeExpression
    {
        public NotLikeExpression(IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar)
            : base(lhs, rhs, startLine, startChar, endLine, endChar)
        {
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            // Both checks run so that errors inside either operand are still raised; the operand
            // types themselves are not compared.
            Lhs.CheckTypes(env);
            Rhs.CheckTypes(env);
            return typeof(bool);
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            // Lhs is evaluated before Rhs, and both are always evaluated.
            return !LikeExpression.Matches(Lhs.Evaluate(env), Rhs.Evaluate(env));
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        public override string ToString()
        {
            return OperandText(Lhs, 3) + " not like " + OperandText(Rhs, 5);
        }
    }
}
