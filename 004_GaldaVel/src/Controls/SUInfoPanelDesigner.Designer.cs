using System.Windows.Forms.Design;
using System.ComponentModel;

namespace GaldaVel.Controls
{
    public class SUInfoPanelDesigner : ParentControlDesigner
    {
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
        }
    }
}
