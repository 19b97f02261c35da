/*
 * Abstract base for execution policies, adding nothing beyond implementing IExecutionPolicy.
 */
namespace GaldaVel.Workflow
{
	public abstract class ExecutionPolicy : IExecutionPolicy
	{
		protected ExecutionPolicy()
		{

		}
	}
}
