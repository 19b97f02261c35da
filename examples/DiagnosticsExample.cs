using System;
using System.Collections.Generic;
using System.Diagnostics;
using GaldaVel.Auditing;
using GaldaVel.Diagnostics;

namespace Examples
{
    /// <summary>
    /// diagnostics CATEGORY LEVEL MESSAGE: logs the message through a DiagnosisBlock, writes an audit, and prints
    /// what the logging stand-in received (levels as configured in Examples.exe.config).
    /// </summary>
    public static class DiagnosticsExample
    {
        public static void Run(string[] args)
        {
            var category = args.Length > 0 ? args[0] : "General";
            var level = (TraceEventType)Enum.Parse(typeof(TraceEventType), args.Length > 1 ? args[1] : "Warning", true);
            var message = args.Length > 2 ? args[2] : "Hello";
            Trace.Listeners.Add(new ConsoleTraceListener());

            using (var block = new DiagnosisBlock("diagnostics example", category))
            {
                Console.WriteLine("{0} enabled at {1}: {2}", category, level, block.IsCategoryLevelEnabled(category, level));
                block.Log(category, level, "example", message, new Dictionary<string, object> { { "detail", new Dictionary<string, object> { { "length", message.Length } } } });
            }

            using (var audit = new SystemAuditBlockFactory().Get())
            {
                audit.WriteAudit("example", message);
            }
        }
    }
}
