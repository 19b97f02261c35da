/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace GaldaVel.Threading
{
	public class SafeLock
	{
		public SafeLock(){}
	}
}
