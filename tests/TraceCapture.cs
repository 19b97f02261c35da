/*
 * Captures Trace output for tests by adding itself to the process-wide Trace.Listeners in its
 * constructor and removing itself on dispose. Write and WriteLine both store each message as one
 * entry, under a lock on the list. Starting filters the captured lines by an ordinal prefix. Test
 * parallelism is turned off for the assembly, so output from other tests does not reach the
 * listener while a capture is alive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Collects the lines the logging stand-in writes to <see cref="Trace"/> while it is alive.
    /// </summary>
    public sealed class TraceCapture : TraceListener
    {
        public readonly List<string> Lines = new List<string>();

        public TraceCapture()
        {
            Trace.Listeners.Add(this);
        }

        public IEnumerable<string> Starting(string prefix)
        {
            return this.Lines.Where(l => l.StartsWith(prefix, StringComparison.Ordinal));
        }

        public override void Write(string message)
        {
            // A partial write is stored as its own line, so a message split across several calls
            // becomes several entries.
            this.WriteLine(message);
        }

        public override void WriteLine(string message)
        {
            lock (this.Lines)
            {
                this.Lines.Add(message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The listener is removed before the base dispose so it stops receiving output.
            Trace.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }
}
