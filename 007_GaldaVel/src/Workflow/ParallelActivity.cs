/*
 * Activity that runs its child activities concurrently rather than in array order, with all of
 * them sharing one workflow context.
 */
using System;
using System.Threading.Tasks;

namespace GaldaVel.Workflow
{
	public class ParallelActivity : ArrayOfActivity
	{
		public static Guid ParallelActivityIdentifier = new Guid("CC3A2A50-037A-484E-BB2B-D091EE00DB53");

		public ParallelActivity(Activity[] activities) : this(ParallelActivityIdentifier, activities)
		{
		}

		protected ParallelActivity(Guid id) : this(id, null)
		{
		}

		protected ParallelActivity(Guid id, Activity[] activities) : base(id, activities)
		{
		}

		public ParallelActivity() : this(null)
		{
		}

		protected override void OnRun(WorkflowContext context)
		{
			//execute all activities in parallel
			if (Activities != null)
			{
				// Parallel.ForEach blocks until the children finish, wraps any child exceptions in
				// an AggregateException, and stops scheduling children once the context's token is
				// cancelled.
				Parallel.ForEach(Activities, new ParallelOptions() { CancellationToken = context.CancellationToken }, (activity) =>
				{
					activity.Run(context);
				});
			}
		}
	}
}
