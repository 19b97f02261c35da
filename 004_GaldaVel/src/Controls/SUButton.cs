using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

#pragma warning disable 612
#pragma warning disable 618

namespace GaldaVel.Controls
{
	/// <summary>
	/// Themed button whose font, colours, flat style and hand cursor are fixed by the constructor
	/// and the scheme, so the designer cannot change them.
	/// </summary>
	public class SUButton : Button
	{
		private Common.Scheme._Button _scheme;

		public SUButton()
		{
			SetScheme(Common.Scheme.Button);

			// Assign through base, because the public setters below discard any value.
			base.FlatStyle = FlatStyle.Flat;
			// Must stay false, or visual styles paint the background and the scheme's BackColor
			// does not show.
			base.UseVisualStyleBackColor = false;
			base.Cursor = Cursors.Hand;
		}

		/// <summary>
		/// Should not be serialised, as we override the colours etc.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete]
		public new bool UseVisualStyleBackColor
		{
			get { return base.UseVisualStyleBackColor; }
			// Ignores the value, so code or designer output cannot override the styling.
			set { }
		}

		/// <summary>
		/// Ensure no serialisation of this option
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeUseVisualStyleBackColor()
		{
			// Keeps the designer from writing this value into forms, where it would freeze today's
			// look.
			return false;
		}

		/// <summary>
		/// Should not be serialised, as we override the colours etc.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete]
		public new Cursor Cursor
		{
			get { return base.Cursor; }
			set { }
		}

		/// <summary>
		/// Ensure no serialisation of this option
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeCursor()
		{
			return false;
		}

		/// <summary>
		/// Should not be serialised, as we override the colours etc.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete]
		public new FlatStyle FlatStyle
		{
			get { return base.FlatStyle; }
			set { }
		}

		/// <summary>
		/// Ensure no serialisation of this option
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeFlatStyle()
		{
			return false;
		}

		/// <summary>
		/// Should not be serialised, as we override the colours etc.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete]
		public new Font Font
		{
			get { return base.Font; }
			set { }
		}

		/// <summary>
		/// Ensure no serialisation of this option
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeFont()
		{
			return false;
		}

		/// <summary>
		/// Should not be serialised, as we override the colours etc.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete]
		public new Color BackColor
		{
			get { return base.BackColor; }
			set { }
		}

		/// <summary>
		/// Ensure no serialisation of this option
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeBackColor()
		{
			return false;
		}

		/// <summary>
		/// Should not be serialised, as we override the colours etc.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete]
		public new Color ForeColor
		{
			get { return base.ForeColor; }
			set { }
		}

		/// <summary>
		/// Ensure no serialisation of this option
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeForeColor()
		{
			return false;
		}

		internal void SetScheme(Common.Scheme._Button scheme)
		{
			_scheme = scheme;
			// Goes through base for the same reason: the hidden properties' setters do nothing.
			base.Font = scheme.Font;
			base.BackColor = scheme.BackColor;
			base.ForeColor = scheme.ForeColor;
		}
	}
}

#pragma warning restore 612
#pragma warning restore 618
