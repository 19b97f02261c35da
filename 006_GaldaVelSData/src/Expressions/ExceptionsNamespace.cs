namespace GaldaVel.SData.Expressions.Exceptions
{
    /// <summary>
    /// The namespace that the expression files import; the exceptions themselves are in GaldaVel.SData.Expressions.
    /// </summary>
    internal static class ExceptionsNamespace
    {
    }
}
