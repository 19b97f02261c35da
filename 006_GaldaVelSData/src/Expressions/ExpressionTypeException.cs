using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// The types in an expression do not fit together.
    /// </summary>
    [Serializable]
    public class ExpressionTypeException : Exception
    {
        public ExpressionTypeException(string message, IExpression expression)
            : base(message)
        {
            Expression = expression;
        }

        /// <summary>
        /// The node at fault, or null.
        /// </summary>
        public IExpression Expression { get; private set; }
    }
}
