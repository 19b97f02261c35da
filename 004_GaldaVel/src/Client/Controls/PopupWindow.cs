/*
 * A drop-down that shows any given control as its only popup content.
 */
using System.Windows.Forms;

namespace GaldaVel.Client.Controls
{
	class PopupWindow : ToolStripDropDown
	{
		Control _content;
		ToolStripControlHost _host;

		public void SetContent(Control content)
		{
			// The popup keeps a fixed size and repaints fully on resize.
			AutoSize = false;
			DoubleBuffered = true;
			ResizeRedraw = true;

			_content = content;
			_host = new ToolStripControlHost(content);
			Items.Add(_host);
		}
	}
}
