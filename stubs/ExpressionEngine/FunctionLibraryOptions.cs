// Stand-in for the host expression engine's function library options.
namespace Sage.Intergration.SagePay.Payments
{
    /// <summary>
    /// How the engine treats a function library.
    /// </summary>
    public enum FunctionLibraryOptions
    {
        None,
    }
}
