// Stand-in for the ObjectListView library's column (BrightIdeasSoftware).
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// A column of an <see cref="ObjectListView"/>.
    /// </summary>
    public class OLVColumn : ColumnHeader
    {
    }
}
