/*
 * Holds an 'in' test. Children holds the test first and the items after it, and the items are also
 * kept in their own list. CheckTypes builds one EqualsExpression per item, each pairing the shared
 * test node with that item, and checks them. Evaluate uses those pairs, building them first if
 * CheckTypes has not run. So the test may be evaluated once for each item compared.
 */
using System;
using System.Linq;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Membership: true when the test value equals (as <see cref="EqualsExpression"/>) one of the items.
    /// </summary>
    public class InExpression : Expression, IInExpression
    {
        /// <summary>
        /// The items only, without the test, in the order given. A null item array leaves this
        /// empty.
        /// </summary>
        private readonly Expressions _oList = new Expressions();
        /// <summary>
        /// Null until CheckTypes runs. It is rebuilt on every CheckTypes call.
        /// </summary>
        private EqualsExpression[] _oComparisons;

        public InExpression(IExpression test, IExpression[] list, int startLine, int startChar, int endLine, int endChar)
            : base(startLine, startChar, endLine, endChar)
        {
            Children.Add(test);
            if (list != null)
            {
                foreach (IExpression item in list)
                {
                    Children.Add(item);
                    _oList.Add(item);
                }
            }
        }

        public InExpression(IExpression test, IExpression[] list)
            : this(test, list, 0, 0, 0, 0)
        {
        }

        public IExpression TestExpression
        {
            get { return Children[0]; }
        }

        /// <summary>
        /// The items, in order.
        /// </summary>
        public IExpressions List
        {
            get { return _oList; }
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            // Each comparison reuses this node's source span, so errors from an item point at the
            // whole 'in' expression.
            _oComparisons = _oList.Select(item => new EqualsExpression(TestExpression, item, StartLine, StartCharacter, EndLine, EndCharacter)).ToArray();
            foreach (EqualsExpression comparison in _oComparisons)
                comparison.CheckTypes(env);
            TestExpression.CheckTypes(env);
            return typeof(bool);
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            if (_oComparisons == null)
                CheckTypes(env);
            // Any stops at the first comparison that IsTrue accepts. With no items the result is
            // false.
            return _oComparisons.Any(comparison => IsTrue(comparison.Evaluate(env)));
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        public override string ToString()
        {
            // For a test x and items 1 and 2 this writes "x in (1, 2)".
            return OperandText(TestExpression, 3) + " in (" + string.Join(", ", _oList) + ")";
        }
    }
}
