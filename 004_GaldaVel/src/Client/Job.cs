/*
 * Runs a unit of background work and reports its progress, outcome and completion. RunAsync calls
 * the subclass's OnRun on a task and stores either its Response or its Exception. It then sets
 * IsComplete, raises Completed and disposes the cancellation source, in that order. Progress
 * changes raise StatusChange on the thread running the task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GaldaVel.Client
{
	public abstract class Job<TResponse> : IJob
	{
		#region Fields

		// MemberVariables

		readonly CancellationTokenSource _cancellationTokenSource;

		#endregion

		#region Constructors

		// Constructors

		protected Job()
		{
			_cancellationTokenSource = new CancellationTokenSource();

			CancelToken = _cancellationTokenSource.Token;
		}

		#endregion

		#region Properties

		// AutoProperties

		public CancellationToken CancelToken { get; private set; }
		public bool IsCancellationRequested { get { return CancelToken.IsCancellationRequested; } }

		public long ProgressMaximum { get; protected set; }
		public long ProgressCurrent { get; protected set; }
		public string ProgressTitle { get; protected set; }
		public string ProgressDescription { get; protected set; }

		public Exception Exception { get; protected set; }

		public bool IsComplete { get; private set; }

		public TResponse Response { get; private set; }

		#endregion

		#region Methods

		// Methods

		public Task RunAsync()
		{
			// The returned task completes normally even when OnRun throws, so callers must check
			// Exception rather than the task's state.
			return Task.Factory.StartNew(() =>
			{
				try
				{
					Response = OnRun();
				}
				catch (Exception e)
				{
					Exception = e;
				}

				try
				{
					// IsComplete is set before the source is disposed, so that Cancel stops
					// touching the source once the job has finished.
					IsComplete = true;
					OnCompleted(EventArgs.Empty);
				}
				finally
				{
					// This runs even if a Completed handler throws, but that exception then faults
					// the task.
					Dispose();
				}
			});
		}

		protected void UpdateProgressCurrent(long delta)
		{
			// For example, ProgressCurrent 40 with delta 10 becomes 50 before StatusChange fires.
			ProgressCurrent += delta;
			OnStatusChanged(EventArgs.Empty);
		}

		public void Cancel()
		{
			if (!IsComplete) _cancellationTokenSource.Cancel();
		}

		protected abstract TResponse OnRun();

		#endregion

		#region IJob

		// IJob

		object IJob.Response { get { return Response; } }

		#endregion

		#region IDisposeable

		// IDisposeable

		public void Dispose() { Dispose(true); }
		protected virtual void Dispose(Boolean disposing) { _cancellationTokenSource.Dispose(); }

		#endregion

		#region Events

		// Events

		public event EventHandler StatusChange;
		protected virtual void OnStatusChanged(EventArgs e)
		{
			var Status = StatusChange;
			if (Status != null) Status(this, e);
		}

		public event EventHandler Completed;
		protected virtual void OnCompleted(EventArgs e)
		{
			// Completion forces the progress to full, whatever OnRun reported.
			ProgressCurrent = ProgressMaximum;

			var completed = Completed;
			if (completed != null) completed(this, e);
		}

		#endregion
	}
}
