/*
 * Command bar that starts with the status-bar scheme.
 */
namespace GaldaVel.Controls
{
	public class SUStatusBar : SUCommandBar
	{
		public SUStatusBar()
		{
			SetScheme(Common.Scheme.StatusBar);
		}
	}
}
