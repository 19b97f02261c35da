namespace GaldaVel.SData.Expressions.Support
{
    /// <summary>
    /// The namespace that ParenthesesExpression imports.
    /// </summary>
    internal static class SupportNamespace
    {
    }
}
