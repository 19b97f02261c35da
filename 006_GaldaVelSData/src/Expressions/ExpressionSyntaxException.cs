using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// The text is not a valid expression; <see cref="Line"/> and <see cref="Column"/> say where.
    /// </summary>
    [Serializable]
    public class ExpressionSyntaxException : Exception
    {
        public ExpressionSyntaxException(string message, int line, int column)
            : base(message)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; private set; }

        public int Column { get; private set; }
    }
}
