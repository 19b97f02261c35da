/*
 * Link label that starts with the command-bar link-label scheme.
 */
namespace GaldaVel.Controls
{
	public class SUCommandBarLinkLabel : SULinkLabel
	{
		public SUCommandBarLinkLabel()
		{
			SetScheme(Common.Scheme.CommandBarLinkLabel);
		}
	}
}
