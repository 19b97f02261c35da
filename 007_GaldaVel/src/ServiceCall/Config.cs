/*
 * Configuration section that holds the external service call settings, read once from the
 * application configuration and shared.
 */
using System;
using System.Configuration;

namespace GaldaVel.ServiceCall
{
    public class Config : ConfigurationSection
    {
        private const String ConfigSection = "ExternalServiceCallConfiguration";
        private const String ExternalServiceSettingsKey = "ServiceCallConfiguration";
        
        private static Lazy<Config> _config = new Lazy<Config>(() =>
        {
            // Created once, on first use of GetConfig, with thread-safe initialization. When the
            // section is missing, a Config with a new default element is used instead, so its
            // settings fall back to their declared default values.
            var config = (Config)ConfigurationManager.GetSection(ConfigSection);

            if (config == null)
            {
                config = new Config
                {
                    ExternalServiceConfiguration = new ExternalServiceCallConfiguration()
                };
            }

            return config;

        }, isThreadSafe: true);

        [ConfigurationProperty(ExternalServiceSettingsKey)]
        public ExternalServiceCallConfiguration ExternalServiceConfiguration
        {
            get { return (ExternalServiceCallConfiguration)this[ExternalServiceSettingsKey]; }
            set { this[ExternalServiceSettingsKey] = value; }
        }

        public static Config GetConfig()
        {
            return _config.Value;
        }
    }
}
