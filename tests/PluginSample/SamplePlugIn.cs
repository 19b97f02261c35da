using Sage.IntegratedPayments.Client.Model.Plugin;

namespace PluginSample
{
    /// <summary>
    /// A plug-in that does nothing; it is only found and created.
    /// </summary>
    public class SamplePlugIn : ISIPSClientPlugIn
    {
    }
}
