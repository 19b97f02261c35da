/*
 * Base for one-operand expressions. The operand is stored as the node's only child, so Operand
 * reads Children[0] and visitors reach it through the usual walk over children.
 */
namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Base of the operators with one operand.
    /// </summary>
    public abstract class UnaryOperatorExpression : Expression, IUnaryOperatorExpression
    {
        protected UnaryOperatorExpression(IExpression operand, int startLine, int startChar, int endLine, int endChar)
            : base(startLine, startChar, endLine, endChar)
        {
            Children.Add(operand);
        }

        public IExpression Operand
        {
            get { return Children[0]; }
        }
    }
}
