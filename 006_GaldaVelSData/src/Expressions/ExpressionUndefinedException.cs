using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// An expression names a field, function or member that does not exist.
    /// </summary>
    [Serializable]
    public class ExpressionUndefinedException : Exception
    {
        public ExpressionUndefinedException(string message, IExpression expression)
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
