/*
 * Turns date literal text, wrapped in one leading and one trailing character, into a DateTime that
 * becomes the literal's value, converting it to UTC when the text ends in Z.
 */
using System;
using GaldaVel.SData.Expressions.Exceptions;

namespace GaldaVel.SData.Expressions
{
    public class DateTimeLiteralExpression : LiteralExpression
    {
        /// <summary>
        /// Matched ignoring case, so a trailing lowercase z also selects the UTC branch.
        /// </summary>
        const string UniversalTimeZoneDesignator = "Z";

        public DateTimeLiteralExpression(string value, int startLine, int startChar, int endLine, int endChar)
            : base(null, startLine, startChar, endLine, endChar)
        {
            // strip off the enclosing @ characters
            var dateString = value.Substring(1, value.Length - 2);
            // Text shorter than two characters makes Substring throw, and text DateTime.Parse
            // cannot read makes Parse throw.
            if (dateString.EndsWith(UniversalTimeZoneDesignator, StringComparison.InvariantCultureIgnoreCase))
            {
                // return an UTC data but removing the offset
                _oValue = DateTime.Parse(value.Substring(1, value.Length - 2)).ToUniversalTime();
            }
            else
            {
                _oValue = DateTime.Parse(value.Substring(1, value.Length - 2));
            }
        }

        #region Visitation

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this))
            {
                if (ChildrenCount > 0)
                {
                    AcceptChildren(visitor, Children);
                }
            }
            visitor.OnVisited(this);
        }

        #endregion Visitation
    }
}
