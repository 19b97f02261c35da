/*
 * Abstract activity that owns an array of child activities, which subclasses run in different
 * ways.
 */
using System;

namespace GaldaVel.Workflow
{
	public abstract class ArrayOfActivity : Activity
	{
		public Activity[] Activities
		{
			get;			
			set;
		}

		protected ArrayOfActivity(Guid id, Activity[] activities) : base(id)
		{				
			Activities = activities;
		}

		protected ArrayOfActivity(Guid id) : this(id, null)
		{
		}

		protected override void OnRun(WorkflowContext context)
		{
			if (Activities != null)
			{
				// Children run one after another in array order, each through its own Run, so each
				// child's before and after hooks apply.
				foreach(var activity in Activities)
					activity.Run(context);
			}
		}

		#region Overrides of Disposable
		protected override void Dispose(bool disposing)
		{
			if (Activities != null)
			{
				foreach (var item in Activities)
					item.Dispose();
			}
		}
		#endregion
	}
}
