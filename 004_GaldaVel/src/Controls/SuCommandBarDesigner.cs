/*
 * Parent-control designer, so other controls can be placed inside at design time.
 */
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace GaldaVel.Controls
{
	public class SUCommandBarDesigner : ParentControlDesigner
	{
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
		}
	}
}
