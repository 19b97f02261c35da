using System;

namespace GaldaVel.Job
{
    /// <summary>
    /// Base of the states of asynchronous jobs.
    /// </summary>
    [Serializable]
    public class AsyncJobState
    {
    }
}
