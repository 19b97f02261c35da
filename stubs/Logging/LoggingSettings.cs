// Stand-in for Enterprise Library Logging's configuration section (Microsoft.Practices.EnterpriseLibrary.Logging.Configuration):
// <loggingConfiguration><traceSources><add name="General" switchValue="Warning"/></traceSources></loggingConfiguration>
using System.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    /// <summary>
    /// The <c>loggingConfiguration</c> section: the trace sources and their levels.
    /// </summary>
    public class LoggingSettings : ConfigurationSection
    {
        [ConfigurationProperty("traceSources")]
        [ConfigurationCollection(typeof(TraceSourceData))]
        public TraceSourceDataCollection TraceSources
        {
            get { return (TraceSourceDataCollection)this["traceSources"]; }
        }
    }
}
