/*
 * Checks DiagnosisBlock logging through a trace capture: entry format and activity id,
 * per-category level filters, exception logging with its audit entry, and flattening of nested
 * null properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GaldaVel.Diagnostics;
using Xunit;

namespace Tests.Diagnostics
{
    public class LoggingTests
    {
        [Fact]
        public void LogWarningWritesAnEntryWithTheActivityId()
        {
            using (var capture = new TraceCapture())
            using (var block = new DiagnosisBlock("logging"))
            {
                block.LogWarning("t", "m");
                // Exactly one line is written in the General category.
                var line = Assert.Single(capture.Starting("[General/"));
                // The title and message follow the category and level as "t: m".
                Assert.StartsWith("[General/Warning] t: m", line);
                Assert.Contains("ActivityId=", line);
            }
        }

        [Fact]
        public void LevelsPassTheirOwnAndGraverEventsAndAllPassesEverything()
        {
            using (var block = new DiagnosisBlock("levels"))
            {
                // General is set at Warning, so Warning and the graver Error pass and Information
                // does not.
                Assert.True(block.IsCategoryLevelEnabled("General", TraceEventType.Warning));
                Assert.True(block.IsCategoryLevelEnabled("General", TraceEventType.Error));
                Assert.False(block.IsCategoryLevelEnabled("General", TraceEventType.Information));
                // Exception passes even Verbose, the least grave level.
                Assert.True(block.IsCategoryLevelEnabled("Exception", TraceEventType.Verbose));
                // A category with no configuration passes nothing, not even Critical.
                Assert.False(block.IsCategoryLevelEnabled("Unconfigured", TraceEventType.Critical));
            }
        }

        [Fact]
        public void LogExceptionLogsTheDetailsAndAudits()
        {
            using (var capture = new TraceCapture())
            using (var block = new DiagnosisBlock("exception"))
            {
                // The exception's message and its type name both appear in the Error line.
                block.LogException(new IOException("disk"));
                var line = Assert.Single(capture.Starting("[Exception/Error]"));
                Assert.Contains(": disk", line);
                Assert.Contains("ExceptionDetails=IOException", line);
                // Logging an exception also writes one audit entry.
                Assert.Single(capture.Starting("[__AUDIT__/Information]"));
            }
        }

        [Fact]
        public void NestedNullPropertiesAreFlattenedAndWrittenAsNull()
        {
            using (var capture = new TraceCapture())
            using (var block = new DiagnosisBlock("nulls"))
            {
                // The nested key is written as "a.b", and its null value as NULL.
                block.LogWarning("General", "t", "m", new Dictionary<string, object> { { "a", new Dictionary<string, object> { { "b", null } } } });
                Assert.Contains(" a.b=NULL", capture.Starting("[General/Warning]").Single());
            }
        }
    }
}
