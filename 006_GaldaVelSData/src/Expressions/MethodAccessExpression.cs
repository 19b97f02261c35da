/*
 * Holds a call of a public instance method by name. Children holds the target first and then the
 * arguments, and the arguments are also kept in their own list. CheckTypes finds the method from
 * the target's checked type and the argument types, and stores it. Evaluate runs CheckTypes first
 * if no method is stored yet. It then converts each argument value to its parameter type and
 * invokes the method through the invoker that rethrows the method's own exceptions.
 */
using System;
using System.Linq;
using System.Reflection;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Calls a public instance method of the target's value with the arguments' values.
    /// </summary>
    public class MethodAccessExpression : Expression, IMethodExpression
    {
        private readonly string _strMethodName;
        /// <summary>
        /// The arguments in call order, without the target. A null argument array leaves this
        /// empty.
        /// </summary>
        private readonly Expressions _oArguments = new Expressions();
        /// <summary>
        /// Null until CheckTypes finds a match. Evaluate reuses it after that.
        /// </summary>
        private MethodInfo _oMethod;

        public MethodAccessExpression(IExpression target, string name, IExpression[] arguments, int startLine, int startChar, int endLine, int endChar)
            : base(startLine, startChar, endLine, endChar)
        {
            _strMethodName = name;
            Children.Add(target);
            if (arguments != null)
            {
                foreach (IExpression argument in arguments)
                {
                    Children.Add(argument);
                    _oArguments.Add(argument);
                }
            }
        }

        public string MethodName
        {
            get { return _strMethodName; }
        }

        private IExpression Target
        {
            get { return Children[0]; }
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            Type targetType = Target.CheckTypes(env);
            Type[] argumentTypes = _oArguments.CheckTypes(env);
            // Names are compared exactly, with case mattering. For a string target and the name
            // "Substring", both public Substring overloads become candidates.
            MethodBase[] candidates = targetType.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == _strMethodName).ToArray<MethodBase>();
            // CustomBinder.Current chooses among the candidates by argument types. No candidates,
            // or no fit, leaves the method null.
            _oMethod = candidates.Length == 0 ? null : (MethodInfo)CustomBinder.Current.SelectMethod(BindingFlags.Public | BindingFlags.Instance, candidates, argumentTypes, null);
            if (_oMethod == null)
                throw new ExpressionUndefinedException("The method '" + _strMethodName + "' of '" + targetType.FullName + "' does not exist for these arguments.", this);
            // This is the method's declared return type, which is typeof(void) for a method that
            // returns nothing.
            return _oMethod.ReturnType;
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            if (_oMethod == null)
                CheckTypes(env);
            object target = Target.Evaluate(env);
            object[] arguments = _oArguments.Evaluate(env);
            ParameterInfo[] parameters = _oMethod.GetParameters();
            // Each value is converted by CustomBinder.Current.ChangeType to the type of the
            // parameter in the same position, so an argument can arrive as a different type than
            // the method declares.
            for (int i = 0; i < arguments.Length; i++)
                arguments[i] = CustomBinder.Current.ChangeType(arguments[i], parameters[i].ParameterType);
            // A new invoker is made on each evaluation. Exceptions thrown by the method arrive
            // unwrapped.
            return FastMethodInvokerFactory.GetFastMethodInvoker(_oMethod).Invoke(target, arguments);
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        public override string ToString()
        {
            // Written as "target.Name(a, b)" from the children's own text.
            return Target + "." + _strMethodName + "(" + string.Join(", ", _oArguments) + ")";
        }
    }
}
