// Stand-in for the ObjectListView library's text overlay (BrightIdeasSoftware).
using System.Drawing;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// The look of a text drawn over a list.
    /// </summary>
    public class TextOverlay : IOverlay
    {
        public Color BackColor { get; set; }

        public Color TextColor { get; set; }

        public Font Font { get; set; }

        public float BorderWidth { get; set; }
    }
}
