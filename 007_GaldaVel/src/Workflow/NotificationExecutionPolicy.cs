using System;
using System.Linq;

namespace GaldaVel.Workflow
{
	/// <summary>
	/// Policy that determines whether a notification is executed for a certain event raised
	/// </summary>
	public class NotificationExecutionPolicy : ExecutionPolicy
	{
		/// <summary>
		/// A collection of events the notification receives
		/// </summary>
		/// <remarks>
		/// Validation should uniquely identified as "validate"
		/// </remarks>
		/// <value>
		/// The events.
		/// </value>
		public string[] Events
		{
			get;
			set;
		}

		public NotificationExecutionPolicy()
			: this(null)
		{
		}

		/// <summary>
		/// The events array is copied, so later changes to the caller's array do not affect this
		/// policy; null becomes an empty array.
		/// </summary>
		public NotificationExecutionPolicy(params String[] events)
		{
			if (events == null)
				Events = new string[0];
			else
				Events = events.ToArray();
		}

		public bool CanExecute(Activity activity, WorkflowContext context, String @event, Object data)
		{
			return OnCanExecute(activity, context, @event, data);
		}

		/// <summary>
		/// By default the policy allows execution; subclasses override this to filter.
		/// </summary>
		protected virtual bool OnCanExecute(Activity activity, WorkflowContext context, String @event, Object data)
		{
			return true;
		}

	}
}
