using GaldaVel.SData;

namespace GaldaVel.Client
{
    /// <summary>
    /// An IJob that also exposes Diagnoses from GaldaVel.SData.
    /// </summary>
    public interface IWebJob : IJob
    {
        Diagnoses Diagnoses { get; }
    }
}
