/*
 * Shared string constant naming an InnerException entry for diagnostics code.
 */
namespace GaldaVel
{
    public static class DiagnosticsExtendendProperty
    {
        public const string InnerException = "InnerException";
    }
}
