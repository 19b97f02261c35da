/*
 * Runs child activities one after another inside a single TransactionScope, with Required as the
 * default option.
 */
using System;
using System.Transactions;

namespace GaldaVel.Workflow
{
	public class TransactionScopeActivity : ArrayOfActivity
	{
		public static Guid TransactionScopeActivityIdentifier = new Guid("C15B2EEB-D5A3-41B0-9846-E8E2C1F49779");

		public TransactionScopeActivity(Activity[] activities)  : this(TransactionScopeActivityIdentifier, activities)
		{
			TransactionScopeOption = TransactionScopeOption.Required;
		}

		public TransactionScopeActivity() : this(null)
		{
		}

		protected TransactionScopeActivity(Guid id, Activity[] activities) : base(id, activities)
		{
			TransactionScopeOption = TransactionScopeOption.Required;
		}

		protected TransactionScopeActivity(Guid id) : this(id, null)
		{
		}

		public TransactionScopeOption TransactionScopeOption
		{
			get;
			set;
		}

		protected override void OnRun(WorkflowContext context)
		{
			if (Activities != null)
			{
				// No scope is opened when there are no children; the option is read at run time,
				// so setting the property before Run takes effect.
				using (TransactionScope scope = new TransactionScope(TransactionScopeOption))
				{
					//must the transactioned activities run serial
					foreach (var activity in Activities)
						activity.Run(context);

					// Reached only if every child returned normally; if one throws, the scope is
					// disposed without Complete and the transaction rolls back.
					scope.Complete();
				}
			}
		}
	}
}
