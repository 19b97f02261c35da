/*
 * Base visitor with a pair of virtual hooks for each expression node type. OnVisiting returns
 * whether to walk a node's children, and OnVisited runs after the node. Every hook here does
 * nothing and every OnVisiting returns true, so the default walk covers the whole tree. A subclass
 * overrides only the node types it needs. Each node's AcceptCore passes itself typed as its own
 * class, so the overload for that exact class is the one called.
 */
using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Holds no state, so one instance can be reused for several walks unless a subclass adds
    /// fields.
    /// </summary>
    public class ExpressionVisitor
    {
        #region Event Dispatchers

        /// <summary>
        /// These generic hooks take any Expression and default to continuing and doing nothing.
        /// </summary>
        public virtual bool OnPreVisiting(Expression node)
        {
            return true;
        }

        public virtual void OnPostVisited(Expression node)
        {
        }

        #region Binary Ordered

        /// <summary>
        /// Returning false from any OnVisiting skips that node's children. The node classes'
        /// AcceptCore still calls the matching OnVisited afterwards.
        /// </summary>
        public virtual bool OnVisiting(BetweenExpression node)
        {
            return true;
        }

        public virtual void OnVisited(BetweenExpression node)
        {
        }

        #endregion Binary Ordered

        public virtual bool OnVisiting(AssignmentExpression node)
        {
            return true;
        }

        public virtual void OnVisited(AssignmentExpression node)
        {
        }

        #region Binary Comparison

        /// <summary>
        /// The comparison hooks are separate per operator, so a visitor that wants every comparison
        /// must override each pair.
        /// </summary>
        public virtual bool OnVisiting(EqualsExpression node)
        {
            return true;
        }

        public virtual void OnVisited(EqualsExpression node)
        {
        }

        public virtual bool OnVisiting(GreaterThanExpression node)
        {
            return true;
        }

        public virtual void OnVisited(GreaterThanExpression node)
        {
        }

        public virtual bool OnVisiting(GreaterThanOrEqualExpression node)
        {
            return true;
        }

        public virtual void OnVisited(GreaterThanOrEqualExpression node)
        {
        }

        public virtual bool OnVisiting(LessThanExpression node)
        {
            return true;
        }

        public virtual void OnVisited(LessThanExpression node)
        {
        }

        public virtual bool OnVisiting(LessThanOrEqualExpression node)
        {
            return true;
        }

        public virtual void OnVisited(LessThanOrEqualExpression node)
        {
        }

        public virtual bool OnVisiting(NotEqualExpression node)
        {
            return true;
        }

        public virtual void OnVisited(NotEqualExpression node)
        {
        }

        #endregion Binary Comparison

        #region Binary Arithmetic

        /// <summary>
        /// Division nodes call this pair, not a shared arithmetic hook.
        /// </summary>
        public virtual bool OnVisiting(DivideExpression node)
        {
            return true;
        }

        public virtual void OnVisited(DivideExpression node)
        {
        }

        #endregion Binary Arithmetic

        #region Like Group (Binary)

        public virtual bool OnVisiting(LikeExpression node)
        {
            return true;
        }

        public virtual void OnVisited(LikeExpression node)
        {
        }

        /// <summary>
        /// The SortExpression pair is split: OnVisited is here, and its OnVisiting appears further
        /// down with the same defaults.
        /// </summary>
        public virtual void OnVisited(SortExpression node)
        {
        }

        public virtual bool OnVisiting(NotLikeExpression node)
        {
            return true;
        }

        public virtual void OnVisited(NotLikeExpression node)
        {
        }

        public virtual bool OnVisiting(MinusExpression node)
        {
            return true;
        }

        public virtual void OnVisited(MinusExpression node)
        {
        }

        public virtual bool OnVisiting(MultiplyExpression node)
        {
            return true;
        }

        public virtual void OnVisited(MultiplyExpression node)
        {
        }

        public virtual bool OnVisiting(PlusExpression node)
        {
            return true;
        }

        public virtual void OnVisited(PlusExpression node)
        {
        }

        public virtual bool OnVisiting(PowerExpression node)
        {
            return true;
        }

        public virtual void OnVisited(PowerExpression node)
        {
        }

        public virtual bool OnVisiting(RemainderExpression node)
        {
            return true;
        }

        public virtual void OnVisited(RemainderExpression node)
        {
        }

        #endregion Like Group (Binary)

        #region Logical

        /// <summary>
        /// The And/Or pair is here, and the Not pair is in a second Logical region further down.
        /// </summary>
        public virtual bool OnVisiting(AndExpression node)
        {
            return true;
        }

        public virtual void OnVisited(AndExpression node)
        {
        }

        public virtual bool OnVisiting(OrExpression node)
        {
            return true;
        }

        public virtual void OnVisited(OrExpression node)
        {
        }

        #endregion Logical

        public virtual bool OnVisiting(CaseExpression node)
        {
            return true;
        }

        public virtual void OnVisited(CaseExpression node)
        {
        }

        /// <summary>
        /// Returning false here skips every statement in the block, while OnVisited for the block
        /// still runs.
        /// </summary>
        public virtual bool OnVisiting(CompoundExpression node)
        {
            return true;
        }

        public virtual void OnVisited(CompoundExpression node)
        {
        }

        public virtual bool OnVisiting(FieldExpression node)
        {
            return true;
        }

        public virtual void OnVisited(FieldExpression node)
        {
        }

        /// <summary>
        /// A function call's children are its argument expressions, so returning false here skips
        /// all of them.
        /// </summary>
        public virtual bool OnVisiting(FunctionAccessExpression node)
        {
            return true;
        }

        public virtual void OnVisited(FunctionAccessExpression node)
        {
        }

        public virtual bool OnVisiting(SortExpression node)
        {
            return true;
        }

        public virtual bool OnVisiting(InExpression node)
        {
            return true;
        }

        public virtual void OnVisited(InExpression node)
        {
        }

        public virtual bool OnVisiting(NotInExpression node)
        {
            return true;
        }

        public virtual void OnVisited(NotInExpression node)
        {
        }

        #region Literals

        /// <summary>
        /// Literal subclasses with their own pair, such as DateTimeLiteralExpression, call their
        /// own overload. Overriding only this pair therefore does not see those literals.
        /// </summary>
        public virtual bool OnVisiting(LiteralExpression node)
        {
            return true;
        }

        public virtual void OnVisited(LiteralExpression node)
        {
        }

        public virtual bool OnVisiting(BooleanLiteralExpression node)
        {
            return true;
        }

        public virtual void OnVisited(BooleanLiteralExpression node)
        {
        }

        /// <summary>
        /// Date literals arrive here with their value already parsed by the constructor.
        /// </summary>
        public virtual bool OnVisiting(DateTimeLiteralExpression node)
        {
            return true;
        }

        public virtual void OnVisited(DateTimeLiteralExpression node)
        {
        }

        public virtual bool OnVisiting(NumericLiteralExpression node)
        {
            return true;
        }

        public virtual void OnVisited(NumericLiteralExpression node)
        {
        }

        public virtual bool OnVisiting(StringLiteralExpression node)
        {
            return true;
        }

        public virtual void OnVisited(StringLiteralExpression node)
        {
        }

        #endregion Literals

        #region Access

        public virtual bool OnVisiting(MethodAccessExpression node)
        {
            return true;
        }

        public virtual void OnVisited(MethodAccessExpression node)
        {
        }

        /// <summary>
        /// Method and property access each have their own pair and do not share a hook.
        /// </summary>
        public virtual bool OnVisiting(PropertyAccessExpression node)
        {
            return true;
        }

        public virtual void OnVisited(PropertyAccessExpression node)
        {
        }

        #endregion Access

        #region Unary Operator Reordered

        public virtual bool OnVisiting(TrinaryExpression node)
        {
            return true;
        }

        public virtual void OnVisited(TrinaryExpression node)
        {
        }

        #endregion Unary Operator Reordered

        #region Arithmetic

        public virtual bool OnVisiting(NegationExpression node)
        {
            return true;
        }

        public virtual void OnVisited(NegationExpression node)
        {
        }

        #endregion Arithmetic

        #region Logical

        public virtual bool OnVisiting(NotExpression node)
        {
            return true;
        }

        public virtual void OnVisited(NotExpression node)
        {
        }

        #endregion Logical

        #region Grouping

        /// <summary>
        /// Parentheses nodes get their own visit, so a visitor can see the grouping that the source
        /// text used.
        /// </summary>
        public virtual bool OnVisiting(ParenthesesExpression node)
        {
            return true;
        }

        public virtual void OnVisited(ParenthesesExpression node)
        {
        }

        #endregion Grouping

        #endregion Event Dispatchers
    }
}
