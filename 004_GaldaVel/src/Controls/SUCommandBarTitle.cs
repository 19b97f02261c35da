/*
 * Label that restyles itself to match the SUCommandBar holding it. On each parent change it moves
 * its TypeChanged subscription to the new bar, then picks the application or form title scheme.
 */
using System;

namespace GaldaVel.Controls
{
	public class SUCommandBarTitle : SULabel
	{
		private SUCommandBar _parent;

		public SUCommandBarTitle()
		{
			SetScheme(Common.Scheme.CommandBarTitle);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			SUCommandBar newParent = Parent as SUCommandBar;
			if (newParent != _parent)
			{
				if (_parent != null)
				{
					// Detach first so the old bar no longer restyles this label.
					_parent.TypeChanged -= _parent_TypeChanged;
				}

				_parent = newParent;

				if (_parent != null)
				{
					_parent.TypeChanged += _parent_TypeChanged;
				}

				ReflectParentStyleChange();
			}

			base.OnParentChanged(e);
		}

		void _parent_TypeChanged(object sender, EventArgs e)
		{
			ReflectParentStyleChange();
		}

		private void ReflectParentStyleChange()
		{
			// With no command-bar parent, the label uses the application title look.
			if (_parent == null || _parent.Type == CommandBarType.Application)
			{
				SetScheme(Common.Scheme.CommandBarTitle);
			}
			else
			{
				SetScheme(Common.Scheme.FormCommandBarTitle);
			}
		}
	}
}
