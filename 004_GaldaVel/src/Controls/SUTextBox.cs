using System;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using GaldaVel.Client.Properties;

namespace GaldaVel.Controls
{
	/// <summary>
	///     Single-line/multi-line textbox with hint and optional password field
	///     for Sage-Unity applications.
	/// </summary>
	[SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly"),
	 SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
	public class SUTextBox : UserControl
	{
		#region Private Fields

		/// <summary>
		/// Scheme last passed to SetScheme. The constructor sets it before any paint, and
		/// OnPaintBackground reads it on every background paint.
		/// </summary>
		private Common.Scheme._TextBox _scheme;

		#endregion // Private Fields

		//========================================================================
		//						CONSTRUCTOR / DESTRUCTOR
		//========================================================================
		#region Constructor / Destructor

		public SUTextBox()
		{
			// Must run first, because SetScheme below writes to textBox, which exists only after
			// InitializeComponent has created it.
			InitializeComponent();

			// The inner box draws no border of its own. The themed border is painted around it by
			// OnPaintBackground.
			textBox.BorderStyle = BorderStyle.None;
			// Forwards edits in the inner box to this control's own TextChanged event.
			textBox.TextChanged += textBox_TextChanged;
			textBox.ScrollBars = ScrollBars.Both;

			// Applied last so the scheme's colours and font replace the font set in
			// InitializeComponent.
			SetScheme(Common.Scheme.TextBox);
		}

		#endregion // Constructor / Destructor

		//========================================================================
		//							PUBLIC PROPERTIES
		//========================================================================
		#region Public Properties

		/// <summary>
		///     Do not use this property, it is overriden to satisfy the Solution Analysis tool.
		/// </summary>
		[Browsable(false),
		 Obsolete,
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 EditorBrowsable(EditorBrowsableState.Never)]
		public new Font Font
		{
			// Returns the UserControl's own font, not the scheme font the inner box uses.
			// Assignments are discarded.
			get { return base.Font; }
			set { }
		}

		/// <summary>
		/// By the designer's ShouldSerialize naming convention, returning false keeps Font out of
		/// generated designer code.
		/// </summary>
		public bool ShouldSerializeFont()
		{
			return false;
		}

		/// <summary>
		///     Do not use this property, it is overriden to satisfy the Solution Analysis tool.
		/// </summary>
		[Browsable(false),
		 Obsolete,
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 EditorBrowsable(EditorBrowsableState.Never)]
		public new Color BackColor
		{
			// Assignments are discarded. The colours actually shown come from the scheme through
			// SetScheme.
			get { return base.BackColor; }
			set { }
		}

		public bool ShouldSerializeBackColor()
		{
			return false;
		}

		/// <summary>
		///     Do not use this property, it is overriden to satisfy the Solution Analysis tool.
		/// </summary>
		[Browsable(false),
		 Obsolete,
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 EditorBrowsable(EditorBrowsableState.Never)]
		public new Color ForeColor
		{
			get { return base.ForeColor; }
			set { }
		}

		public bool ShouldSerializeForeColor()
		{
			return false;
		}

		/// <summary>
		///     Gets or sets the text of the textbox.
		/// </summary>
		[Browsable(true),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 DefaultValue(null),
		 EditorBrowsable(EditorBrowsableState.Always)]
		public new string Text
		{
			// Reads and writes the inner box only. The UserControl's own Text is left untouched.
			get { return textBox.Text; }
			set { textBox.Text = value; }
		}

		/// <summary>
		///     Gets or sets the Hint text that shows up when there's no focus
		///     within the TextBox or no text is entered.
		/// </summary>
		[Browsable(true),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 DefaultValue(null),
		 EditorBrowsable(EditorBrowsableState.Always)]
		public string Hint
		{
			get { return textBox.Hint; }
			set { textBox.Hint = value; }
		}

		/// <summary>
		///     Gets or sets a value inidicating if the text must be locked.
		/// </summary>
		[Browsable(true),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 DefaultValue(false),
		 EditorBrowsable(EditorBrowsableState.Always)]
		public bool ReadOnly
		{
			get { return textBox.ReadOnly; }
			set { textBox.ReadOnly = value; }
		}

		/// <summary>
		///     Gets or sets a value indicating if the TextBox has Multi-Line behaviour or not.
		/// </summary>
		[Browsable(true),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 DefaultValue(false),
		 EditorBrowsable(EditorBrowsableState.Always)]
		public bool MultiLine
		{
			get { return textBox.Multiline; }
			set
			{
				textBox.Multiline = value;
				textBox.ScrollBars = value
				                     	? ScrollBars.Both
				                     	: ScrollBars.None;
			}
		}

		/// <summary>
		///     Gets or sets a value indicating if the textbox should be in IsPassword mode or not.
		/// </summary>
		[Browsable(true),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 DefaultValue(false),
		 EditorBrowsable(EditorBrowsableState.Always)]
		public bool IsPassword
		{
			// A PasswordChar of '\0' means no masking, so any other character counts as password
			// mode.
			get { return textBox.PasswordChar != '\0'; }
			set
			{
				// Masks with the first character of the Password resource string.
				if (value)
					textBox.PasswordChar = Resources.Password[0];
				else
					textBox.PasswordChar = '\0';
			}
		}

		#endregion // Public Properties

		//========================================================================
		//							INTERNAL METHODS
		//========================================================================
		#region Internal Methods

		internal void SetScheme(Common.Scheme._TextBox scheme)
		{
			_scheme = scheme;
			// Passed to the inner box first. Its hint drawing dereferences this scheme, so it must
			// be set before a hint is painted.
			textBox.SetScheme(scheme);
			textBox.BackColor = _scheme.BackColor;
			textBox.ForeColor = _scheme.ForeColor;
			// The hint is drawn with this same scheme font, so hint and typed text match.
			textBox.Font = _scheme.Font;
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			// Raised with this control as sender rather than the inner box.
			OnTextChanged(EventArgs.Empty);
		}

		#endregion // Internal Methods

		//========================================================================
		//							PUBLIC EVENTS
		//========================================================================
		#region Public Events

		private EventHandler _TextChanged;

		[Browsable(true),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 EditorBrowsable(EditorBrowsableState.Advanced)]
		public new event EventHandler TextChanged
		{
			// Handlers are kept apart from Control.TextChanged. Handlers attached through a
			// Control-typed reference reach the hidden base event instead and do not see edits in
			// the inner box.
			add { _TextChanged = (EventHandler) Delegate.Combine(_TextChanged, value); }
			remove { _TextChanged = (EventHandler) Delegate.Remove(_TextChanged, value); }
		}

		/// <summary>
		/// Hides rather than overrides Control.OnTextChanged, so only handlers in _TextChanged are
		/// raised here.
		/// </summary>
		protected virtual void OnTextChanged(EventArgs e)
		{
			if (_TextChanged != null)
				_TextChanged(this, e);
		}

		private void textBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// The same args object is passed on, so a subscriber that sets Handled also suppresses
			// the character in the inner box.
			OnKeyPressed(e);
		}

		/// <summary>
		///     Occurs when a character, space or backspace key is pressed while the control has focus.
		/// </summary>
		[Browsable(true),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 EditorBrowsable(EditorBrowsableState.Advanced)]
		public event EventHandler<KeyPressEventArgs> KeyPressed;

		protected virtual void OnKeyPressed(KeyPressEventArgs e)
		{
			if (KeyPressed != null)
				KeyPressed(this, e);
		}

		#endregion // Public Events

		//========================================================================
		//							OVERRIDEN METHODS
		//========================================================================
		#region Overriden Methods

		/// <summary>
		///     Draws the border of the SUTextbox using the current border width
		///     and color.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			// A zero or negative width draws no border at all.
			int borderWidth = _scheme.BorderWidth;
			if (borderWidth > 0)
			{
				Graphics graphics = e.Graphics;

				using (Pen pen = new Pen(_scheme.BorderColor, borderWidth))
				{
					Rectangle rect = ClientRectangle;
					// Example: the default 195x31 client area with a border width of 2 gives the
					// rectangle (1,1,192,28).
					rect.Offset(1, 1);
					rect.Width -= (borderWidth + 1);
					rect.Height -= (borderWidth + 1);
					graphics.DrawRectangle(pen, rect);
				}
			}
		}

