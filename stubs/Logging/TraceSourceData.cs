// Stand-in for Enterprise Library Logging's trace source element (Microsoft.Practices.EnterpriseLibrary.Logging.Configuration).
using System.Configuration;
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    /// <summary>
    /// One trace source: its name and level (<c>switchValue</c>).
    /// </summary>
    public class TraceSourceData : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("switchValue", DefaultValue = SourceLevels.All)]
        public SourceLevels DefaultLevel
        {
            get { return (SourceLevels)this["switchValue"]; }
        }
    }
}
