namespace Sage.IntegratedPayments.Client.Model.Plugin
{
    /// <summary>
    /// Marks a class of a plug-in assembly that the plug-in manager creates and hands out.
    /// </summary>
    public interface ISIPSClientPlugIn
    {
    }
}
