/*
 * A user control whose background colour comes from a scheme object instead of being set directly.
 * The constructor applies Common.Scheme.CommandBar. Changing Type swaps between that scheme and
 * Common.Scheme.FormCommandBar through SetScheme, which copies the scheme's BackColor onto the
 * base control, and then raises TypeChanged. The public BackColor is hidden from the designer and
 * ignores writes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GaldaVel.Controls
{
	[Designer (typeof (SUCommandBarDesigner))]
	public class SUCommandBar : UserControl
	{
		#region Attributes
		private Common.Scheme._CommandBar _scheme;
		private CommandBarType _type;
		private IContainer components;
		#endregion

		#region Events
		public event EventHandler TypeChanged;
		#endregion

		#region Event Triggers
		protected virtual void OnTypeChanged (EventArgs e)
		{
			// Any type other than Application gets the form scheme.
			if (_type == CommandBarType.Application)
				SetScheme (Common.Scheme.CommandBar);
			else
				SetScheme (Common.Scheme.FormCommandBar);

			if (TypeChanged != null)
				TypeChanged (this, e);
		}
		#endregion

		#region Overrides
		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		
		#endregion
		#region Constructors
		public SUCommandBar ()
		{
			InitializeComponent ();

			SetScheme (Common.Scheme.CommandBar);
		}
		#endregion

		#region Methods
		internal void SetScheme (Common.Scheme._CommandBar scheme)
		{
			_scheme = scheme;

			base.BackColor = _scheme.BackColor;
		}

		private void InitializeComponent ()
		{
			this.SuspendLayout ();
			// 
			// SUCommandBar
			// 
			this.Name = "AppBar";
			this.Size = new System.Drawing.Size (68, 68);
			this.ResumeLayout (false);
		}
		#endregion

		#region Properties
		[Obsolete]
		[Browsable(false)]
		[EditorBrowsable (EditorBrowsableState.Never)]
		public new System.Drawing.Color BackColor
		{
			get { return base.BackColor; }
			// Writes through this property are discarded so the scheme's colour stays in place.
			set { }
		}

		/// <summary>
		/// Returning false keeps the designer from writing BackColor into generated code, since the
		/// colour comes from the scheme.
		/// </summary>
		public Boolean ShouldSerializeBackColor ()
		{
			return false;
		}

		[DefaultValue (CommandBarType.Application)]
		public CommandBarType Type
		{
			get { return _type; }
			set
			  {
				// Assigning the current value does nothing, so the scheme is reapplied and
				// TypeChanged fires only on a real change.
				if (_type != value)
				{
					_type = value;
					OnTypeChanged (EventArgs.Empty);
				}
			}
		}
        #endregion
    }

}