		#endregion // Overriden Methods
		//========================================================================
		//						METHOD NOT MODIFIED FROM ORIGINAL
		//========================================================================
		#region Method not modified from original
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
		//========================================================================
		//							COMPONENTS
		//========================================================================
		#region Autogenerated Code

		private IContainer components = null;

		/// <summary>
		/// The inner box sits at (4,4) with size 188x23 inside the 195x31 control. It is anchored
		/// on all sides, so it keeps its insets for the border as the control resizes.
		/// </summary>
		private void InitializeComponent()
		{
			textBox = new HintTextBox();
			SuspendLayout();
			// 
			// textBox
			// 
			textBox.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left)
			                                    | AnchorStyles.Right))));
			textBox.BorderStyle = BorderStyle.None;
			textBox.Font = new Font("Segoe UI", 12.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
			textBox.Hint = null;
			textBox.Location = new Point(4, 4);
			textBox.Name = "textBox";
			textBox.Size = new Size(188, 23);
			textBox.TabIndex = 0;
			textBox.KeyPress += textBox_KeyPress;
			// 
			// SUTextBox
			//
			BackgroundImageLayout = ImageLayout.Center;
			Controls.Add(textBox);
			DoubleBuffered = true;
			Name = "SUTextBox";
			Size = new Size(195, 31);
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Protected so derived controls such as SUDropDown can resize and reorder it.
		/// </summary>
		protected HintTextBox textBox;

		#endregion // Autogenerated Code

		//========================================================================
		//							NESTED CLASSES
		//========================================================================
		#region Nested Classes

		/// <summary>
		///     TextBox with Hint Feature.
		///     Drawn text will appear dimmed when there's no focus on TextBox
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			MessageId = "1")]
		public class HintTextBox : TextBox
		{
			#region Fields

			/// <summary>
			/// A plain TextBox that overlays the Hint text itself in WndProc.
			/// </summary>
			private string _hint;
			private Common.Scheme._TextBox _scheme;

			#endregion // Fields

			//========================================================================
			//						CONSTRUCTOR / DESTRUCTOR
			//========================================================================
			#region Constructor / Destructor

			public HintTextBox()
			{
			}

			#endregion // Constructor / Destructor

			//========================================================================
			//							PUBLIC PROPERTIES
			//========================================================================
			#region Public Properties

			/// <summary>
			///     Gets or sets the text that's displayed in the control if it has no text and is not focused.
			/// </summary>
			public string Hint
			{
				get { return _hint; }
				set
				{
					_hint = value;
					// Repaints at once so the hint appears or vanishes without waiting for another
					// paint.
					Invalidate(true);
				}
			}

			internal void SetScheme(Common.Scheme._TextBox scheme)
			{
				_scheme = scheme;
			}

			#endregion // Public Properties
			//========================================================================
			//						METHOD NOT MODIFIED FROM ORIGINAL
			//========================================================================
			#region Method not modified from original
			protected override void WndProc(ref Message m)
			{
				// Base handling runs first so the hint is drawn over what it has just painted.
				base.WndProc(ref m);

				// The hint is drawn only when the box is unfocused and empty and a hint is set.
				// This requires SetScheme to have been called.
				if (m.Msg == 0x0f && !Focused && Text.Length == 0 && !String.IsNullOrEmpty(Hint))
				{
					PaintEventArgs args = new PaintEventArgs(Graphics.FromHwnd(m.HWnd), ClientRectangle);
					using (Graphics graphics = args.Graphics)
					using (Brush brush = new SolidBrush(_scheme.HintForeColor))
					{
						// Drawn from the top-left corner of the client area in the scheme's hint
						// colour and font.
						graphics.DrawString(Hint, _scheme.Font, brush, PointF.Empty);
					}
				}
			}

			#endregion
		}

		#endregion // Nested Classes
	}
}
