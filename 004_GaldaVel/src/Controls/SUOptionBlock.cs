using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using static GaldaVel.Controls.Common;

namespace GaldaVel.Controls
{
	/// <summary>
	/// Used as an intelligent replacement for link labels.
	/// </summary>
	public class SUOptionBlock : UserControl
	{
		// Properties.
		private Scheme._OptionBlock	_scheme;
		private Image			_normalImage;
		private	Image			_hotImage;
		private	Image			_selectedImage;
		private SUState			_state;

		private System.ComponentModel.IContainer components;
		protected SULinkLabel label;
		protected System.Windows.Forms.PictureBox pictureBox;
		protected SULabel info;

		// Constructors.
		public SUOptionBlock()
		{
			InitializeComponent();

			// Must follow InitializeComponent, which creates the label and info controls that
			// SetScheme hands sub-schemes to.
			SetScheme(Scheme.OptionBlock);

			if(!(DesignMode))
			{
				// The child controls cover most of the tile, so their pointer events share these
				// handlers. UpdateHot then decides from the real pointer position whether the tile
				// as a whole is hot.
				MouseEnter += new EventHandler(Child_MouseEnter);
				MouseLeave += new EventHandler(Child_MouseLeave);
				MouseDown  += new MouseEventHandler(Child_MouseDown);
				MouseUp    += new MouseEventHandler(Child_MouseUp);

				pictureBox.MouseEnter += new EventHandler(Child_MouseEnter);
				pictureBox.MouseLeave += new EventHandler(Child_MouseLeave);
				pictureBox.Click      += new EventHandler(Child_Click);
				pictureBox.MouseDown  += new MouseEventHandler(Child_MouseDown);
				pictureBox.MouseUp    += new MouseEventHandler(Child_MouseUp);

				label.MouseEnter      += new EventHandler(Child_MouseEnter);
				label.MouseLeave      += new EventHandler(Child_MouseLeave);
				label.MouseDown       += new MouseEventHandler(Child_MouseDown);
				label.MouseUp         += new MouseEventHandler(Child_MouseUp);
				label.Click           += new EventHandler(Child_Click);

				info.MouseEnter       += new EventHandler(Child_MouseEnter);
				info.MouseLeave       += new EventHandler(Child_MouseLeave);
				info.MouseDown        += new MouseEventHandler(Child_MouseDown);
				info.MouseUp          += new MouseEventHandler(Child_MouseUp);
				info.Click            += new EventHandler(Child_Click);
			}

			// Set on the base property because the Cursor property below ignores assignments.
			base.Cursor = Cursors.Hand;
		}

		/// <summary>
		/// Gets or sets the cursor. This is overridden and actually implements hiding the main cursor.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete]
		public new Cursor Cursor
		{
			get { return base.Cursor; }
			set { }
		}

		/// <summary>
		/// Returning false keeps the designer from writing a Cursor value into form code.
		/// </summary>
		public bool ShouldSerializeCursor()
		{
			return(false);
		}

		/// <summary>
		/// Gets or sets the font of the control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Font Font
		{
			get { return base.Font; }
			// Assignments are discarded, so the control's own Font never changes.
			set { }
		}

		public bool ShouldSerializeFont()
		{
			return(false);
		}

		/// <summary>
		/// Gets or sets the background image layout.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(ImageLayout.Center)]
		public new ImageLayout BackgroundImageLayout
		{
			get { return(base.BackgroundImageLayout); }
			set { base.BackgroundImageLayout = value; }
		}

