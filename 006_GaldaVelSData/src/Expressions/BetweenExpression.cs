/*
 * Range node that keeps test, lower and upper bound as children 0 to 2 for visitors and text, but
 * type-checks and evaluates through two comparison nodes built over the same operand objects.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Range test: lower bound &lt;= test &lt;= upper bound, compared as <see cref="GreaterThanOrEqualExpression"/>
    /// and <see cref="LessThanOrEqualExpression"/>.
    /// </summary>
    public class BetweenExpression : Expression, IBetweenExpression
    {
        private readonly GreaterThanOrEqualExpression _oLower;
        private readonly LessThanOrEqualExpression _oUpper;

        public BetweenExpression(IExpression test, IExpression lowerBound, IExpression upperBound, int startLine, int startChar, int endLine, int endChar)
            : base(startLine, startChar, endLine, endChar)
        {
            Children.Add(test);
            Children.Add(lowerBound);
            Children.Add(upperBound);
            // These comparisons share the operand instances, so the test operand sits in both, and
            // they carry this node's span; they are not children, so visitors never reach them.
            _oLower = new GreaterThanOrEqualExpression(test, lowerBound, startLine, startChar, endLine, endChar);
            _oUpper = new LessThanOrEqualExpression(test, upperBound, startLine, startChar, endLine, endChar);
        }

        public IExpression TestExpression
        {
            get { return Children[0]; }
        }

        public IExpression LowerBound
        {
            get { return Children[1]; }
        }

        public IExpression UpperBound
        {
            get { return Children[2]; }
        }

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            _oLower.CheckTypes(env);
            _oUpper.CheckTypes(env);
            // Reports bool whatever the two comparisons report.
            return typeof(bool);
        }

        public override object Evaluate(IExpressionEnvironment env)
        {
            // The upper comparison runs only when the lower one is true; a null or non-Boolean
            // result counts as false.
            return IsTrue(_oLower.Evaluate(env)) && IsTrue(_oUpper.Evaluate(env));
        }

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            if (visitor.OnVisiting(this) && ChildrenCount > 0)
                AcceptChildren(visitor, Children);
            visitor.OnVisited(this);
        }

        public override string ToString()
        {
            // The test is bracketed below level 5 and each bound below 6, so a bound such as x < 3
            // keeps its brackets and its text cannot be misread against the between's own 'and'.
            return OperandText(TestExpression, 5) + " between " + OperandText(LowerBound, 6) + " and " + OperandText(UpperBound, 6);
        }
    }
}
