using System.ComponentModel;

namespace GaldaVel.Controls
{
    /// <summary>
    /// Represents a set of <see cref="SUOptionBlock"/> for use in an <see cref="SUOptionBlockList"/>.
    /// </summary>
    public class SUOptionBlockCollection : BindingList<SUOptionBlock>
    {
        public SUOptionBlockCollection()
        {}
    }
}
