/*
 * Calls a function looked up in the environment by name and by the types of its argument
 * expressions. The arguments are stored both as children for visitors and in an Expressions list
 * used for type checking and evaluation. CheckTypes type-checks the arguments, then resolves and
 * caches the matching overload for that environment. It also asks the function for its return type
 * and confirms that each field the function requires exists. Evaluate resolves again when the
 * cache is empty or the environment changed, then invokes the function. Reset and State are passed
 * on to the resolved function.
 */
using System;
using System.Text;
using GaldaVel.SData.Expressions.Exceptions;

namespace GaldaVel.SData.Expressions
{
    public class FunctionAccessExpression : Expression, IFunctionExpression
    {
        #region Attributes

        string _strFunctionName;
        IFunction _oFunction;
        IExpressionEnvironment _oEnvironment;
        Expressions _oParameters;

        #endregion Attributes

        public FunctionAccessExpression(string name, IExpression[] parameters, int startLine, int startChar, int endLine, int endChar)
            : base(startLine, startChar, endLine, endChar)
        {
            _strFunctionName = name;
            // Created even when parameters is null, so a call with no arguments has an empty list.
            _oParameters = new Expressions();
            if (parameters != null)
                foreach (IExpression parameter in parameters)
                {
                    Children.Add(parameter);
                    _oParameters.Add(parameter);
                }
        }

        #region Event Dispatchers

        public override object Evaluate(IExpressionEnvironment env)
        {
            // The cache test is the same as in FieldExpression: a missing function or a different
            // environment object triggers a new lookup.
            if (_oFunction == null || (_oEnvironment != env))
                CheckTypes(env);

            object[] parameters = null;
            if (_oParameters != null)
            {
                // In raw mode the function receives the unevaluated IExpression objects and
                // decides itself whether and when to evaluate them. Otherwise every argument is
                // evaluated first, left to right.
                if (_oFunction.RawExpressionParameters)
                {
                    parameters = new object[_oParameters.Count];
                    for (int i = 0; i < parameters.Length; i++)
                        parameters[i] = _oParameters[i];
                }

                else
                    parameters = _oParameters.Evaluate(env);
            }

            try
            {
                return _oFunction.Invoke(env, parameters);
            }
            catch (Exception e)
            {
                // Any exception from the function, including ones unrelated to types, is rethrown
                // as ExpressionTypeException carrying only its message.
                throw new ExpressionTypeException(e.Message, this);
            }
        }

        #endregion Event Dispatchers

        #region Operations

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            Type[] types;
            // The arguments are type-checked before the function is looked up, so a bad argument
            // throws its own error first.
            if (_oParameters != null)
                types = _oParameters.CheckTypes(env);
            else
                types = new Type[0];

            try
            {
                // The cached overload is kept while the environment reference is the same, even
                // though the argument types were just recomputed.
                if (_oFunction == null || (_oEnvironment != env))
                {
                    _oFunction = env.Functions[FunctionName, types];
                    _oEnvironment = env;
                }
            }
            catch (Exception e)
            {
                // This tells wrong argument types apart from an unknown name. If any function with
                // this name exists, the error is a missing overload. Otherwise the lookup's own
                // message is reported as undefined.
                if (env.Functions[FunctionName].Length > 0)
                    throw new ExpressionTypeException("No matching overload for function '" + FunctionName + "' exists.", this);
                else
                    throw new ExpressionUndefinedException(e.Message, this);
            }

            Type returnType;
            try
            {
                returnType = _oFunction.CheckTypes(types);
            }
            catch (Exception e)
            {
                throw new ExpressionTypeException(e.Message, this);
            }

            // Required fields are checked against env.Fields on every CheckTypes, after the return
            // type is known.
            foreach (string field in _oFunction.RequiredFields)
                if (!env.Fields.Contains(field))
                    throw new ExpressionUndefinedException("Field '" + field + "' required by function '" + FunctionName + "' does not exist.", this);

            return returnType;
        }

        public override void Reset()
        {
            // Resets the resolved function first, then the node itself through the base class.
            if (_oFunction != null)
                _oFunction.Reset();
            base.Reset();
        }

        #endregion Operations

        #region Properties

        public override object State
        {
            get
            {
                // Reads null until a function is resolved. A value set before resolution is
                // dropped.
                if (_oFunction == null)
                    return null;
                return _oFunction.State;
            }
            set
            {
                if (_oFunction != null)
                    _oFunction.State = value;
            }
        }

        public string FunctionName
        {
            get { return _strFunctionName; }
        }

        public ISchemaDetails GetSchemaDetails(IExpressionEnvironment env)
        {
            // Resolves only when nothing is cached. Unlike Evaluate, a different environment does
            // not cause a new lookup here.
            if (_oFunction == null)
                this.CheckTypes(env);
            if (_oFunction != null)
                return _oFunction.SchemaDetails;
            return null;
        }

        #endregion Properties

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

        #region Overrides of Object

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(FunctionName);
            sb.Append("(");
            // The flag puts ", " before every argument after the first, giving for example f(a,
            // b).
            bool first = false;
            foreach (IExpression parameter in _oParameters)
            {
                if (first)
                    sb.Append(", ");
                else
                    first = true;

                sb.Append(parameter.ToString());
            }
            sb.Append(")");

            return sb.ToString();
        }

        #endregion Overrides of Object
    }
}
