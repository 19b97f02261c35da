/*
 * Runs validation activities in sequence, then passes its own Block and each child's Block to
 * ValidationBlock.Copy, matching the parallel variant.
 */
using System;
using GaldaVel.Diagnostics;

namespace GaldaVel.Workflow
{
	public class ValidateArrayActivity : ArrayOfActivity
	{
		public static Guid ValidateArrayActivityIdentifier = new Guid("C9AD8AD0-C37A-48B7-A09E-1392409FF232");

		public ValidateArrayActivity(ValidateActivity[] activities) : this(ValidateArrayActivityIdentifier, activities)
		{	
		}

		protected ValidateArrayActivity(Guid id) : this(id, null)
		{
		}

		protected ValidateArrayActivity(Guid id, ValidateActivity[] activities) : base(id, activities)
		{
			Block = new ValidationBlock();
		}

		public ValidateArrayActivity() : this(null)
		{
		}

		public ValidationBlock Block
		{
			get;
			private set;
		}

		new public ValidateActivity[] Activities
		{
			get { return (ValidateActivity[]) base.Activities; }
			set { base.Activities = value;  }
		}

		protected override void OnRun(WorkflowContext context)
		{
			base.OnRun(context);

			if (Activities == null)
				return;

			// Copy gets this activity's Block first and each child's second, in array order, only
			// after all children have run; a child that throws skips all copying.
			foreach(ValidateActivity validationActivity in Activities)
				ValidationBlock.Copy(Block, validationActivity.Block);
		}
	}
}
