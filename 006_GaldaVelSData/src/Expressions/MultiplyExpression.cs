/*
 * Multiplies two operands. It supplies op_Multiply and 'mul' to the base class through
 * OperatorName and FriendlyOperatorName. The static PrimitiveOperator overloads cover each pairing
 * of int and double and pass null through: a null on either side gives null, int times int stays
 * int, and any double operand makes the result double.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Multiplication.
    /// </summary>
    public class MultiplyExpression : BinaryOperatorExpression, IMultiplyExpression
    {
        public MultiplyExpression(IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar)
            : base(lhs, rhs, startLine, startChar, endLine, endChar)
        {
        }

        public MultiplyExpression(IExpression lhs, IExpression rhs)
            : this(lhs, rhs, 0, 0, 0, 0)
        {
        }

        protected override string OperatorName => "op_Multiply";

        protected override string FriendlyOperatorName => "'mul'";

        #region Prefab Operator Methods

        public static int? PrimitiveOperator(int? lhs, int? rhs)
        {
            // Either operand missing means no product, for example 6 and null give null, while 6
            // and 7 give 42.
            if (!lhs.HasValue || !rhs.HasValue)
                return null;
            return lhs.Value * rhs.Value;
        }

        public static double? PrimitiveOperator(int? lhs, double? rhs)
        {
            // The int is widened to double before multiplying, so 3 and 0.5 give 1.5.
            if (!lhs.HasValue || !rhs.HasValue)
                return null;
            return lhs.Value * rhs.Value;
        }

        public static double? PrimitiveOperator(double? lhs, int? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue)
                return null;
            return lhs.Value * rhs.Value;
        }

        public static double? PrimitiveOperator(double? lhs, double? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue)
                return null;
            return lhs.Value * rhs.Value;
        }

        #endregion

        #region Visitation

        /// <summary>
        /// When OnVisiting returns false the children are skipped, but OnVisited is still called
        /// for this node.
        /// </summary>
        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        #endregion Visitation

        public override string ToString()
        {
            // Each operand is written with its own ToString around 'mul', so 2 and 3 give "2 mul
            // 3".
            return Lhs.ToString() + " mul " + Rhs.ToString();
        }
    }
}
