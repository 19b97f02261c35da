using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
#pragma warning disable 0109
namespace GaldaVel.Controls
{
    /// <summary>
    /// A picture box that acts as a button with normal, hot, selected and disabled images.
    /// </summary>
    public class SUImageButton : PictureBox
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="SUImageButton"/> class.
        /// </summary>
        public SUImageButton()
        {
            // The base setter is used because the Cursor property hidden below ignores every
            // assignment, so this is the only place the hand cursor is set.
            base.Cursor = Cursors.Hand;
            BackgroundImageLayout = ImageLayout.Center;

            // DesignMode is always false inside a constructor because no site is assigned yet, so
            // these handlers are attached in the designer too.
            if (!DesignMode)
            {
                MouseEnter += Child_MouseEnter;
                MouseLeave += Child_MouseLeave;
                MouseDown += Child_MouseDown;
                MouseUp += Child_MouseUp;
            }
        }

        #region Strip Designer Properties...

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new System.Windows.Forms.Cursor Cursor
        {
            get { return base.Cursor; }
            // Assignments are ignored so the cursor stays the hand set in the constructor.
            set { }
        }

        /// <summary>
        /// Prevents the Cursor property from being serialized.
        /// </summary>
        public bool ShouldSerializeCursor()
        {
            return false;
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(ImageLayout.Center)]
        public new ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set
            {
                base.BackgroundImageLayout = value;
            }
        }

        /// <summary>
        /// Prevents the BackgroundImageLayout property from being serialized.
        /// </summary>
        public bool ShouldSerializeBackgroundImageLayout()
        {
            return false;
        }

        #endregion

        #region Additional Hot & UnAvailable PROPERTIES...

        private Image _normalImage;

        /// <summary>
        /// Gets or sets the normal image of the button.
        /// </summary>
        [DefaultValue(null)]
        public Image Image
        {
            get { return _normalImage; }
            // Setting the normal image also shows it at once, even while the button is disabled.
            set { this.BackgroundImage = _normalImage = value; }
        }

        private Image _hotImage;

        /// <summary>
        /// Gets or sets the image of the button when the mouse is over it.
        /// </summary>
        [DefaultValue(null)]
        public Image HotImage
        {
            get { return _hotImage; }
            set { _hotImage = value; }
        }

        private Image _selectedImage;

        /// <summary>
        /// Gets or sets the image of the button while it is pressed.
        /// </summary>
        [DefaultValue(null)]
        public Image SelectedImage
        {
            get { return _selectedImage; }
            set { _selectedImage = value; }
        }

        private Image _notEnabledImage;

        /// <summary>
        /// Gets or sets the image of the button when the button is not enabled.
        /// </summary>
        [DefaultValue(null)]
        public Image NotEnabledImage
        {
            get { return _notEnabledImage; }
            set { _notEnabledImage = value; }
        }

        #endregion

        #region Tooltip...

        private ToolTip _tooltip;

        /// <summary>
        /// Gets or sets the tool tip for the button.
        /// </summary>
        [DefaultValue(null)]
        public string ToolTip
        {
            get
            {
                // With no tooltip object there is no text, so null is returned rather than an
                // empty string.
                return (_tooltip != null) ? _tooltip.GetToolTip(this) : null;
            }

            set
            {
                // If there is no tooltip text, get rid of the tooltip object.
                if (String.IsNullOrEmpty(value))
                {
                    if (_tooltip != null)
                    {
                        _tooltip.Dispose();
                        _tooltip = null;
                    }
                    return;
                }

                // If there needs to be a tooltip, but we don't have one yet, create it.
                if (_tooltip == null)
                {
                    _tooltip = new ToolTip();
                }

                // Clear out the text before setting the new text.
                _tooltip.RemoveAll();
                _tooltip.SetToolTip(this, value);
                _tooltip.Active = true;
            }
        }

        #endregion

        /// <summary>
        /// This hides Control.Enabled, so the image swap runs only when the property is set through
        /// an SUImageButton reference.
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;

                // With no disabled image, the current image stays as it was.
                if (!Enabled)
                {
                    if (_notEnabledImage != null)
                        this.BackgroundImage = _notEnabledImage;
                }
                else
                {
                    // The Enabled check here is always true, since this branch runs only when the
                    // button is enabled.
                    if (Image != null && Enabled)
                        this.BackgroundImage = Image;
                }
            }
        }


        #region Events...

        private void Child_MouseLeave(object sender, EventArgs e)
        {
            if (Image != null && Enabled)
                this.BackgroundImage = Image;
        }

        private void Child_MouseEnter(object sender, EventArgs e)
        {
            if (HotImage != null && Enabled)
                this.BackgroundImage = HotImage;
        }

        private void Child_MouseUp(object sender, MouseEventArgs e)
        {
            // MouseUp can arrive after a click handler disposed the button, so nothing is drawn on
            // a disposed control.
            if (!IsDisposed && Image != null && Enabled)
            {
                Point mousePos = MousePosition;
                // MouseUp comes after the capture ends, so the pointer may now be outside; inside
                // shows the hot image, outside the normal one.
                if (RectangleToScreen(ClientRectangle).Contains(mousePos))
                {
                    // If HotImage is null this leaves the pressed image showing.
                    Child_MouseEnter(sender, e);
                }
                else
                    this.BackgroundImage = Image;

            }
        }

        private void Child_MouseDown(object sender, MouseEventArgs e)
        {
            if (SelectedImage != null && Enabled)
                this.BackgroundImage = SelectedImage;
        }

        #endregion
    }
}
