/*
 * A list of expressions that type-checks, evaluates or resets its members in list order. Each
 * array result has one entry per member at the same index. The static forms accept any
 * IExpressions and run the loops, and the instance forms pass this list to them.
 */
using System;
using System.Collections.Generic;
using GaldaVel.SData.Expressions.Exceptions;

namespace GaldaVel.SData.Expressions
{
    public class Expressions : List<IExpression>, IExpressions
    {
        #region Operations

        public Type[] CheckTypes(IExpressionEnvironment env)
        {
            return CheckTypes(this, env);
        }

        public static Type[] CheckTypes(IExpressions expressions, IExpressionEnvironment env)
        {
            // An empty list gives an empty array. The first member that throws stops the loop, and
            // later members are not processed.
            Type[] types = new Type[expressions.Count];
            for (int i = 0; i < types.Length; i++)
                types[i] = expressions[i].CheckTypes(env);
            return types;
        }

        public object[] Evaluate(IExpressionEnvironment env)
        {
            return Evaluate(this, env);
        }

        public static object[] Evaluate(IExpressions expressions, IExpressionEnvironment env)
        {
            object[] values = new object[expressions.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = expressions[i].Evaluate(env);
            return values;
        }

        public void Reset()
        {
            Reset(this);
        }

        public static void Reset(IExpressions expressions)
        {
            // Resets each member, with no result collected.
            foreach (IExpression expression in expressions)
                expression.Reset();
        }

        #endregion Operations
    }
}
