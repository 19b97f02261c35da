using System;
using System.Collections.Generic;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// An ordered list of expressions, checked, evaluated and reset together.
    /// </summary>
    public interface IExpressions : IList<IExpression>
    {
        Type[] CheckTypes(IExpressionEnvironment env);

        object[] Evaluate(IExpressionEnvironment env);

        void Reset();
    }
}
