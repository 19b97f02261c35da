using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace GaldaVel.Controls
{
    /// <summary>
    /// Represents a <see cref="Label"/> whose properties are defined by <see cref="Common.Scheme"/>.
    /// </summary>
    public class SULabel : Label
    {
        private Lazy<ToolTip> _tooltip;
        private Common.Scheme._Label _scheme;

        public SULabel()
        {
            SetScheme(Common.Scheme.Label);
            // The ToolTip is created only on first use, so labels without tooltip text never
            // allocate one.
            _tooltip = new Lazy<ToolTip>(() =>
                {
                    return new ToolTip();
                });
        }

        #region Stripped Designer Properties..
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Font Font
        {
            get { return base.Font; }
            // Assignments are ignored; the font comes only from the scheme in SetScheme.
            set { }
        }

        /// <summary>
        /// Prevents the Font property from being serialized.
        /// </summary>
        public bool ShouldSerializeFont()
        {
            return false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new Color ForeColor
        {
            get { return base.ForeColor; }
            // Assignments are ignored; the colour comes only from the scheme.
            set { }
        }

        /// <summary>
        /// Prevents the ForeColor property from being serialized.
        /// </summary>
        public bool ShouldSerializeForeColor()
        {
            return false;
        }

        /// <summary>
        /// BackColor can still be set in code, for example by SUInfoBlock, but is hidden from the
        /// designer and never serialized.
        /// </summary>
        [BrowsableAttribute(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// Prevents the BackColor property from being serialized.
        /// </summary>
        public bool ShouldSerializeBackColor()
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Gets or sets the whether the tooltip should be shown.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowTooltip { get; set; }

        /// <summary>
        /// Gets or sets the text for the tooltip.
        /// </summary>
        [DefaultValue(null)]
        public string Tooltip
        {
            get
            {
                // Reading never creates the ToolTip; without one an empty string is returned.
                return _tooltip.IsValueCreated ? _tooltip.Value.GetToolTip(this) : string.Empty;
            }
            set
            {
                // Null or empty text is ignored, so a tooltip already set cannot be cleared here.
                if (!string.IsNullOrEmpty(value))
                    _tooltip.Value.SetToolTip(this, value);
            }
        }
        /// <summary>
        /// Writes to the base properties, because the Font and ForeColor hidden above ignore
        /// assignments.
        /// </summary>
        internal void SetScheme(Common.Scheme._Label scheme)
        {
            _scheme = scheme;
            base.Font = _scheme.Font;
            base.ForeColor = _scheme.ForeColor;
        }
    }
}
