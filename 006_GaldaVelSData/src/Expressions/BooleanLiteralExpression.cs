/*
 * Literal node for a Boolean written in filter text.
 */
namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// <c>true</c> or <c>false</c>, in any case.
    /// </summary>
    public class BooleanLiteralExpression : LiteralExpression
    {
        /// <summary>
        /// bool.Parse accepts true or false in any case, with surrounding white space, and throws
        /// FormatException on any other text.
        /// </summary>
        public BooleanLiteralExpression(string value, int startLine, int startChar, int endLine, int endChar)
            : base(bool.Parse(value), startLine, startChar, endLine, endChar)
        {
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }
    }
}
