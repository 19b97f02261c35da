/*
 * Checks the audit block: entries go to the __AUDIT__ category with the keys added by
 * GetExtendedProperties handlers, bad input is refused, and Get fails when the configuration does
 * not enable auditing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GaldaVel.Auditing;
using GaldaVel.Diagnostics;
using Xunit;

namespace Tests.Diagnostics
{
    public class AuditTests
    {
        [Fact]
        public void WriteAuditLogsUnderTheAuditCategoryWithTheHandlersKeys()
        {
            // The handler adds machine=box to each entry's properties.
            GetExtendedPropertiesEventHandler handler = (sender, e) => e.Properties["machine"] = "box";
            // GetExtendedProperties is a static event, so the handler is removed in finally to
            // keep it out of other tests.
            SystemAuditBlock.GetExtendedProperties += handler;
            try
            {
                using (var capture = new TraceCapture())
                using (var audit = new SystemAuditBlockFactory().Get())
                {
                    audit.WriteAudit("Login", "user x");
                    // Exactly one captured line has the audit category and Information prefix, and
                    // the message follows as "Login: user x".
                    var line = Assert.Single(capture.Starting("[__AUDIT__/Information]"));
                    Assert.StartsWith("[__AUDIT__/Information] Login: user x", line);
                    Assert.Contains("ActivityId=", line);
                    Assert.Contains("machine=box", line);
                }
            }
            finally
            {
                SystemAuditBlock.GetExtendedProperties -= handler;
            }
        }

        [Fact]
        public void EmptyMessagesAndKeysWithTheSeparatorAreRejected()
        {
            using (var audit = new SystemAuditBlockFactory().Get())
            {
                // An empty message throws ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => audit.WriteAudit("Login", ""));
                // A key that contains " - " is refused with ArgumentException.
                Assert.Throws<ArgumentException>(() => audit.WriteAudit("Login", "m", new Dictionary<string, object> { { "a - b", 1 } }));
            }
        }

        [Fact]
        public void AuditIsRefusedWhereTheConfigurationDoesNotEnableIt()
        {
            var config = Path.Combine(Path.GetTempPath(), "no-audit.config");
            // Copies the running configuration with __AUDIT__ renamed, so the new domain has no
            // audit category.
            File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace("__AUDIT__", "NotAudit"));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config };
            // A separate domain is needed because each AppDomain reads its own configuration file.
            var domain = AppDomain.CreateDomain("no-audit", null, setup);
            try
            {
                // TryAudit runs inside that domain and passes back only the exception's type name
                // as domain data.
                domain.DoCallBack(TryAudit);
                // If Get does not throw, "thrown" is never set and the comparison fails on null.
                Assert.Equal(typeof(AuditNotEnabledException).Name, domain.GetData("thrown"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void TryAudit()
        {
            try
            {
                new SystemAuditBlockFactory().Get();
            }
            catch (Exception ex)
            {
                AppDomain.CurrentDomain.SetData("thrown", ex.GetType().Name);
            }
        }
    }
}
