/*
 * Division operator node. It inherits operand handling from BinaryOperatorExpression and supplies
 * the operator method name and display text. It also provides static PrimitiveOperator overloads
 * for nullable ints and doubles, and for a TimeSpan or DateTime divided by a number. Every
 * overload reads the current thread's quirks flags: when DivByZeroIsZero is set, a zero or null
 * divisor gives zero instead of ordinary division.
 */
using System;
using GaldaVel.SData.Expressions.Exceptions;

namespace GaldaVel.SData.Expressions
{
    public class DivideExpression : BinaryOperatorExpression, IDivideExpression
    {
        public DivideExpression(IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar)
            : base(lhs, rhs, startLine, startChar, endLine, endChar)
        {
        }

        protected override string OperatorName => "op_Division";

        protected override string FriendlyOperatorName => "'/'";

        #region Primitive Operator Methods

        /// <summary>
        /// Without the flag, a zero divisor throws DivideByZeroException and a null operand yields
        /// null through lifted division. Integer division truncates: 7 / 2 gives 3.
        /// </summary>
        public static int? PrimitiveOperator(int? lhs, int? rhs)
        {
            return ((rhs ?? 0) == 0 && (ExpressionLibrary.QuirksProcessing & QuirksProcessing.DivByZeroIsZero) != 0 ? 0 : lhs / rhs);
        }

        public static double? PrimitiveOperator(int? lhs, double? rhs)
        {
            // Without the flag, double division by zero gives infinity or NaN instead of throwing.
            return ((rhs ?? 0.0) == 0.0 && (ExpressionLibrary.QuirksProcessing & QuirksProcessing.DivByZeroIsZero) != 0 ? 0.0 : lhs / rhs);
        }

        public static double? PrimitiveOperator(double? lhs, int? rhs)
        {
            return ((rhs ?? 0) == 0 && (ExpressionLibrary.QuirksProcessing & QuirksProcessing.DivByZeroIsZero) != 0 ? 0.0 : lhs / rhs);
        }

        public static double? PrimitiveOperator(double? lhs, double? rhs)
        {
            return ((rhs ?? 0.0) == 0.0 && (ExpressionLibrary.QuirksProcessing & QuirksProcessing.DivByZeroIsZero) != 0 ? 0.0 : lhs / rhs);
        }

        public static double PrimitiveOperator(TimeSpan lhs, double? rhs)
        {
            // Only the whole days of the TimeSpan count: 36 hours / 2.0 becomes 1 / 2.0 = 0.5.
            // Without the flag, a null divisor divides by 0.0.
            return ((rhs ?? 0.0) == 0.0 && (ExpressionLibrary.QuirksProcessing & QuirksProcessing.DivByZeroIsZero) != 0 ? 0.0 : lhs.Days / (rhs ?? 0.0));
        }

        public static double PrimitiveOperator(DateTime lhs, double? rhs)
        {
            // The DateTime's ticks are read as a span since year one, and only its whole days are
            // divided.
            return ((rhs ?? 0.0) == 0.0 && (ExpressionLibrary.QuirksProcessing & QuirksProcessing.DivByZeroIsZero) != 0 ? 0.0 : new TimeSpan(lhs.Ticks).Days / (rhs ?? 0.0));
        }

        public static double PrimitiveOperator(DateTime lhs, int? rhs)
        {
            // This division is integer before widening: 7 days / 2 gives 3. Without the flag, a
            // zero or null divisor throws DivideByZeroException.
            return ((rhs ?? 0) == 0 && (ExpressionLibrary.QuirksProcessing & QuirksProcessing.DivByZeroIsZero) != 0 ? 0 : new TimeSpan(lhs.Ticks).Days / (rhs ?? 0));
        }

        #endregion Primitive Operator Methods

        #region Visitation

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this))
            {
                if (ChildrenCount > 0)
                {
                    AcceptChildren(visitor, this.Children);
                }
            }
            visitor.OnVisited(this);
        }

        #endregion Visitation

        public override string ToString()
        {
            // Written with the keyword "div" instead of the symbol.
            return this.Lhs.ToString() + " div " + this.Rhs.ToString();
        }
    }
}
