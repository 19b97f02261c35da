// Stand-in for the ObjectListView library's list (BrightIdeasSoftware): only the members that 004's SUListView
// calls, written from that caller, on a plain Windows Forms ListView.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// A details list view that keeps its columns as <see cref="OLVColumn"/>s, knows its primary sort column and
    /// order, and draws its rows the default way when owner drawn.
    /// </summary>
    public class ObjectListView : ListView
    {
        public ObjectListView()
        {
            View = View.Details;
            EmptyListMsgOverlay = new TextOverlay();
        }

        public bool OwnerDrawnHeader { get; set; }

        /// <summary>
        /// The columns, in the order and number of <see cref="ListView.Columns"/>; a column that is not an
        /// <see cref="OLVColumn"/> stands as null.
        /// </summary>
        public List<OLVColumn> AllColumns
        {
            get { return Columns.Cast<ColumnHeader>().Select(c => c as OLVColumn).ToList(); }
        }

        public OLVColumn PrimarySortColumn { get; set; }

        public SortOrder PrimarySortOrder { get; set; }

        public IOverlay EmptyListMsgOverlay { get; set; }

        public Color HighlightBackgroundColor { get; set; }

        public Color HighlightForegroundColor { get; set; }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawItem(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawSubItem(e);
        }
    }
}
