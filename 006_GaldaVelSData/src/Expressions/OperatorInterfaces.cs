namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// The And operator over its two operands.
    /// </summary>
    public interface IAndExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The Or operator over its two operands.
    /// </summary>
    public interface IOrExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The Equality operator over its two operands.
    /// </summary>
    public interface IEqualityExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The Inequality operator over its two operands.
    /// </summary>
    public interface IInequalityExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The LessThan operator over its two operands.
    /// </summary>
    public interface ILessThanExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The LessThanOrEqual operator over its two operands.
    /// </summary>
    public interface ILessThanOrEqualExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The GreaterThan operator over its two operands.
    /// </summary>
    public interface IGreaterThanExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The GreaterThanOrEqual operator over its two operands.
    /// </summary>
    public interface IGreaterThanOrEqualExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The Like operator over its two operands.
    /// </summary>
    public interface ILikeExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The NotLike operator over its two operands.
    /// </summary>
    public interface INotLikeExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The Plus operator over its two operands.
    /// </summary>
    public interface IPlusExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The Minus operator over its two operands.
    /// </summary>
    public interface IMinusExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The Multiply operator over its two operands.
    /// </summary>
    public interface IMultiplyExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The Divide operator over its two operands.
    /// </summary>
    public interface IDivideExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The Modulus operator over its two operands.
    /// </summary>
    public interface IModulusExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The Power operator over its two operands.
    /// </summary>
    public interface IPowerExpression : IBinaryOperatorExpression
    {
    }

    /// <summary>
    /// The Parentheses operator over its operand.
    /// </summary>
    public interface IParenthesesExpression : IUnaryOperatorExpression
    {
    }

    /// <summary>
    /// The Negation operator over its operand.
    /// </summary>
    public interface INegationExpression : IUnaryOperatorExpression
    {
    }

    /// <summary>
    /// The Not operator over its operand.
    /// </summary>
    public interface INotExpression : IUnaryOperatorExpression
    {
    }

    /// <summary>
    /// A block of statements.
    /// </summary>
    public interface ICompoundExpression : IExpression
    {
    }

    /// <summary>
    /// What a schema says of a value, such as its length.
    /// </summary>
    public interface ISchemaDetails
    {
    }
}
