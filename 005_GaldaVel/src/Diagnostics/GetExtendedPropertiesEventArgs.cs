/*
 * Carries the property dictionary to GetExtendedProperties handlers.
 */
using System;
using System.Collections.Generic;

namespace GaldaVel.Diagnostics
{
    public class GetExtendedPropertiesEventArgs : EventArgs
    {
        public GetExtendedPropertiesEventArgs()
        {

        }
        public GetExtendedPropertiesEventArgs(IDictionary<string, object> properties)
        {
            this.Properties = properties;
        }
        /// <summary>
        /// SystemAuditBlock logs the very dictionary it passes in, so entries added to it are
        /// logged while a replacement dictionary is not.
        /// </summary>
        public IDictionary<string, object> Properties { get; set; }
    }
}
