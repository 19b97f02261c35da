namespace GaldaVel.Workflow
{
    /// <summary>
    /// Decides when an activity runs.
    /// </summary>
    public interface IExecutionPolicy
    {
    }
}
