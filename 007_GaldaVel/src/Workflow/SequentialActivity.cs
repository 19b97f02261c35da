/*
 * Concrete activity that runs its children in array order through the inherited ArrayOfActivity
 * run.
 */
using System;

namespace GaldaVel.Workflow
{
	public class SequentialActivity : ArrayOfActivity
	{
		/// <summary>
		/// Shared by every instance built through the public constructors.
		/// </summary>
		public static Guid SequentialActivityIdentifier = new Guid("1790C0C9-63A5-49A3-B66E-1D68CCC45FF1");

		public SequentialActivity(Activity[] activities) : this(SequentialActivityIdentifier, activities)
		{
		}

		protected SequentialActivity(Guid id) : this(id, null)
		{
		}

		protected SequentialActivity(Guid id, Activity[] activities) : base(id, activities)
		{
		}

		public SequentialActivity() : this(null)
		{
		}
	}
}
