/*
 * A custom drop-down selector made of a label that shows the current choice and an image button
 * that opens a popup. The popup holds a scrolling flow panel of item controls. Items added as
 * strings or display/value pairs become item controls, and their clicks route through
 * ComboItemSelected. That method updates the label, closes the popup, records the index and raises
 * ItemSelected with the value member. ResizeComboItems fits the panel and popup to the items,
 * capped at DropDownHeight, and runs again whenever the panel resizes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GaldaVel.Client.Controls;
using GaldaVel.Client.Properties;
using System.Collections.Generic;
using GaldaVel.Client.CustomEvents;

namespace GaldaVel.Controls
{
    public class SUComboBox : UserControl
    {
        private FlowLayoutPanel _flwItems;
        private PopupWindow _popup;
        /// <summary>
        /// Changing DropDownHeight takes effect only on the next ResizeComboItems call, which
        /// happens on the next Add or panel resize.
        /// </summary>
        private int _dropDownHeight = 200;
        private int _selectedIndex;

        private IContainer components = null;
        private SUImageButton btnDropDown;
        private SULabel lblSelection;

        public SUComboBox()
        {
            InitializeComponent();

            _popup = new PopupWindow();
            // Width is still the designer size of 183 here, so the popup starts at 183 by 200
            // until the first item is added.
            _popup.Size = new Size(Width, DropDownHeight);
            _popup.Opened += _popup_Opened;
            _popup.Closed += _popup_Closed;
            _flwItems = new FlowLayoutPanel();
            _flwItems.AutoScroll = true;
            _flwItems.Anchor = AnchorStyles.None;
            _flwItems.AutoSize = false;
            _flwItems.MouseEnter += flwItems_MouseEnter;
            _flwItems.Resize += _flwItems_Resize;
            _popup.SetContent(_flwItems);
        }

        public event EventHandler<ComboItemSelectedEventArgs> ItemSelected;

        /// <summary>
        /// Index is the item's position in the panel, and Text carries the value member rather than
        /// the displayed text.
        /// </summary>
        protected void OnItemSelected(string item, int index)
        {
            if(ItemSelected != null)
            {
                ItemSelected(this, new ComboItemSelectedEventArgs
                {
                    Text = item,
                    Index = index
                });
            }
        }

        #region Properties

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.DefaultValue(200)]
        public int DropDownHeight
        {
            get { return _dropDownHeight; }
            set { _dropDownHeight = value; }
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public int ItemCount
        {
            get { return _flwItems.Controls.Count; }
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public int SelectedIndex
        {
            get { return _selectedIndex; }
        }

        #endregion


        #region Public Methods

        public void Add(string item)
        {
            AddRange(new string[]{ item });
        }

        public void AddRange(IEnumerable<string> items)
        {
            foreach(var item in items)
            {
                // A plain string is used for both display and value, so ItemSelected reports the
                // same text that the label shows.
                Add(new Tuple<string, string>(item, item));
            }
        }

        public void Add(Tuple<string, string> comboItem)
        {
            var item = new SUComboBoxItem
            {
                DisplayMember = comboItem.Item1,
                ValueMember = comboItem.Item2,
                Width = _flwItems.Width - 25
            };
            item.Click += cmbItemClick;

            _flwItems.Controls.Add(item);
            ResizeComboItems();
        }

        private void ResizeComboItems()
        {
            int height = 0;
            foreach(Control c in _flwItems.Controls)
            {
                // Sums each item's height plus its top and bottom margins. For example, three
                // items 24 high with 3-pixel margins give 90.
                height += (c.Height + c.Margin.Bottom + c.Margin.Top);
                c.Width = _flwItems.Width - 25;
            }

            // Below the cap, the panel gets 5 pixels of slack (90 becomes 95). Otherwise it is
            // clamped to DropDownHeight and AutoScroll lets the items scroll.
            if(height < DropDownHeight)
            {
                _flwItems.MinimumSize = new Size(Width - 2, height + 5);
            }
            else
            {
                _flwItems.MinimumSize = new Size(Width - 2, DropDownHeight);
            }
            // Equal minimum and maximum sizes pin the panel to exactly this size.
            _flwItems.MaximumSize = _flwItems.MinimumSize;

            // The popup is 5 pixels taller than the panel, so the 90-pixel example yields a
            // 100-pixel popup.
            _popup.Size = new Size(Width, _flwItems.MinimumSize.Height + 5);
        }

        public void Clear()
        {
            _flwItems.Controls.Clear();
            // Only the items and label text are reset; _selectedIndex keeps its last value.
            lblSelection.Text = string.Empty;
        }

        public void SetSelectedIndex(int index)
        {
            // Out-of-range indices do nothing and raise no event.
            if(_flwItems.Controls.Count > index && index >= 0)
            {
                var item = (SUComboBoxItem)_flwItems.Controls[index];
                ComboItemSelected(item);
            }
        } 
        #endregion

        #region Private Methods

        private void OpenPopup()
        {
            // Converts the label's position to screen coordinates so the popup opens directly
            // beneath the label.
            Point p = PointToScreen(lblSelection.Location);
            _popup.Show(p.X, p.Y + lblSelection.Height);
            // Resets every item's visual state so none appears highlighted from an earlier
            // opening.
            foreach(SUComboBoxItem item in _flwItems.Controls)
            {
                item.State = SUState.Normal;
            }
        }

        private void ClosePopup()
        {
            _popup.Close();
        }

        private void ComboItemSelected(SUComboBoxItem cmb)
        {
            lblSelection.Text = cmb.DisplayMember;
            cmb.State = SUState.Normal;
            ClosePopup();
            // Items are only appended by Add, so the panel position matches insertion order.
            _selectedIndex = _flwItems.Controls.IndexOf(cmb);
            OnItemSelected(cmb.ValueMember, _flwItems.Controls.IndexOf(cmb));
        }

        #endregion

        #region EventHandlers


        private void btnDropDownClick(object sender, EventArgs e)
        {
            OpenPopup();
        }

        private void cmbItemClick(object sender, EventArgs e)
        {
            var cmb = (SUComboBoxItem)sender;
            ComboItemSelected(cmb);
        }

        private void flwItems_MouseEnter(object sender, EventArgs e)
        {
            _flwItems.Focus();
        }

        void _popup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Re-enabled on close so the popup can be opened again.
            btnDropDown.Enabled = true;
        }

        void _popup_Opened(object sender, EventArgs e)
        {
            // While the popup is open, the button is disabled, so clicking it cannot reopen the
            // popup.
            btnDropDown.Enabled = false;
        }

        private void _flwItems_Resize(object sender, EventArgs e)
        {
            ResizeComboItems();
        }
        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lblSelection = new SULabel();
            btnDropDown = new SUImageButton();
            ((ISupportInitialize)btnDropDown).BeginInit();
            SuspendLayout();

            lblSelection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblSelection.BorderStyle = BorderStyle.FixedSingle;
            lblSelection.Location = new Point(0, 0);
            lblSelection.Name = "lblSelection";
            lblSelection.Size = new Size(158, 24);
            lblSelection.TabIndex = 0;
            lblSelection.Tooltip = "";

            btnDropDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDropDown.BackgroundImage = Resources.DropDown_Normal;
            btnDropDown.HotImage = Resources.DropDown_Hot;
            btnDropDown.Image = Resources.DropDown_Normal;
            btnDropDown.Location = new Point(158, -1);
            btnDropDown.Name = "btnDropDown";
            btnDropDown.Size = new Size(25, 26);
            btnDropDown.SizeMode = PictureBoxSizeMode.StretchImage;
            btnDropDown.TabIndex = 7;
            btnDropDown.TabStop = false;
            btnDropDown.Click += btnDropDownClick;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lblSelection);
            Controls.Add(btnDropDown);
            Name = "SUComboBox";
            Size = new Size(183, 26);
            ((ISupportInitialize)btnDropDown).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
