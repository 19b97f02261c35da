using System;
using System.Threading;
using System.Threading.Tasks;

namespace GaldaVel.Client
{
    /// <summary> A blocking webjob interface that can be used for ascync jobs </summary>
    public interface IJob : IDisposable
    {
        /// <summary> Pass a cancellation token to the job that can be used
        /// in case the job needs to be cancelled by the client </summary>
        CancellationToken CancelToken { get; }

        /// <summary> Get the progress maximum if in use (some progress may not be measurable)</summary>
        long ProgressMaximum { get; }

        /// <summary> Get the current progress if in use (some progress may not be measurable)</summary>
        long ProgressCurrent { get; }

        /// <summary> Get the current progress title </summary>
        string ProgressTitle { get; }

        /// <summary> Get the current progress description </summary>
        string ProgressDescription { get; }

        /// <summary> Get the generator / consumer job exception </summary>
        Exception Exception { get; }

        /// <summary> Get if the job is complete or not </summary>
        bool IsComplete { get; }

        /// <summary> Get job response in event of no error </summary>
        Object Response { get; }

        /// <summary> Get awaitable task for a job </summary>
        Task RunAsync();

        /// <summary> Called whenever the job status changes</summary>
        event EventHandler StatusChange;

        /// <summary> Called when the job completes</summary>
        event EventHandler Completed;
    }
}
