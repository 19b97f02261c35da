namespace GaldaVel.Controls
{
    /// <summary>
    /// Represents an <see cref="SULabel"/> that is styled for page titles using the <see cref="Common.Scheme"/>.
    /// </summary>
    public class SUPageTitle : SULabel
    {
        public SUPageTitle() 
        {
            // The page title scheme replaces the label scheme that the base constructor applied.
            SetScheme(Common.Scheme.PageTitle);
        }
    }
}
