/*
 * State provider keyed by object that also exposes a caller identifier string.
 */
namespace GaldaVel.Runtime
{
    public interface ICallContextStateProvider : IStateProvider
    {
        string CallerIdentifier { get; }
    }
}
