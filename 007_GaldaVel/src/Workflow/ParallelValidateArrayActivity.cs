/*
 * Runs validation activities in parallel, then passes its own Block and each child's Block to
 * ValidationBlock.Copy.
 */
using System;
using GaldaVel.Diagnostics;

namespace GaldaVel.Workflow
{
	public class ParallelValidateArrayActivity : ParallelActivity
	{
		public static Guid ParallelValidateArrayActivityIdentifier = new Guid("733A757F-EE72-4490-90B0-250BFD1FBE85");

		public ParallelValidateArrayActivity(ValidateActivity[] activities) : this(ParallelValidateArrayActivityIdentifier, activities)
		{	
		}

		protected ParallelValidateArrayActivity(Guid id) : this(id, null)
		{
		}

		protected ParallelValidateArrayActivity(Guid id, ValidateActivity[] activities) : base(id, activities)
		{
			Block = new ValidationBlock();
		}

		public ParallelValidateArrayActivity() : this(null)
		{
		}

		public ValidationBlock Block
		{
			get;
			private set;
		}

		/// <summary>
		/// Hides the base property with a typed view; the cast holds because an array passed in as
		/// ValidateActivity[] keeps that runtime type when stored as Activity[].
		/// </summary>
		new public ValidateActivity[] Activities
		{
			get { return (ValidateActivity[]) base.Activities; }
			set { base.Activities = value; }
		}

		protected override void OnRun(WorkflowContext context)
		{
			base.OnRun(context);

			if (Activities == null)
				return;

			// Runs only after the parallel base run has returned, so the Copy calls happen one at
			// a time, in array order, on this thread.
			foreach(ValidateActivity validationActivity in Activities)
				ValidationBlock.Copy(Block, validationActivity.Block);
		}
	}
}
