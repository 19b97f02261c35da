/*
 * Holds a subtraction node. It gives BinaryOperatorExpression the CLR operator name and the quoted
 * symbol. Its PrimitiveOperator overloads define built-in subtraction. Two integers give an
 * integer, any double makes the result a double, and a null number makes the result null. A number
 * taken from a date is a count of days, and a null number there leaves the date as it is.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Subtraction; a number taken from a date counts as days.
    /// </summary>
    public class MinusExpression : BinaryOperatorExpression, IMinusExpression
    {
        public MinusExpression(IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar)
            : base(lhs, rhs, startLine, startChar, endLine, endChar)
        {
        }

        public MinusExpression(IExpression lhs, IExpression rhs)
            : this(lhs, rhs, 0, 0, 0, 0)
        {
        }

        protected override string OperatorName => "op_Subtraction";

        protected override string FriendlyOperatorName => "'-'";

        #region Prefab Operator Methods

        public static int? PrimitiveOperator(int? lhs, int? rhs)
        {
            // A null on either side gives null rather than a number.
            if (!lhs.HasValue || !rhs.HasValue)
                return null;
            return lhs.Value - rhs.Value;
        }

        public static double? PrimitiveOperator(int? lhs, double? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue)
                return null;
            // The int is widened to double. For example, 5 - 1.5 gives 3.5.
            return lhs.Value - rhs.Value;
        }

        public static double? PrimitiveOperator(double? lhs, int? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue)
                return null;
            return lhs.Value - rhs.Value;
        }

        public static double? PrimitiveOperator(double? lhs, double? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue)
                return null;
            return lhs.Value - rhs.Value;
        }

        public static DateTime PrimitiveOperator(DateTime lhs, double? rhs)
        {
            // A number taken from a date counts as days; a null offset leaves the date unchanged.
            return lhs - TimeSpan.FromDays(rhs ?? 0);
        }

        public static DateTime PrimitiveOperator(DateTime lhs, int? rhs)
        {
            // A whole number of days. 3 gives the same time three days earlier, and a negative
            // count moves the date forward.
            return lhs.AddDays(-(rhs ?? 0));
        }

        #endregion

        #region Visitation

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            // If OnVisiting answers false, the children are not visited, but OnVisited is still
            // called.
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        #endregion Visitation

        public override string ToString()
        {
            // Writes the operands' own text around " - ", without adding parentheses here.
            return Lhs.ToString() + " - " + Rhs.ToString();
        }
    }
}
