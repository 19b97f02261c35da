using System.Windows.Forms;

namespace GaldaVel.Controls
{
    /// <summary>
    /// A <see cref="Label"/> that is styled for use within an <see cref="SUInfoPanel"/> using <see cref="Common.Scheme"/>.
    /// </summary>
    public class SUInfoBlock : SULabel
    {
        private Common.Scheme._InfoBlock _scheme;

        public SUInfoBlock()
        {
            // This runs after the SULabel constructor, so the info block scheme replaces the label
            // scheme.
            SetScheme(Common.Scheme.InfoBlock);
        }

        internal void SetScheme(Common.Scheme._InfoBlock scheme)
        {
            _scheme = scheme;
            // The base scheme sets font and colour first; BackColor and Padding are then added
            // from the info block scheme.
            base.SetScheme(scheme);
            BackColor = scheme.BackColor;
            Padding = new Padding(scheme.Padding);
        }
    }
}
