/*
 * Configuration element with a retry limit and an interval in seconds for external service calls.
 */
using System;
using System.Configuration;

namespace GaldaVel.ServiceCall
{
    public class ExternalServiceCallConfiguration : ConfigurationElement
    {
        private const String RetryLimitKey = "RetryLimit";
        private const String IntervalKey = "IntervalInSeconds";

        /// <summary>
        /// When the attribute is absent, the indexer returns the declared default: 3 for RetryLimit
        /// and 5 for IntervalInSeconds.
        /// </summary>
        [ConfigurationProperty(RetryLimitKey, DefaultValue = 3)]
        public Int32 RetryLimit
        {
            get { return (Int32)this[RetryLimitKey]; }
            set { this[RetryLimitKey] = value; }
        }

        [ConfigurationProperty(IntervalKey, DefaultValue = 5)]
        public Int32 IntervalInSeconds
        {
            get { return (Int32)this[IntervalKey]; }
            set { this[IntervalKey] = value; }
        }
    }
}
