/*
 * Greater-than node that supplies the op_GreaterThan method name, the display text and static
 * PrimitiveOperator overloads. The nullable overloads give false whenever either side is null. The
 * IComparable overload instead ranks any non-null left side above a null right side.
 */
using System;
using GaldaVel.SData.Expressions.Exceptions;

namespace GaldaVel.SData.Expressions
{
    public class GreaterThanExpression : ComparisonOperatorExpression, IGreaterThanExpression
    {
        public GreaterThanExpression(IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar)
            : base(lhs, rhs, startLine, startChar, endLine, endChar)
        {
        }

        public GreaterThanExpression(IExpression lhs, IExpression rhs)
            : this(lhs, rhs, 0, 0, 0, 0)
        {
        }

        protected override string OperatorName => "op_GreaterThan";

        protected override string FriendlyOperatorName => "'>'";

        #region Prefab Operator Methods

        public static bool PrimitiveOperator(IComparable lhs, object rhs)
        {
            // Two nulls and a null left side both give false, and a null right side gives true;
            // otherwise lhs.CompareTo(rhs) decides.
            if (lhs == null && rhs == null)
                return false;
            if (lhs == null)
                return false;
            if (rhs == null)
                return true;

            return lhs.CompareTo(rhs) > 0;
        }

        public static bool PrimitiveOperator(int? lhs, int? rhs)
        {
            // The HasValue checks make any null give false. The ?? 0 only lets the comparison run:
            // 5 > null is false and 0 > -1 is true.
            return (lhs ?? 0) > (rhs ?? 0) && lhs.HasValue && rhs.HasValue;
        }

        public static bool PrimitiveOperator(double? lhs, double? rhs)
        {
            return (lhs ?? 0) > (rhs ?? 0) && lhs.HasValue && rhs.HasValue;
        }

        public static bool PrimitiveOperator(TimeSpan lhs, double? rhs)
        {
            // Only whole days count: a 36-hour span against 1.5 compares 1 > 1.5, which is false.
            // A null right side gives false.
            return lhs.Days > (rhs ?? 0) && rhs.HasValue;
        }

        public static bool PrimitiveOperator(TimeSpan lhs, int? rhs)
        {
            return lhs.Days > (rhs ?? 0) && rhs.HasValue;
        }

        #endregion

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

        public override string ToString()
        {
            // Written with the keyword "gt".
            return this.Lhs.ToString() + " gt " + this.Rhs.ToString();
        }
    }
}
