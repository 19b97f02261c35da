namespace GaldaVel.Diagnostics
{
    /// <summary>
    /// Handles a request for extra properties to add to an audit entry.
    /// </summary>
    public delegate void GetExtendedPropertiesEventHandler(object sender, GetExtendedPropertiesEventArgs e);
}
