/*
 * Tests the WCF and SOAP call helpers: SafeInvoke's open, work and close pattern, checked against
 * a channel that only records calls, and the default retry policies, which retry timeouts a
 * limited number of times and pass other exceptions straight through after auditing them.
 * FakeChannel's State never changes and its events are never raised, and its Begin methods throw
 * NotSupportedException, so these tests depend only on the synchronous Open, Close and Abort
 * calls.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GaldaVel.Soap;
using GaldaVel.WCF;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// A channel that only records what is done to it.
    /// </summary>
    public class FakeChannel : ICommunicationObject
    {
        /// <summary>
        /// Public so tests can assert the exact sequence of Open, Close, Abort and work entries.
        /// </summary>
        public readonly List<string> Calls = new List<string>();

        public CommunicationState State { get; private set; }

        public event EventHandler Closed;
        public event EventHandler Closing;
        public event EventHandler Faulted;
        public event EventHandler Opened;
        public event EventHandler Opening;

        public void Abort() { Calls.Add("Abort"); }
        public void Close() { Calls.Add("Close"); }
        /// <summary>
        /// The timeout overloads forward to the plain ones so both record the same entry.
        /// </summary>
        public void Close(TimeSpan timeout) { Close(); }
        public void Open() { Calls.Add("Open"); }
        public void Open(TimeSpan timeout) { Open(); }
        public IAsyncResult BeginClose(AsyncCallback callback, object state) { throw new NotSupportedException(); }
        public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state) { throw new NotSupportedException(); }
        public void EndClose(IAsyncResult result) { }
        public IAsyncResult BeginOpen(AsyncCallback callback, object state) { throw new NotSupportedException(); }
        public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state) { throw new NotSupportedException(); }
        public void EndOpen(IAsyncResult result) { }
    }

    public class ServiceCallTests
    {
        [Fact]
        public void SafeInvokeOpensWorksAndClosesOrAbortsOnFailure()
        {
            var channel = new FakeChannel();
            // On success the channel is opened, the work runs, and the channel is closed.
            channel.SafeInvoke(c => c.Calls.Add("work"));
            Assert.Equal(new[] { "Open", "work", "Close" }, channel.Calls.ToArray());

            var failing = new FakeChannel();
            // When the work throws, the channel is aborted instead of closed and the exception
            // propagates unchanged.
            Assert.Throws<TimeoutException>(() => failing.SafeInvoke(c => { throw new TimeoutException(); }));
            Assert.Equal(new[] { "Open", "Abort" }, failing.Calls.ToArray());
        }

        [Fact]
        public void ThePoliciesRetryTimeoutsUpToTheConfiguredLimit()
        {
            var calls = 0;
            // Two timeouts and then success: the WCF policy makes three attempts and returns the
            // third attempt's result.
            Assert.Equal("done", WCFChannelExtensions.DefaultWCFPolicy().ExecuteAction(() =>
            {
                if (++calls < 3)
                    throw new TimeoutException();
                return "done";
            }));
            Assert.Equal(3, calls);

            calls = 0;
            // Always timing out, the SOAP policy stops after three attempts and rethrows the
            // timeout.
            Assert.Throws<TimeoutException>(() => SoapExtensions.DefaultSoapPolicy().ExecuteAction(() => { calls++; throw new TimeoutException(); }));
            Assert.Equal(3, calls);
        }

        [Fact]
        public void OtherFailuresAreAuditedAndNotRetried()
        {
            var calls = 0;
            // TraceCapture collects trace output while in scope, so the audit line can be counted.
            using (var capture = new TraceCapture())
            {
                Assert.Throws<InvalidOperationException>(() => WCFChannelExtensions.DefaultWCFPolicy().ExecuteAction(() => { calls++; throw new InvalidOperationException("no"); }));
                // A failure other than a timeout writes one audit warning and is not retried, so
                // the action runs once.
                Assert.Single(capture.Starting("[__AUDIT__/Warning]"));
            }

            Assert.Equal(1, calls);
        }
    }
}
