using System;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Base of the expression tree nodes: the operands in order as <see cref="Children"/>, the source span, and
    /// visitation through <see cref="Accept"/>.
    /// </summary>
    public abstract class Expression : IExpression
    {
        private readonly Expressions _oChildren = new Expressions();

        protected Expression(int startLine, int startChar, int endLine, int endChar)
        {
            StartLine = startLine;
            StartCharacter = startChar;
            EndLine = endLine;
            EndCharacter = endChar;
        }

        public IExpressions Children
        {
            get { return _oChildren; }
        }

        public int ChildrenCount
        {
            get { return _oChildren.Count; }
        }

        public int StartLine { get; private set; }

        public int StartCharacter { get; private set; }

        public int EndLine { get; private set; }

        public int EndCharacter { get; private set; }

        public virtual object State { get; set; }

        public abstract object Evaluate(IExpressionEnvironment env);

        public abstract Type CheckTypes(IExpressionEnvironment env);

        /// <summary>
        /// Clears the state of a run; the default resets the children.
        /// </summary>
        public virtual void Reset()
        {
            _oChildren.Reset();
        }

        #region Visitation

        /// <summary>
        /// Visits this node: <see cref="ExpressionVisitor.OnPreVisiting"/>, then (when it allows) the node's own
        /// visit, then <see cref="ExpressionVisitor.OnPostVisited"/>.
        /// </summary>
        public void Accept(ExpressionVisitor visitor)
        {
            if (visitor.OnPreVisiting(this))
                AcceptCore(visitor);
            visitor.OnPostVisited(this);
        }

        protected abstract void AcceptCore(ExpressionVisitor visitor);

        /// <summary>
        /// Visits each child in order.
        /// </summary>
        protected void AcceptChildren(ExpressionVisitor visitor, IExpressions children)
        {
            foreach (IExpression child in children)
            {
                Expression node = child as Expression;
                if (node != null)
                    node.Accept(visitor);
            }
        }

        #endregion Visitation

        #region Text

        /// <summary>
        /// How tightly a node binds in filter text, loosest 1 (or) to 10 (fields, literals, calls, brackets); 0 for
        /// nodes that have no place in the grammar.
        /// </summary>
        internal static int GetLevel(IExpression expression)
        {
            if (expression is OrExpression) return 1;
            if (expression is AndExpression) return 2;
            if (expression is LikeExpression || expression is NotLikeExpression || expression is InExpression || expression is NotInExpression) return 3;
            if (expression is EqualsExpression || expression is NotEqualExpression) return 4;
            if (expression is LessThanExpression || expression is LessThanOrEqualExpression || expression is GreaterThanExpression
                || expression is GreaterThanOrEqualExpression || expression is BetweenExpression) return 5;
            if (expression is PlusExpression || expression is MinusExpression) return 6;
            if (expression is MultiplyExpression || expression is DivideExpression || expression is RemainderExpression) return 7;
            if (expression is NegationExpression) return 8;
            if (expression is NotExpression) return 9;
            if (expression is FieldExpression || expression is LiteralExpression || expression is FunctionAccessExpression || expression is ParenthesesExpression) return 10;
            return 0;
        }

        /// <summary>
        /// The text of <paramref name="operand"/>, in brackets when its level is below <paramref name="minimum"/>.
        /// </summary>
        internal static string OperandText(IExpression operand, int minimum)
        {
            return GetLevel(operand) < minimum ? "(" + operand + ")" : operand.ToString();
        }

        /// <summary>
        /// The text of a binary operator: the left operand bracketed below the operator's level, the right one
        /// up to it, so the text parses back to the same tree.
        /// </summary>
        internal static string BinaryText(IExpression lhs, string op, IExpression rhs, int level)
        {
            return OperandText(lhs, level) + " " + op + " " + OperandText(rhs, level + 1);
        }

        #endregion Text

        #region Booleans

        /// <summary>
        /// True only for a Boolean true.
        /// </summary>
        internal static bool IsTrue(object value)
        {
            return value is bool && (bool)value;
        }

        /// <summary>
        /// Throws unless every type is Boolean (or a Boolean that may be null).
        /// </summary>
        internal void CheckBoolean(string friendlyOperatorName, params Type[] types)
        {
            foreach (Type type in types)
                if ((Nullable.GetUnderlyingType(type) ?? type) != typeof(bool))
                    throw new ExpressionTypeException("The operator " + friendlyOperatorName + " needs operands of type 'System.Boolean', not '" + type.FullName + "'.", this);
        }

        #endregion Booleans
    }
}
