/*
 * Holds a constant. Its type is the runtime type of the value, or object for null, and evaluating
 * it always returns the same value whatever the environment.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// A constant value.
    /// </summary>
    public class LiteralExpression : Expression, ILiteralExpression
    {
        /// <summary>
        /// Set once by the constructor. It is protected, so derived types can read or replace it.
        /// </summary>
        protected object _oValue;

        public LiteralExpression(object value, int startLine, int startChar, int endLine, int endChar)
            : base(startLine, startChar, endLine, endChar)
        {
            _oValue = value;
        }

        public LiteralExpression(object value)
            : this(value, 0, 0, 0, 0)
        {
        }

        public object Value
        {
            get { return _oValue; }
        }

        /// <summary>
        /// The type of the value; <see cref="object"/> for null.
        /// </summary>
        public Type ValueType
        {
            // Null has no runtime type, so object stands in for it in type checks.
            get { return _oValue == null ? typeof(object) : _oValue.GetType(); }
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            return Value;
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            // The check depends only on the value; the environment is not used.
            return ValueType;
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        public override string ToString()
        {
            // The text comes from ExpressionLibrary.GetLiteralExpression for the value.
            return ExpressionLibrary.GetLiteralExpression(Value);
        }
    }
}
