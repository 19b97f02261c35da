/*
 * A paging bar that turns a row total and a page size into a combo box of "Page N" entries, one
 * per page. Setting TotalRowCount or PageSize rebuilds the list and selects the first entry.
 * Pressing Enter in the page-size box with a positive number also rebuilds it. The first,
 * previous, next and end buttons and SetPage only move the combo's selection. The combo's
 * ItemSelected handler then sets which buttons are enabled and raises PageSelected with the
 * zero-based index. SelectedPage reads the combo's index, so the combo holds the current page.
 */
using GaldaVel.Client.CustomEvents;
using GaldaVel.Controls.Interfaces;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GaldaVel.Controls
{
    public class SUPagination : UserControl, IPaginator
{
#region Attributes
	/// <summary>
	/// With zero rows, RefreshPageList leaves the combo empty and does not touch the button states.
	/// </summary>
	private int _totalRowCount;
	private int _pageSize = 10;
		#endregion

	#region Events
	public event EventHandler<PageSelectedEventArgs> PageSelected;
	#endregion

	#region Event Triggers
		/// <summary>
		/// The index passed on is zero-based, so "Page 1" arrives as 0.
		/// </summary>
		protected internal void OnPageSelected (int index)
	{
		if (PageSelected != null)
			PageSelected (this, new PageSelectedEventArgs () {Index = index});
	}
	#endregion
    
#region Constructors
	public SUPagination ()
	{
		InitializeComponent ();
		// Button state and PageSelected are updated only from this handler, so the navigation
		// handlers below depend on the combo raising ItemSelected.
		cmbPages.ItemSelected += cmbPages_ItemSelected;
		txtPageSize.KeyPressed += txtPageSize_KeyPressed;
	}
	#endregion

	#region Methods
		private void RefreshPageList ()
	{
		cmbPages.Clear ();

		if (_totalRowCount == 0)
			return;

		// Rounds up so a partial last page still gets an entry. For example, 25 rows at page size
		// 10 gives 2.5, which becomes 3 pages, "Page 1" to "Page 3".
		int numPages = (int) Math.Ceiling ((Double) _totalRowCount/(Double) _pageSize);

		for (int i = 0; i < numPages; i++)
			cmbPages.Add (String.Format ("Page {0}", i + 1));

		// Every rebuild returns to the first page.
		cmbPages.SetSelectedIndex (0);

		// Called here as well as from the selection handler, so the buttons match the rebuilt
		// list.
		UpdateButtonState ();
	}

	private void UpdateButtonState ()
	{
		// On the first page, First and Previous are disabled.
		if (cmbPages.SelectedIndex == 0)
		{
			btnFirstPage.Enabled = false;
			btnPreviousPage.Enabled = false;
		}
		else
		{
			btnFirstPage.Enabled = true;
			btnPreviousPage.Enabled = true;
		}

		// On the last page, End and Next are disabled. With a single page both checks hold, so all
		// four buttons end up disabled.
		if (cmbPages.SelectedIndex == cmbPages.ItemCount - 1)
		{
			btnEndPage.Enabled = false;
			btnNextPage.Enabled = false;
		}
		else
		{
			btnEndPage.Enabled = true;
			btnNextPage.Enabled = true;
		}
	}

	/// <summary>
	/// The index is handed to the combo as given; no range check is made here.
	/// </summary>
	public void SetPage (Int32 index)
	{
		cmbPages.SetSelectedIndex (index);
	}

	protected override void Dispose (Boolean disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose ();
		}
		base.Dispose (disposing);
	}

	#endregion

	#region Properties
		    
	[Browsable(true)]
	[EditorBrowsable(EditorBrowsableState.Always)]
	[DefaultValue (10)]
	public Int32 PageSize
	{
		get { return _pageSize; }
		set
		{
			// The text box is synced to show the new size before the list is rebuilt. This path
			// does not check the value.
			_pageSize = value;
			txtPageSize.Text = value.ToString ();
			RefreshPageList ();
		}
	}

	/// <summary>
	/// Each assignment rebuilds the page list, even when the value is unchanged, and resets to the
	/// first page.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public Int32 TotalRowCount
	{
		get { return _totalRowCount; }
		set
		{
			_totalRowCount = value;
			RefreshPageList ();
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public Int32 SelectedPage
	{
		get { return cmbPages.SelectedIndex; }
	}

	#endregion

	#region Event Handlers

		private void cmbPages_ItemSelected (Object sender, ComboItemSelectedEventArgs e)
	{
		UpdateButtonState ();

		// The index comes from the combo's event args, not from SelectedIndex.
		OnPageSelected (e.Index);
	}

	private void btnNextPage_Click (Object sender, EventArgs e)
	{
		// Next is disabled on the last page by UpdateButtonState, which keeps this step inside the
		// list during normal use.
		cmbPages.SetSelectedIndex (cmbPages.SelectedIndex + 1);
	}

	private void btnEndPage_Click (Object sender, EventArgs e)
	{
		cmbPages.SetSelectedIndex (cmbPages.ItemCount - 1);
	}

	private void btnFirstPage_Click (Object sender, EventArgs e)
	{
		cmbPages.SetSelectedIndex (0);
	}

	private void btnPreviousPage_Click (Object sender, EventArgs e)
	{
		// Previous is disabled on the first page, for the same reason.
		cmbPages.SetSelectedIndex (cmbPages.SelectedIndex - 1);
	}

	private void txtPageSize_KeyPressed (Object sender, KeyPressEventArgs e)
	{
		// Printable characters that are not digits are swallowed. Control keys such as Backspace
		// and Enter pass through. Marking the key handled does not end the method.
		if (Char.IsControl (e.KeyChar) == false && Char.IsDigit (e.KeyChar) == false)
			e.Handled = true;

		Int32 pageSize;

		// Unparsable, zero or negative text stops here, so Enter on an empty box or on 0 leaves
		// the page size unchanged.
		if (Int32.TryParse (txtPageSize.Text, out pageSize) == false || pageSize <= 0)
			return;

		// Only Enter commits the value. The field is set directly instead of through PageSize, so
		// the text box is not rewritten.
		if (e.KeyChar.Equals ('\r')) // Enter Key
		{
			_pageSize = pageSize;
			RefreshPageList ();
		}
	}
	#endregion

	#region Component Designer generated code

	private IContainer components;
	private SUImageButton btnNextPage;
	private SUImageButton btnPreviousPage;
	private SUImageButton btnFirstPage;
	private SUImageButton btnEndPage;
	private SUComboBox cmbPages;
	private SULabel suLabel1;
	private SUTextBox txtPageSize;

	private void InitializeComponent ()
	{
		// Holds the button images read below.
		ComponentResourceManager resources = new ComponentResourceManager (typeof (SUPagination));
		this.txtPageSize = new SUTextBox ();
		this.suLabel1 = new SULabel ();
		this.cmbPages = new SUComboBox ();
		this.btnEndPage = new SUImageButton ();
		this.btnFirstPage = new SUImageButton ();
		this.btnPreviousPage = new SUImageButton ();
		this.btnNextPage = new SUImageButton ();
		((ISupportInitialize) (this.btnEndPage)).BeginInit ();
		((ISupportInitialize) (this.btnFirstPage)).BeginInit ();
		((ISupportInitialize) (this.btnPreviousPage)).BeginInit ();
		((ISupportInitialize) (this.btnNextPage)).BeginInit ();
		this.SuspendLayout ();
		// 
		// txtPageSize
		// 
		this.txtPageSize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.txtPageSize.BackgroundImageLayout = ImageLayout.Center;
		this.txtPageSize.Location = new System.Drawing.Point (362, 2);
		this.txtPageSize.Name = "txtPageSize";
		this.txtPageSize.Size = new System.Drawing.Size (85, 31);
		this.txtPageSize.TabIndex = 6;
		this.txtPageSize.Text = "";
		// 
		// suLabel1
		// 
		this.suLabel1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.suLabel1.AutoSize = true;
		this.suLabel1.Location = new System.Drawing.Point (287, 7);
		this.suLabel1.Name = "suLabel1";
		this.suLabel1.Size = new System.Drawing.Size (74, 21);
		this.suLabel1.TabIndex = 5;
		this.suLabel1.Text = "Page Size";
		this.suLabel1.Tooltip = "";
		// 
		// cmbPages
		// 
		this.cmbPages.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.cmbPages.Location = new System.Drawing.Point (77, 7);
		this.cmbPages.Name = "cmbPages";
		this.cmbPages.Size = new System.Drawing.Size (129, 26);
		this.cmbPages.TabIndex = 4;
		// 
		// btnEndPage
		// 
		this.btnEndPage.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		// Each image button takes its background, hot, normal and not-enabled images from the
		// resource file.
		this.btnEndPage.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("btnEndPage.BackgroundImage")));
		this.btnEndPage.HotImage = ((System.Drawing.Image) (resources.GetObject ("btnEndPage.HotImage")));
		this.btnEndPage.Image = ((System.Drawing.Image) (resources.GetObject ("btnEndPage.Image")));
		this.btnEndPage.Location = new System.Drawing.Point (214, 3);
		this.btnEndPage.Name = "btnEndPage";
		this.btnEndPage.NotEnabledImage = ((System.Drawing.Image) (resources.GetObject ("btnEndPage.NotEnabledImage")));
		this.btnEndPage.Size = new System.Drawing.Size (32, 32);
		this.btnEndPage.SizeMode = PictureBoxSizeMode.StretchImage;
		this.btnEndPage.TabIndex = 3;
		// The image buttons are left out of the tab order.
		this.btnEndPage.TabStop = false;
		this.btnEndPage.Click += new EventHandler (this.btnEndPage_Click);
		// 
		// btnFirstPage
		// 
		this.btnFirstPage.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("btnFirstPage.BackgroundImage")));
		this.btnFirstPage.HotImage = ((System.Drawing.Image) (resources.GetObject ("btnFirstPage.HotImage")));
		this.btnFirstPage.Image = ((System.Drawing.Image) (resources.GetObject ("btnFirstPage.Image")));
		this.btnFirstPage.Location = new System.Drawing.Point (38, 3);
		this.btnFirstPage.Name = "btnFirstPage";
		this.btnFirstPage.NotEnabledImage = ((System.Drawing.Image) (resources.GetObject ("btnFirstPage.NotEnabledImage")));
		this.btnFirstPage.Size = new System.Drawing.Size (32, 32);
		this.btnFirstPage.SizeMode = PictureBoxSizeMode.StretchImage;
		this.btnFirstPage.TabIndex = 2;
		this.btnFirstPage.TabStop = false;
		this.btnFirstPage.Click += new EventHandler (this.btnFirstPage_Click);
		// 
		// btnPreviousPage
		// 
		this.btnPreviousPage.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("btnPreviousPage.BackgroundImage")));
		this.btnPreviousPage.HotImage = ((System.Drawing.Image) (resources.GetObject ("btnPreviousPage.HotImage")));
		this.btnPreviousPage.Image = ((System.Drawing.Image) (resources.GetObject ("btnPreviousPage.Image")));
		this.btnPreviousPage.Location = new System.Drawing.Point (3, 3);
		this.btnPreviousPage.Name = "btnPreviousPage";
		this.btnPreviousPage.NotEnabledImage = ((System.Drawing.Image) (resources.GetObject ("btnPreviousPage.NotEnabledImage")));
		this.btnPreviousPage.Size = new System.Drawing.Size (32, 32);
		this.btnPreviousPage.SizeMode = PictureBoxSizeMode.StretchImage;
		this.btnPreviousPage.TabIndex = 1;
		this.btnPreviousPage.TabStop = false;
		this.btnPreviousPage.Click += new EventHandler (this.btnPreviousPage_Click);
		// 
		// btnNextPage
		// 
		this.btnNextPage.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.btnNextPage.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("btnNextPage.BackgroundImage")));
		this.btnNextPage.HotImage = ((System.Drawing.Image) (resources.GetObject ("btnNextPage.HotImage")));
		this.btnNextPage.Image = ((System.Drawing.Image) (resources.GetObject ("btnNextPage.Image")));
		this.btnNextPage.Location = new System.Drawing.Point (249, 3);
		this.btnNextPage.Name = "btnNextPage";
		this.btnNextPage.NotEnabledImage = ((System.Drawing.Image) (resources.GetObject ("btnNextPage.NotEnabledImage")));
		this.btnNextPage.Size = new System.Drawing.Size (32, 32);
		this.btnNextPage.SizeMode = PictureBoxSizeMode.StretchImage;
		this.btnNextPage.TabIndex = 0;
		this.btnNextPage.TabStop = false;
		this.btnNextPage.Click += new EventHandler (this.btnNextPage_Click);
		// 
		// SUPagination
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add (this.txtPageSize);
		this.Controls.Add (this.suLabel1);
		this.Controls.Add (this.cmbPages);
		this.Controls.Add (this.btnEndPage);
		this.Controls.Add (this.btnFirstPage);
		this.Controls.Add (this.btnPreviousPage);
		this.Controls.Add (this.btnNextPage);
		this.Name = "SUPagination";
		this.Size = new System.Drawing.Size (452, 37);
		((ISupportInitialize) (this.btnEndPage)).EndInit ();
		((ISupportInitialize) (this.btnFirstPage)).EndInit ();
		((ISupportInitialize) (this.btnPreviousPage)).EndInit ();
		((ISupportInitialize) (this.btnNextPage)).EndInit ();
		this.ResumeLayout (false);
		// Needed after ResumeLayout(false) so the anchored children are laid out once.
		this.PerformLayout ();
	}

	#endregion
}
}
