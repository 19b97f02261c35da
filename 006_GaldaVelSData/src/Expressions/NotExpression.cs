/*
 * Logical negation of a Boolean operand. CheckTypes requires a Boolean operand through
 * CheckBoolean and reports bool. Evaluate inverts IsTrue of the operand's value.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Logical not of a Boolean operand.
    /// </summary>
    public class NotExpression : UnaryOperatorExpression, INotExpression
    {
        public NotExpression(IExpression operand, int startLine, int startChar, int endLine, int endChar)
            : base(operand, startLine, startChar, endLine, endChar)
        {
        }

        public NotExpression(IExpression operand)
            : this(operand, 0, 0, 0, 0)
        {
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            // The operand's type is only checked; the result type is bool in every accepted case.
            CheckBoolean("'not'", Operand.CheckTypes(env));
            return typeof(bool);
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            // Always yields a bool, the inverse of IsTrue on the operand's evaluated value.
            return !IsTrue(Operand.Evaluate(env));
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        public override string ToString()
        {
            return "not " + OperandText(Operand, 10);
        }
    }
}
