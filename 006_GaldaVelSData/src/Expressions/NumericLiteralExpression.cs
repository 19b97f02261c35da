/*
 * Parses a numeric literal's text into the literal's stored value, using the invariant culture so
 * the decimal separator is always '.'. Text without a '.' becomes an int and text with one becomes
 * a double.
 */
using System;
using System.Globalization;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// A number: an Int32 when written without a decimal point, else a Double.
    /// </summary>
    public class NumericLiteralExpression : LiteralExpression
    {
        public NumericLiteralExpression(string value, int startLine, int startChar, int endLine, int endChar)
            : base(null, startLine, startChar, endLine, endChar)
        {
            // For example "42" gives int 42 and "42.0" gives double 42.0; whole-number text
            // outside the Int32 range makes int.Parse throw OverflowException.
            if (value.IndexOf('.') < 0)
                _oValue = int.Parse(value, CultureInfo.InvariantCulture);
            else
                _oValue = double.Parse(value, CultureInfo.InvariantCulture);
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }
    }
}
