/*
 * Switch case node that keeps test and matching value as children for visitors, while type
 * checking and evaluation go to an EqualsExpression over the same two operands.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// One case of a switch: true when the tested value equals the matching one.
    /// </summary>
    public class CaseExpression : Expression, ICaseExpression
    {
        private readonly EqualsExpression _oEquals;

        public CaseExpression(IExpression test, IExpression matching, int startLine, int startChar, int endLine, int endChar)
            : base(startLine, startChar, endLine, endChar)
        {
            Children.Add(test);
            Children.Add(matching);
            // The equality node carries this node's span and is not a child, so visitors see the
            // operands only through this node.
            _oEquals = new EqualsExpression(test, matching, startLine, startChar, endLine, endChar);
        }

        public IExpression TestExpression
        {
            get { return Children[0]; }
        }

        public IExpression MatchingExpression
        {
            get { return Children[1]; }
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            return _oEquals.CheckTypes(env);
        }

        /// <summary>
        /// Returns whatever the equality node yields; no Boolean check is applied here.
        /// </summary>
        public override object Evaluate(IExpressionEnvironment env)
        {
            return _oEquals.Evaluate(env);
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }
    }
}
