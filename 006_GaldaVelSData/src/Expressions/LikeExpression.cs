/*
 * Holds a 'like' node. Type checking only checks both operands and always reports bool. Evaluation
 * turns the pattern's text into an anchored, case-insensitive regular expression and tests the
 * value's text against it.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Pattern match of the operands' text: '%' stands for any run of characters, every other character for
    /// itself, case ignored. A null operand does not match.
    /// </summary>
    public class LikeExpression : BinaryOperatorExpression, ILikeExpression
    {
        public LikeExpression(IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar)
            : base(lhs, rhs, startLine, startChar, endLine, endChar)
        {
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            Lhs.CheckTypes(env);
            Rhs.CheckTypes(env);
            return typeof(bool);
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            // Both operands are evaluated before matching, even when one is null.
            return Matches(Lhs.Evaluate(env), Rhs.Evaluate(env));
        }

        internal static bool Matches(object value, object pattern)
        {
            // A null on either side is false before any regex work.
            if (value == null || pattern == null)
                return false;

            StringBuilder regex = new StringBuilder("^");
            // Each piece between '%' signs is escaped so regex characters match literally, and
            // each is followed by ".*". For "ab%c" the pieces are "ab" and "c", which gives
            // "^ab.*c.*".
            foreach (string part in pattern.ToString().Split('%'))
                regex.Append(Regex.Escape(part)).Append(".*");
            // Drops the ".*" after the last piece. "^ab.*c.*" becomes "^ab.*c$". The pattern "%"
            // becomes "^.*$" and matches anything, while an empty pattern becomes "^$" and matches
            // only empty text.
            regex.Length -= 2;
            regex.Append("$");
            // Singleline lets ".*" span line breaks. Non-string operands are matched by their
            // ToString text.
            return Regex.IsMatch(value.ToString(), regex.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        public override string ToString()
        {
            return OperandText(Lhs, 3) + " like " + OperandText(Rhs, 5);
        }
    }
}
