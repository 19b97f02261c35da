using System;

using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using static GaldaVel.Controls.Common;

namespace GaldaVel.Controls
{
    /// <summary>
    /// A selectable item shown in a combo box drop-down.
    /// </summary>
    public class SUComboBoxItem : UserControl
    {
        // Properties.
        private SUState            _state;
        private Scheme._ComboBox    _scheme;
        private string             _valueMember;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblText;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SUComboBoxItem()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates lblText, and must come before the
            // font and colour lines below, which read _scheme.
            SetScheme(Scheme.ComboBox);
      
            if(!(DesignMode))
            {
                // The label covers most of the item, so its pointer events go to the same
                // handlers. Otherwise moving onto the text would drop the hot state, and clicks on
                // it would never reach Click subscribers.
                MouseEnter += new EventHandler(Child_MouseEnter);
                MouseLeave += new EventHandler(Child_MouseLeave);
                MouseDown  += new MouseEventHandler(Child_MouseDown);
                MouseUp    += new MouseEventHandler(Child_MouseUp);
          
                lblText.MouseEnter += new EventHandler(Child_MouseEnter);
                lblText.MouseLeave += new EventHandler(Child_MouseLeave);
                lblText.MouseDown  += new MouseEventHandler(Child_MouseDown);
                lblText.MouseUp    += new MouseEventHandler(Child_MouseUp);
                lblText.Click      += new EventHandler(Child_Click);
            }

            lblText.Font      = _scheme.Label.Font;
            lblText.ForeColor = _scheme.Label.ForeColor;
            // Set on the base property because the Cursor property below ignores assignments, so
            // the item always shows the hand cursor.
            base.Cursor       = Cursors.Hand;
        }

        /// <summary>
        /// Gets or sets the cursor. This is overridden and actually implements hiding the main cursor.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Cursor Cursor
        {
            get => base.Cursor;
            // Assignments are discarded, so the hand cursor set in the constructor stays in place.
            set { }
        }

        /// <summary>
        /// Gets or sets the text of the item.
        /// </summary>
        [DefaultValue("")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string DisplayMember
        {
            get => lblText.Text;
            set => lblText.Text = value;
        }

        /// <summary>
        /// Gets or sets a value to be saved with the control. This is the way to get the item you select.
        /// </summary>
        [DefaultValue("")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ValueMember
        {
            get => _valueMember;
            set => _valueMember = value;
        }

        /// <summary>
        /// Gets or sets the current state.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SUState State
        {
            get => _state;
            set
            {
                // Raising only on a real change means enter and leave events with the same result
                // neither repaint nor notify.
                if(_state != value)
                {
                    _state = value;
                    OnStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Sets the current scheme.
        /// </summary>
        /// <param name="scheme"></param>
        internal void SetScheme(Scheme._ComboBox scheme)
        {
            _scheme = scheme;
            BackColor = scheme.BackColor;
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
            // A Click handler may dispose the item, and WinForms raises Click before MouseUp, so
            // the hit test is skipped then.
            if(!(IsDisposed)) UpdateHot();
        }

        /// <summary>
        /// Click event.
        /// </summary>
        void Child_Click(object sender, EventArgs e)
        {
            // Re-raised as the item's own Click so subscribers get the item, not the label, as
            // sender.
            OnClick(EventArgs.Empty);
        }

        /// <summary>
        /// Updates the hot state.
        /// </summary>
        private void UpdateHot()
        {
            // MousePosition is in screen coordinates, so the client area is converted first.
            // Testing the real position keeps the item hot when the pointer only moves between the
            // item and its label.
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
            // With no border, nothing drawn here depends on the state, so the repaint is skipped.
            // Passing true also repaints the label on top.
            if(_scheme.BorderWidth > 0) Invalidate(true);
            if(StateChanged != null) StateChanged(this, e);
        }

        /// <summary>
        /// Paints the background.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // Only Hot draws a border. Selected and Normal show the plain background.
            if(_state == SUState.Hot)
            {
                int w = _scheme.BorderWidth;
                if(w > 0)
                {
                    Graphics g = e.Graphics;

                    using(Pen p = new Pen(_scheme.BorderColor, w))
                    {
                        Rectangle r = ClientRectangle;

                        // Example: a 230x26 item with width 2 gets an outline at (1,1) sized
                        // 228x24, pulling the right and bottom edges in by the pen width.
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
            lblText = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // lblText
            // 
            lblText.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            lblText.Cursor = System.Windows.Forms.Cursors.Hand;
            lblText.Font = new Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblText.ForeColor = Color.White;
            lblText.Location = new Point(3, 3);
            lblText.Name = "lblText";
            lblText.Size = new Size(224, 20);
            lblText.TabIndex = 0;
            lblText.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // SUComboBoxItem
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(lblText);
            Name = "SUComboBoxItem";
            Size = new Size(230, 26);
            ResumeLayout(false);
        }
        #endregion
    }
}
