/*
 * An ObjectListView that paints its own column headers, using the colours, fonts and divider width
 * held in a Scheme._ListView. OnDrawColumnHeader fills each header cell, draws a divider strip, a
 * sort triangle on the primary sort column and the title. When ShowToggleCheck is set, it also
 * places a separate select-all CheckBox over the header's left edge. Toggling that box checks or
 * unchecks the selected items, or every item when none is selected, then raises
 * SelectAllCheckChanged. Each layout pass reapplies the scheme's font, colours and empty-list
 * overlay style.
 */
namespace GaldaVel.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using BrightIdeasSoftware;
    using static GaldaVel.Controls.Common;
    using OLVColumn = BrightIdeasSoftware.OLVColumn;

    public class SUListView : ObjectListView
    {
        /// <summary>
        /// Read without a null check by header painting and by the layout helpers, so it must be
        /// set before the control paints.
        /// </summary>
        private Scheme._ListView _scheme;

        /// <summary>
        /// Raised after a select-all toggle has been copied onto the items.
        /// </summary>
        public event EventHandler<EventArgs> SelectAllCheckChanged;

        /// <summary>
        /// Select-all box. It is added to the list's parent rather than to the list, so its
        /// location is in the parent's coordinates.
        /// </summary>
        private CheckBox _checkbox;

        public SUListView()
        {

            // Done first, because every later paint and layout step reads _scheme.
            SetScheme(Scheme.ListView);

            base.BorderStyle = BorderStyle.None;

            OwnerDrawnHeader = true;
            // The base property is used because the OwnerDraw override below discards writes.
            base.OwnerDraw = true;

            DrawColumnHeader += this.SUListView_DrawColumnHeader;
            Layout += this.SUListView_Layout;

            _checkbox = new CheckBox();
            // Parent is still null while the constructor runs, so OnDrawColumnHeader attaches the
            // box to the parent later.
            _checkbox.Parent = Parent;
            _checkbox.Size = new Size(15, 15);
            _checkbox.CheckedChanged += _checkbox_CheckedChanged;
            // Focus is handed back to the list, so a click on the box leaves keyboard focus on the
            // list.
            _checkbox.GotFocus += (s, e) => Focus();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public new BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            // Writes are ignored, so the borderless style set in the constructor stays.
            set { /* Hidden */ }
        }

        /// <summary>
        /// Returning false stops the designer from writing this property into form code.
        /// </summary>
        public new bool ShouldSerializeBorderStyle()
        {
            return false;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public new bool OwnerDraw
        {
            get { return base.OwnerDraw; }
            set { /* Hidden */ }
        }


        public new bool ShouldSerializeOwnerDraw()
        {
            return false;
        }

        /// <summary>
        /// When true, header painting shows the select-all box and shifts the first column's
        /// left-aligned title past it.
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(false)]
        public bool ShowToggleCheck { get; set; }

        internal void SetScheme(Scheme._ListView scheme)
        {
            _scheme = scheme;
        }

        /// <summary>
        /// If the box was checked, clearing it raises CheckedChanged. That handler applies false to
        /// the selected items, or to all items, and raises SelectAllCheckChanged.
        /// </summary>
        public void UncheckAll()
        {
            foreach (ListViewItem item in Items)
            {
                item.Checked = false;
            }
            _checkbox.Checked = false;
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = false;

            var graphics = e.Graphics;
            var bounds = e.Bounds;

            if (ShowToggleCheck)
            {
                if (_checkbox.Parent == null)
                {
                    _checkbox.Parent = this.Parent;
                }
                // Offsets from the list's own location in parent coordinates: a list at (10,20)
                // puts the box at (13,28).
                _checkbox.Location = new Point(this.Location.X + 3, this.Location.Y + 8);
                _checkbox.BringToFront();
                _checkbox.Visible = true;
            }
            else
            {
                _checkbox.Visible = false;
            }
            // The divider is drawn on the left side of the cell.
            bounds.Width -= _scheme.HeaderDividerWidth;

            // Draw background and divider
            using (var brush = new SolidBrush(_scheme.HeaderBackColor))
                graphics.FillRectangle(brush, bounds);
            // After the shrink, the divider fills the last HeaderDividerWidth pixels of the cell.
            // For a 100-wide cell and a width of 1, the background covers 0–98 and the divider
            // sits at x=99.
            using (var brush = new SolidBrush(_scheme.HeaderDividerColor))
                graphics.FillRectangle(brush, bounds.Right, bounds.Top, _scheme.HeaderDividerWidth, bounds.Height);

            // Draw triangle, if the column is sorted
            var column = this.AllColumns[e.ColumnIndex];
            // Only the primary sort column gets a triangle.
            if (column == PrimarySortColumn)
            {
                using (var brush = new SolidBrush(_scheme.HighlightBackColor))
                {
                    var path = new GraphicsPath(FillMode.Winding);
                    var top = bounds.Top + 5;
                    var bottom = top + 5;
                    // The triangle is 10 wide and 5 tall, 5 px below the top, with its right edge
                    // 5 px left of the divider. Right=99 and Top=0 give left 84, right 94, middle
                    // 89, top 5, bottom 10.
                    var left = bounds.Right - 15;
                    var right = left + 10;
                    var middle = (left + right) / 2;
                    var order = PrimarySortOrder;
                    // Any other order, such as SortOrder.None, draws nothing.
                    switch (order)
                    {
                        // Ascending points upward, from a bottom base to a top apex. FillPath
                        // closes the open figure back to the start point.
                        case SortOrder.Ascending:
                            path.AddLine(new Point(left, bottom), new Point(right, bottom));
                            path.AddLine(new Point(right, bottom), new Point(middle, top));// close it
                            graphics.FillPath(brush, path);
                            break;
                        // Descending mirrors it, with the base at the top and the apex below.
                        case SortOrder.Descending:
                            path.AddLine(new Point(left, top), new Point(right, top));
                            path.AddLine(new Point(right, top), new Point(middle, bottom));// close it
                            graphics.FillPath(brush, path);
                            break;
                    }
                }
            }

            // Draw title text
            using (var brush = new SolidBrush(_scheme.HeaderForeColor))
            {
                var size = graphics.MeasureString(e.Header.Text, _scheme.HeaderFont);
                var indent = 0;
                if (e.ColumnIndex == 0 && ShowToggleCheck)
                {
                    // Distance from the list's left edge to 5 px past the box. List Left 10 and
                    // box X 13 with width 15 give 28+5−10=23.
                    indent = _checkbox.Right + 5 - this.Left;
                }
                float textX = bounds.Left + indent;
                // Right and center alignment replace textX entirely, so the indent only shifts
                // left-aligned titles.
                if (e.Header.TextAlign == HorizontalAlignment.Right)
                {
                    textX = bounds.Right - size.Width;
                }
                else if (e.Header.TextAlign == HorizontalAlignment.Center)
                {
                    textX = bounds.Left + bounds.Width / 2 - size.Width / 2f;
                }
                // Centres the measured text height inside the header cell.
                var textY = bounds.Top + (bounds.Height - size.Height) / 2;
                graphics.DrawString(e.Header.Text, _scheme.HeaderFont, brush, textX, textY);
            }
        }

        void SUListView_Layout(object sender, LayoutEventArgs e)
        {
            // Repeated on every layout, so scheme changes take effect on the next layout pass.
            ConfigureEmptyOverlay();
            ConfigureRendering();
        }

        /// <summary>
        /// Paints background, divider and title the same way, but always left-aligned, with no sort
        /// triangle or checkbox indent.
        /// </summary>
        void SUListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = false;

            var graphics = e.Graphics;
            var bounds = e.Bounds;

            // The divider is drawn on the left side of the cell.
            bounds.Width -= _scheme.HeaderDividerWidth;

            // Draw background and divider
            using (var brush = new SolidBrush(_scheme.HeaderBackColor))
                graphics.FillRectangle(brush, bounds);
            using (var brush = new SolidBrush(_scheme.HeaderDividerColor))
                graphics.FillRectangle(brush, bounds.Right, bounds.Top, _scheme.HeaderDividerWidth, bounds.Height);


            // Draw title text
            using (var brush = new SolidBrush(_scheme.HeaderForeColor))
            {
                var size = graphics.MeasureString(e.Header.Text, _scheme.HeaderFont);
                float textX = bounds.Left;
                float textY = bounds.Top + (bounds.Height - size.Height) / 2.0f;
                graphics.DrawString(e.Header.Text, _scheme.HeaderFont, brush, textX, textY);
            }
        }

        private void ConfigureEmptyOverlay()
        {
            var overlay = this.EmptyListMsgOverlay as TextOverlay;
            // Matches the list background and removes the border, so the empty message appears as
            // plain text.
            overlay.BackColor = this.BackColor;
            overlay.TextColor = _scheme.EmptyForeColor;
            overlay.Font = _scheme.EmptyFont;
            overlay.BorderWidth = 0;
        }

        void ConfigureRendering()
        {
            this.Font = _scheme.Font;
            this.ForeColor = _scheme.ForeColor;
            this.HighlightBackgroundColor = _scheme.HighlightBackColor;
            this.HighlightForegroundColor = _scheme.HighlightForeColor;
        }

        void _checkbox_CheckedChanged(object sender, EventArgs e)
        {
            // A non-empty selection limits the toggle to the selected items; otherwise every item
            // follows the box.
            if (SelectedItems.Count > 0)
            {
                foreach (ListViewItem item in SelectedItems)
                {
                    item.Checked = _checkbox.Checked;
                }
            }
            else
            {
                foreach (ListViewItem item in Items)
                {
                    item.Checked = _checkbox.Checked;
                }
            }

            if (SelectAllCheckChanged != null)
            {
                SelectAllCheckChanged(this, EventArgs.Empty);
            }
        }
    }
}
