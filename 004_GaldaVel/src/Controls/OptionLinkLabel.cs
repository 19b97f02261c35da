/*
 * Declares the option-click event delegate and three states: Normal, Hot and Selected.
 */
namespace GaldaVel.Controls
{
    public delegate void OptionClickedEventHandler(object sender, OptionClickedEventArgs e);

    public enum SUState
    {
        Normal,
        Hot,
        Selected
    }
}
