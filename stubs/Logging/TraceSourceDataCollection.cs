// Stand-in for Enterprise Library Logging's trace source collection (Microsoft.Practices.EnterpriseLibrary.Logging.Configuration).
using System.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    /// <summary>
    /// The configured trace sources, by name.
    /// </summary>
    public class TraceSourceDataCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// The trace source called <paramref name="name"/>, or null.
        /// </summary>
        public TraceSourceData Get(string name)
        {
            return (TraceSourceData)this.BaseGet(name);
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new TraceSourceData();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((TraceSourceData)element).Name;
        }
    }
}
