/*
 * Holds an ordered list of statement expressions and treats them as one block. Evaluate runs each
 * child in order against the same environment and returns null. CheckTypes first requires each
 * child's runtime type to implement one of four statement interfaces, then type-checks that child,
 * and reports the block as void. ToString writes the block between "begin" and "end" lines, with
 * each statement tab-indented and ending in a semicolon.
 */
using System;
using System.Text;
using GaldaVel.SData.Expressions.Exceptions;

namespace GaldaVel.SData.Expressions
{
    public class CompoundExpression : Expression, ICompoundExpression
    {
        public CompoundExpression(IExpression[] expressions, int startLine, int startChar, int endLine, int endChar)
            : base(startLine, startChar, endLine, endChar)
        {
            // A null array gives an empty block, which evaluates to null and type-checks as void.
            if (expressions != null)
            {
                foreach (IExpression expression in expressions)
                {
                    Children.Add(expression);
                }
            }
        }


        #region Event Dispatchers

        public override object Evaluate(IExpressionEnvironment env)
        {
            // Each child's result is discarded, so only its effect on env matters.
            foreach (IExpression expression in Children)
            {
                expression.Evaluate(env);
            }
            return null;
        }

        #endregion Event Dispatchers

        #region Operations

        public override Type CheckTypes(IExpressionEnvironment env)
        {
            // The only accepted statement kinds are if, switch, function call and assignment. A
            // bare comparison, for example, is rejected.
            Type[] statementTypes =
            {
                typeof(IIfExpression),
                typeof(ISwitchExpression),
                typeof(IFunctionExpression),
                typeof(IAssignmentExpression)
            };

            foreach (IExpression expression in Children)
            {
                Type type = expression.GetType();
                bool bCorrect = false;
                foreach (Type t in statementTypes)
                {
                    if (t.IsAssignableFrom(type))
                    {
                        bCorrect = true;
                        break;
                    }
                }
                // The kind check runs before the child's own CheckTypes, so the first bad child
                // throws and no later child is checked.
                if (!bCorrect)
                {
                    throw new ExpressionTypeException("Only flow control and function call expressions can be used as statements.", expression);
                }
                expression.CheckTypes(env);
            }

            return typeof(void);
        }

        #endregion Operations

        #region Visitation

        protected override void AcceptCore(ExpressionVisitor visitor)
        {
            // Children are walked only when OnVisiting returns true, but OnVisited is called
            // either way.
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

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("begin");
            foreach (IExpression expression in Children)
            {
                // For example, a block holding the calls f() and g() renders as four lines:
                // "begin", "\tf();", "\tg();" and "end".
                sb.Append("\t");
                sb.Append(expression.ToString());
                sb.AppendLine(";");
            }
            sb.AppendLine("end");
            return sb.ToString();
        }
    }
}
