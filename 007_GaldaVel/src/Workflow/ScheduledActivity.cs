/*
 * Abstract activity that wraps one activity and runs it only when a subclass's CanRun accepts the
 * date.
 */
using System;

namespace GaldaVel.Workflow
{
	public abstract class ScheduledActivity : Activity
	{
		public Activity Activity
		{
			get;
			set;
		}

		protected ScheduledActivity(Guid id, Activity activity) : base(id)
		{				
			Activity = activity;
		}

		protected ScheduledActivity(Guid id) : this(id, null)
		{
		}

		protected abstract bool CanRun(DateTime date);

		protected override void OnRun(WorkflowContext context)
		{
			if (Activity != null)
			{
				// The date checked is context.Started, not the current clock.
				if (CanRun(context.Started))
					Activity.Run(context);
			}
		}

		#region Overrides of Disposable
		/// <summary>
		/// Disposing the schedule also disposes the wrapped activity.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (Activity != null)
				Activity.Dispose();
		}
		#endregion
	}
}
