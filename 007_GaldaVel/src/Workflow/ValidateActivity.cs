/*
 * Abstract activity that owns a ValidationBlock, created in its constructor, for subclasses to
 * fill; the parameterless constructor uses one shared identifier.
 */
using System;
using GaldaVel.Diagnostics;

namespace GaldaVel.Workflow
{
	public abstract class ValidateActivity : Activity
	{
		public static Guid ValidateActivityIdentifier = new Guid("E89CB24A-DF72-40BC-9D58-C8E644597BF6");

		protected ValidateActivity(Guid id) : base(id)
		{
			Block = new ValidationBlock();
		}

		protected ValidateActivity() : this(ValidateActivityIdentifier)
		{
		}

		public ValidationBlock Block
		{
			get;
			private set;
		}
	}		
}
