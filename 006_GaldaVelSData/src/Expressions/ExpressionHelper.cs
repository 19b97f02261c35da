namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Helpers over <see cref="ExpressionLibrary"/>.
    /// </summary>
    public static class ExpressionHelper
    {
        /// <summary>
        /// Parses filter text into one expression tree.
        /// </summary>
        public static IExpression Parse(string text)
        {
            return ExpressionLibrary.Parse(text);
        }
    }
}
