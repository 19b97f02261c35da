/*
 * Negates a numeric operand. CheckTypes accepts int, double or their nullable forms and returns
 * the operand's type unchanged, so an int? operand stays int?. Evaluate flips the sign of the
 * value at run time and lets null through. A value of any other type raises
 * ExpressionTypeException naming that type.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Unary minus of an Int32 or Double; null stays null.
    /// </summary>
    public class NegationExpression : UnaryOperatorExpression, INegationExpression
    {
        public NegationExpression(IExpression operand, int startLine, int startChar, int endLine, int endChar)
            : base(operand, startLine, startChar, endLine, endChar)
        {
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            Type type = Operand.CheckTypes(env);
            // Unwrapping the nullable lets int? and double? pass the same test as int and double;
            // the type returned is still the original one.
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying != typeof(int) && underlying != typeof(double))
                throw new ExpressionTypeException("The operator '-' cannot be applied to an operand of type '" + type.FullName + "'.", this);
            return type;
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            object value = Operand.Evaluate(env);
            // For example 5 gives -5 and 2.5 gives -2.5, each boxed in its own type.
            if (value is int)
                return -(int)value;
            if (value is double)
                return -(double)value;
            // A null operand value gives null rather than an error; only a non-null value of
            // another type reaches the throw.
            if (value == null)
                return null;
            throw new ExpressionTypeException("The operator '-' cannot be applied to a value of type '" + value.GetType().FullName + "'.", this);
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        public override string ToString()
        {
            return "-" + OperandText(Operand, 9);
        }
    }
}
