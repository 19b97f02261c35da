/*
 * Equality comparison node. Evaluate resolves the operator method lazily through CheckTypes,
 * evaluates both sides and settles the null cases itself. It then converts each value to the
 * operand type recorded during type checking and calls the resolved method through a cached fast
 * invoker. The static overloads give equality for ints, nullable ints, doubles within a tolerance,
 * enums and arbitrary objects.
 */
using System;

using GaldaVel.SData.Expressions.Exceptions;

namespace GaldaVel.SData.Expressions
{
    public class EqualsExpression : ComparisonOperatorExpression, IEqualityExpression
    {
        public EqualsExpression(IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar)
            : base(lhs, rhs, startLine, startChar, endLine, endChar)
        {
        }

        public EqualsExpression(IExpression lhs, IExpression rhs)
            : this(lhs, rhs, 0, 0, 0, 0)
        {
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            // A node evaluated without an earlier type check does it now, which fills the operator
            // method and operand types used below.
            if (this._oOperatorMethod == null)
                CheckTypes(env);

            object lhs = Lhs.Evaluate(env);
            object rhs = Rhs.Evaluate(env);

            // Two nulls are equal and one null is unequal. Both cases return before any conversion
            // or method call.
            if (lhs == null && rhs == null)
                return true;

            if (lhs == null && rhs != null)
                return false;

            if (lhs != null && rhs == null)
                return false;

            // The conversion targets come from the most recent CheckTypes.
            lhs = CustomBinder.Current.ChangeType(lhs, this._oLhsType);
            rhs = CustomBinder.Current.ChangeType(rhs, this._oRhsType);

            // The invoker is built once per node and reused on later evaluations.
            if (this._oMethodInvoker == null)
                this._oMethodInvoker = FastMethodInvokerFactory.GetFastMethodInvoker(this._oOperatorMethod);
            return this._oMethodInvoker.Invoke(null, new object[] { lhs, rhs });
        }

        protected override string OperatorName => "op_Equality";

        #region Prefab Operator Methods

        public static bool DefPrimitiveOperator(object lhs, object rhs)
        {
            return Equals(lhs, rhs);
        }

        public static bool PrimitiveOperator(int lhs, int rhs)
        {
            return lhs == rhs;
        }

        public static bool PrimitiveOperator(int? lhs, int? rhs)
        {
            return lhs == rhs;
        }

        public static bool PrimitiveOperator(double lhs, double rhs)
        {
            // Differences below _dSmallValue count as equal, so small rounding errors do not break
            // equality.
            return (Math.Abs(lhs - rhs) < _dSmallValue);
        }

        public static bool PrimitiveOperator(double? lhs, double? rhs)
        {
            // A null is treated as 0 here, so null compared with 0.0 is equal when this overload
            // is called directly.
            return (Math.Abs((lhs ?? 0) - (rhs ?? 0)) < _dSmallValue);
        }

        public static bool PrimitiveOperator(Enum lhs, Enum rhs)
        {
            return lhs.Equals(rhs);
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
            // Written with the keyword "eq".
            return Lhs.ToString() + " eq " + Rhs.ToString();
        }
    }
}