		/// <summary>
		/// Gets or sets the text of the label.
		/// </summary>
		[DefaultValue("")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Text
		{
			// Declared with new, so code holding the block as a Control reads and writes the base
			// text, not the label.
			get { return(label.Text); }
			set { label.Text = value; }
		}

		/// <summary>
		/// Gets or sets the information text.
		/// </summary>
		[DefaultValue("")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Information
		{
			get { return(info.Text); }
			set { info.Text = value; }
		}

		/// <summary>
		/// Gets or sets the tooltip of the label.
		/// </summary>
		[DefaultValue("")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Tooltip
		{
			get { return(label.Tooltip); }
			set { label.Tooltip = value; }
		}

		/// <summary>
		/// Gets or sets the image of the box.
		/// </summary>
		[DefaultValue(null)]
		public Image Image
		{
			get { return _normalImage; }
			// Stored and shown at once. The hot and selected images are only stored and appear on
			// the next state change.
			set { _normalImage = value; pictureBox.BackgroundImage = value; }
		}

		/// <summary>
		/// Gets or sets the image of the box when the state is hot.
		/// </summary>
		[DefaultValue(null)]
		public Image HotImage
		{
			get { return _hotImage; }
			set { _hotImage = value; }
		}

		/// <summary>
		/// Gets or sets the image of the box when selected.
		/// </summary>
		[DefaultValue(null)]
		public Image SelectedImage
		{
			get { return _selectedImage; }
			set { _selectedImage = value; }
		}

		/// <summary>
		/// Gets or sets the current state.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SUState State
		{
			get { return _state; }
			set { if(_state != value) { _state = value; OnStateChanged(EventArgs.Empty); } }
		}

		/// <summary>
		/// Sets the current scheme.
		/// </summary>
		/// <param name="scheme"></param>
		internal void SetScheme(Scheme._OptionBlock scheme)
		{
			_scheme = scheme;
			BackColor = scheme.BackColor;

			label.SetScheme(scheme.Label);
			info.SetScheme(scheme.Info);
		}
	
		/// <summary>
		/// Mouse leaves.
		/// </summary>
		void Child_MouseLeave (object sender, EventArgs e)
		{
			UpdateHot();
		}

		/// <summary>
		/// Mouse enters.
		/// </summary>
		void Child_MouseEnter(object sender, EventArgs e)
		{
			UpdateHot();
		}

		/// <summary>
		/// Mouse is pressed.
		/// </summary>
		void Child_MouseDown(object sender, MouseEventArgs e)
		{
			State = SUState.Selected;
		}

		/// <summary>
		/// Mouse is released.
		/// </summary>
		void Child_MouseUp(object sender, MouseEventArgs e)
		{
			// A Click handler may dispose the tile, and WinForms raises Click before MouseUp, so
			// the hit test is skipped then.
			if(!(IsDisposed)) UpdateHot();
		}

		/// <summary>
		/// Click event.
		/// </summary>
		void Child_Click(object sender, EventArgs e)
		{
			OnClick(EventArgs.Empty);
		}

		/// <summary>
		/// Updates the hot state.
		/// </summary>
		private void UpdateHot()
		{
			// MousePosition is in screen coordinates, so the client area is converted before the
			// test.
			bool containsPoint = RectangleToScreen(ClientRectangle).Contains(MousePosition);

			State = containsPoint ? SUState.Hot : SUState.Normal;
		}

		/// <summary>
		/// Raised when the state is changed.
		/// </summary>
		public event EventHandler StateChanged;
	
		/// <summary>
		/// Invokes the state change event.
		/// </summary>
		protected void OnStateChanged(EventArgs e)
		{
			// Starts from the normal image. Hot and Selected swap in their own image only when one
			// is set.
			Image image = Image;

			if((_state == SUState.Selected) && (SelectedImage != null)) image = SelectedImage;
			if((_state == SUState.Hot)      && (HotImage      != null)) image = HotImage;

			// When no image applies to the state, the picture box keeps what it already shows.
			if(image != null)
			{
				pictureBox.BackgroundImage = image;
			}

			// Selected counts as hot here, so the border is also drawn while pressed. This is set
			// before Invalidate so the repaint reads the new value.
			label.Hot = (_state != SUState.Normal);

			// The picture box repaints itself when its image changes. This repaint covers the
			// border, and passing true also repaints the children over it.
			if(_scheme.BorderWidth > 0) Invalidate(true);
			if(StateChanged != null) StateChanged(this, e);
		}

		/// <summary>
		/// Paints the background.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			// label.Hot decides rather than _state, and it is true for both Hot and Selected.
			if(label.Hot)
			{
				int w = _scheme.BorderWidth;
				if(w > 0)
				{
					Graphics g = e.Graphics;

					using(Pen p = new Pen(_scheme.BorderColor, w))
					{
						Rectangle r = ClientRectangle;

						// Example: the 270x100 tile with width 2 gets an outline at (1,1) sized
						// 268x98, pulling the right and bottom edges in by the pen width.
						r.Offset(1, 1);
						r.Width  -= w;
						r.Height -= w;

						g.DrawRectangle(p, r);
					}
				}
			}
		}
	
		/// <summary>
		/// Disposes the object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			label = new SULinkLabel();
			pictureBox = new System.Windows.Forms.PictureBox();
			info = new SULabel();
			((System.ComponentModel.ISupportInitialize)(pictureBox)).BeginInit();
			SuspendLayout();
			// 
			// label
			// 
			label.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
			label.Cursor = System.Windows.Forms.Cursors.Hand;
			label.Location = new Point(8, 8);
			label.Name = "label";
			label.Size = new Size(200, 48);
			label.TabIndex = 0;
			label.Tooltip = "";
			// 
			// pictureBox
			// 
			pictureBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			pictureBox.BackColor = Color.Transparent;
			pictureBox.BackgroundImageLayout = ImageLayout.Center;
			pictureBox.Location = new Point(216, 8);
			pictureBox.Name = "pictureBox";
			pictureBox.Size = new Size(48, 48);
			pictureBox.TabIndex = 1;
			pictureBox.TabStop = false;
			// 
			// info
			// 
			info.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
			info.Cursor = System.Windows.Forms.Cursors.Hand;
			info.Location = new Point(8, 64);
			info.Name = "info";
			info.Size = new Size(256, 32);
			info.TabIndex = 2;
			info.Tooltip = "";
			// 
			// SUOptionBlock
			// 
			BackgroundImageLayout = ImageLayout.Center;
			Controls.Add(info);
			Controls.Add(pictureBox);
			Controls.Add(label);
			DoubleBuffered = true;
			Name = "SUOptionBlock";
			Size = new Size(270, 100);
			((System.ComponentModel.ISupportInitialize)(pictureBox)).EndInit();
			ResumeLayout(false);
		}
		#endregion
	}
}
