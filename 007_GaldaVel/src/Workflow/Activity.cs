using System;
using GaldaVel.Diagnostics;

namespace GaldaVel.Workflow
{
	public abstract class Activity : IDisposable
	{
		public Guid Identifier
		{
			get;
			private set;
		}

		public IExecutionPolicy ExecutionPolicy
		{
			get;
			set;
		}

		protected Activity(Guid id)
		{
			Identifier = id;
		}

		/// <summary>
		/// Runs the specified activity and optionally its dependent activities
		/// </summary>
		public bool Run(WorkflowContext context)
		{
			// OnAfterRun runs only when OnBeforeRun allowed the run, even if OnRun threw.
			// Exceptions from any stage pass through the workflow's ProcessException before they
			// are rethrown.
			using (var diagnosis = new DiagnosisBlock(() => String.Format("Activity::Run({2},{0}, {1})", Identifier, context.InstanceIdentifier, GetType().Name), DiagnosticsCategory.Workflow.Default))
			{
				bool canRun = false;
				try
				{
					canRun = OnBeforeRun(context);
					if (canRun)
						OnRun(context);
					else
						diagnosis.LogInformation(DiagnosticsCategory.Workflow.Default, "OnBeforeRun", () => String.Format("false = Activity::OnBeforeRun({0}, {1})", Identifier, context.InstanceIdentifier));
				}
				catch (Exception ex)
				{
					throw OnProcessException(context, ex);
				}
				finally
				{
					try
					{//even if outer OnRun () throws a exception this allows implementing activities to finally perform certain actions like undoing before run actions
						if (canRun)
							OnAfterRun(context);
					}
					catch (Exception ex)
					{
						throw OnProcessException(context, ex);
					}
				}
				// Returns false when OnBeforeRun vetoed the run.
				return canRun;
			}
		}

		protected abstract void OnRun(WorkflowContext context);

		/// <summary>
		/// By default the owning workflow decides whether this activity may run.
		/// </summary>
		protected virtual bool OnBeforeRun(WorkflowContext context)
		{
			return context.Workflow.BeforeRun(this, context);
		}	

		protected virtual void OnAfterRun(WorkflowContext context)
		{
			context.Workflow.AfterRun(this, context);
		}

		protected Exception OnProcessException(WorkflowContext context, Exception e)
		{
			return context.Workflow.ProcessException(context, e);
		}

		#region Implementation of IDisposable
		/// <summary>
		///   Public implementation of Dispose pattern callable by consumers.
		/// </summary>
		public void Dispose()
		{
			Dispose(disposing: true);
		}

		/// <summary>
		///   Override this to dispose any child objects.
		/// </summary>
		/// <param name="disposing">
		///   Dispose parameters, when <c>true</c> dispose any child objects.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
		}
		#endregion
	}
}
