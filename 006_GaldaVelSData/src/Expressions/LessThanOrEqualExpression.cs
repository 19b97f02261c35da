/*
 * Holds a '<=' node over two operands. It gives ComparisonOperatorExpression the CLR operator name
 * and the quoted symbol for messages. Its static PrimitiveOperator overloads give the built-in
 * answers for comparable values, nullable integers and doubles, and day spans against numbers. As
 * with the other comparisons, a null number yields false in the numeric overloads.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Less-than-or-equal comparison.
    /// </summary>
    public class LessThanOrEqualExpression : ComparisonOperatorExpression, ILessThanOrEqualExpression
    {
        public LessThanOrEqualExpression(IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar)
            : base(lhs, rhs, startLine, startChar, endLine, endChar)
        {
        }

        public LessThanOrEqualExpression(IExpression lhs, IExpression rhs)
            : this(lhs, rhs, 0, 0, 0, 0)
        {
        }

        protected override string OperatorName => "op_LessThanOrEqual";

        protected override string FriendlyOperatorName => "'<='";

        #region Prefab Operator Methods

        /// <summary>
        /// With nulls: a null lhs is &lt;= anything, null included, and a non-null lhs is never
        /// &lt;= null. Otherwise the lhs's CompareTo decides.
        /// </summary>
        public static bool PrimitiveOperator(IComparable lhs, object rhs)
        {
            // Null sorts below everything.
            if (lhs == null || rhs == null)
                return lhs == null;

            return lhs.CompareTo(rhs) <= 0;
        }

        public static bool PrimitiveOperator(int? lhs, int? rhs)
        {
            // Both sides must have values. null <= null compares 0 <= 0, which is true, but the
            // result is false.
            return (lhs ?? 0) <= (rhs ?? 0) && lhs.HasValue && rhs.HasValue;
        }

        public static bool PrimitiveOperator(double? lhs, double? rhs)
        {
            return (lhs ?? 0) <= (rhs ?? 0) && lhs.HasValue && rhs.HasValue;
        }

        /// <summary>
        /// Days drops the part of a day that is left over. A span of 47 hours has Days = 1, so it
        /// is &lt;= 1 even though it is almost two days.
        /// </summary>
        public static bool PrimitiveOperator(TimeSpan lhs, double? rhs)
        {
            // Only whole days count; a null limit is false.
            return lhs.Days <= (rhs ?? 0) && rhs.HasValue;
        }

        public static bool PrimitiveOperator(TimeSpan lhs, int? rhs)
        {
            return lhs.Days <= (rhs ?? 0) && rhs.HasValue;
        }

        #endregion

        #region Visitation

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            // OnVisiting can prevent the children from being visited, while OnVisited still runs
            // afterwards.
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        #endregion Visitation

        public override string ToString()
        {
            // Written with the "le" word.
            return BinaryText(Lhs, "le", Rhs, GetLevel(this));
        }
    }
}
