/*
 * Assignment node with the target field as child 0 and the value as child 1; type checking checks
 * both, and evaluation stores the value through the field and returns it.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Sets a field (or property) to a value; evaluates to the value.
    /// </summary>
    public class AssignmentExpression : Expression, IAssignmentExpression
    {
        public AssignmentExpression(IAssignableExpression field, IExpression rValue, int startLine, int startChar, int endLine, int endChar)
            : base(startLine, startChar, endLine, endChar)
        {
            Children.Add(field);
            Children.Add(rValue);
        }

        public IAssignableExpression Field
        {
            // The cast holds because the constructor always adds an IAssignableExpression first.
            get { return (IAssignableExpression)Children[0]; }
        }

        public IExpression RValue
        {
            get { return Children[1]; }
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            // The value's type is checked but never compared with the field's; the result is the
            // field's type.
            RValue.CheckTypes(env);
            return Field.CheckTypes(env);
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            // The value is evaluated before the field is set, and this same object is returned.
            object value = RValue.Evaluate(env);
            Field.SetValue(value, env);
            return value;
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }
    }
}
