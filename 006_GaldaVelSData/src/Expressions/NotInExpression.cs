/*
 * Builds an InExpression from the same test value and list and inverts its evaluated result. Type
 * checking, TestExpression and List are delegated to that inner expression. The constructor copies
 * the inner expression's children into this node's own Children, so visitors walking this node
 * reach the same operand objects without ever visiting the InExpression itself.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// The negation of <see cref="InExpression"/>: true when the test value equals none of the items.
    /// </summary>
    public class NotInExpression : Expression, INotInExpression
    {
        private readonly InExpression _oIn;

        public NotInExpression(IExpression test, IExpression[] list, int startLine, int startChar, int endLine, int endChar)
            : base(startLine, startChar, endLine, endChar)
        {
            _oIn = new InExpression(test, list, startLine, startChar, endLine, endChar);
            // Copying the children makes the test value and list items visible to visitation
            // through this node; the InExpression itself is never added as a child.
            foreach (IExpression child in _oIn.Children)
                Children.Add(child);
        }

        public NotInExpression(IExpression test, IExpression[] list)
            : this(test, list, 0, 0, 0, 0)
        {
        }

        public IExpression TestExpression
        {
            get { return _oIn.TestExpression; }
        }

        public IExpressions List
        {
            get { return _oIn.List; }
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            return _oIn.CheckTypes(env);
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            // The result is always a bool: true only when IsTrue rejects the membership result.
            return !IsTrue(_oIn.Evaluate(env));
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        public override string ToString()
        {
            // Renders as "x not in (a, b)", with the list items joined by ", ".
            return OperandText(TestExpression, 3) + " not in (" + string.Join(", ", List) + ")";
        }
    }
}
