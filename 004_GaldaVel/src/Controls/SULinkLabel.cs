/*
 * Clickable label whose font and colour follow three states: normal, hot while the mouse is over
 * it, and selected. The link scheme is kept so each state change can build a plain label scheme
 * from it and pass it to the base label.
 */
using System.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
namespace GaldaVel.Controls
{
	public class SULinkLabel : SULabel
	{
		private bool _hot;
		private bool _selected;

		private Common.Scheme._LinkLabel _scheme;

		public SULinkLabel()
		{
			Cursor = Cursors.Hand;
			SetScheme(Common.Scheme.LinkLabel);
		}

		[DefaultValue(false)]
		public bool Hot
		{
			get { return _hot;}
			set
			{
				// Restyles only when the value actually changes.
				if (_hot != value)
				{
					_hot = value;
					UpdateScheme();
				}
			}
		}

		[DefaultValue(false)]
		public bool Selected
		{
			get { return _selected; }
			set
			{
				if (_selected != value)
				{
					_selected = value;
					UpdateScheme();
				}
			}
		}

		internal void SetScheme(Common.Scheme._LinkLabel scheme)
		{
			_scheme = scheme;

			SetScheme(new Common.Scheme._Label
			{
				Font = _scheme.Font,
				ForeColor = _scheme.ForeColor
			});
		}

		private void UpdateScheme()
		{
			// Selected takes priority over hot, so a selected link keeps its selected look while
			// hovered.
			SetScheme(new Common.Scheme._Label
			{
				Font = (_selected) ? _scheme.SelectedFont : ((_hot) ? _scheme.HotFont : _scheme.Font),
				ForeColor = (_selected) ? _scheme.SelectedForeColor : ((_hot) ? _scheme.HotForeColor : _scheme.ForeColor)
			});
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			Hot = true;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			Hot = false;
			base.OnMouseLeave(e);
		}
	}
}
