using System;
using System.Linq;
using System.Reflection;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Base of the operators with two operands. <see cref="CheckTypes"/> picks the method that implements the
    /// operator for the operand types: the <see cref="OperatorName"/> method of a non-primitive operand type, else
    /// one of the class's static <c>PrimitiveOperator</c> overloads (two primitive types promoted to their common
    /// type first), else its <c>DefPrimitiveOperator</c>.
    /// </summary>
    public abstract class BinaryOperatorExpression : Expression, IBinaryOperatorExpression
    {
        private const string PrimitiveOperatorName = "PrimitiveOperator";
        private const string DefaultOperatorName = "DefPrimitiveOperator";

        protected MethodInfo _oOperatorMethod;
        protected Type _oLhsType;
        protected Type _oRhsType;
        protected IFastMethodInvoker _oMethodInvoker;

        protected BinaryOperatorExpression(IExpression lhs, IExpression rhs, int startLine, int startChar, int endLine, int endChar)
            : base(startLine, startChar, endLine, endChar)
        {
            Children.Add(lhs);
            Children.Add(rhs);
        }

        public IExpression Lhs
        {
            get { return Children[0]; }
        }

        public IExpression Rhs
        {
            get { return Children[1]; }
        }

        /// <summary>
        /// The name of the operator method that a type may declare, such as <c>op_Addition</c>; null for none.
        /// </summary>
        protected virtual string OperatorName
        {
            get { return null; }
        }

        /// <summary>
        /// The operator as error messages name it.
        /// </summary>
        protected virtual string FriendlyOperatorName
        {
            get { return "'" + (OperatorName ?? GetType().Name) + "'"; }
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            Type lhsType = Underlying(Lhs.CheckTypes(env));
            Type rhsType = Underlying(Rhs.CheckTypes(env));

            MethodInfo method = FindOperator(lhsType, rhsType);
            if (method == null)
                throw new ExpressionTypeException(
                    "The operator " + FriendlyOperatorName + " cannot be applied to operands of type '" + lhsType.FullName + "' and '" + rhsType.FullName + "'.", this);

            ParameterInfo[] parameters = method.GetParameters();
            _oOperatorMethod = method;
            _oLhsType = Underlying(parameters[0].ParameterType);
            _oRhsType = Underlying(parameters[1].ParameterType);
            _oMethodInvoker = null;
            return method.ReturnType;
        }

        /// <summary>
        /// Evaluates both operands, converts the values that are not null to the operator's parameter types and
        /// calls the operator.
        /// </summary>
        public override object Evaluate(IExpressionEnvironment env)
        {
            if (_oOperatorMethod == null)
                CheckTypes(env);

            object lhs = Lhs.Evaluate(env);
            object rhs = Rhs.Evaluate(env);
            if (lhs != null)
                lhs = CustomBinder.Current.ChangeType(lhs, _oLhsType);
            if (rhs != null)
                rhs = CustomBinder.Current.ChangeType(rhs, _oRhsType);

            if (_oMethodInvoker == null)
                _oMethodInvoker = FastMethodInvokerFactory.GetFastMethodInvoker(_oOperatorMethod);
            return _oMethodInvoker.Invoke(null, new object[] { lhs, rhs });
        }

        /// <summary>
        /// <c>Nullable&lt;T&gt;</c> read as T.
        /// </summary>
        protected static Type Underlying(Type type)
        {
            return Nullable.GetUnderlyingType(type) ?? type;
        }

        private MethodInfo FindOperator(Type lhsType, Type rhsType)
        {
            Type[] operandTypes = { lhsType, rhsType };
            if (OperatorName != null)
            {
                foreach (Type type in operandTypes.Where(t => !t.IsPrimitive))
                {
                    MethodInfo method = Select(type.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name == OperatorName), operandTypes);
                    if (method != null)
                        return method;
                }
            }

            if (lhsType.IsPrimitive && rhsType.IsPrimitive)
            {
                Type common = CustomBinder.FindCommonType(lhsType, rhsType);
                if (common != null && common.IsValueType)
                    operandTypes = new[] { typeof(Nullable<>).MakeGenericType(common), typeof(Nullable<>).MakeGenericType(common) };
            }

            return Select(GetType().GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name == PrimitiveOperatorName), operandTypes)
                ?? GetType().GetMethod(DefaultOperatorName, BindingFlags.Public | BindingFlags.Static);
        }

        private static MethodInfo Select(System.Collections.Generic.IEnumerable<MethodInfo> candidates, Type[] types)
        {
            MethodBase[] match = candidates.Cast<MethodBase>().ToArray();
            if (match.Length == 0)
                return null;
            try
            {
                return (MethodInfo)CustomBinder.Current.SelectMethod(BindingFlags.Public | BindingFlags.Static, match, types, null);
            }
            catch (AmbiguousMatchException)
            {
                return null;
            }
        }
    }
}
