/*
 * Timing-based tests for Throttler's rate limit on one thread and shared across threads, plus
 * ServerTaskFactory's already-finished tasks and FixedSizeQueue's drop-oldest behavior.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GaldaVel.Collections;
using GaldaVel.Threading;
using Xunit;

namespace Tests.Framework
{
    public class ThreadingTests
    {
        [Fact]
        public void TheThrottlerHoldsCallsToItsRate()
        {
            // Worked case: at 3 calls per 200 ms, 7 calls span three periods, so the 7th call
            // waits about two periods, 400 ms, checked with slack as 380.
            var throttler = new Throttler(3, 200);
            var watch = Stopwatch.StartNew();
            for (var i = 0; i < 7; i++)
                throttler.WaitIfTooFast();
            var throttled = watch.ElapsedMilliseconds;
            Assert.True(throttled >= 380, throttled + " ms");

            // A default Throttler is expected not to wait, so its 7 calls must take under a
            // quarter of the throttled time.
            var free = new Throttler();
            watch.Restart();
            for (var i = 0; i < 7; i++)
                free.WaitIfTooFast();
            Assert.True(watch.ElapsedMilliseconds * 4 < throttled, watch.ElapsedMilliseconds + " ms against " + throttled + " ms");
        }

        [Fact]
        public void ThreadsSharingAThrottlerKeepItsRateTogether()
        {
            var throttler = new Throttler(3, 150);
            var watch = Stopwatch.StartNew();
            // The bound below holds only if the limit is kept across all threads together, not per
            // thread.
            var threads = Enumerable.Range(0, 4).Select(t => new Thread(() => { for (var i = 0; i < 4; i++) throttler.WaitIfTooFast(); })).ToList();
            threads.ForEach(thread => thread.Start());
            threads.ForEach(thread => thread.Join());
            // 16 calls at 3 a period: the last one goes ahead 5 periods after the first.
            Assert.True(watch.ElapsedMilliseconds >= 750, watch.ElapsedMilliseconds + " ms");
        }

        [Fact]
        public void ServerTasksAreCompletedOrFaultedAtOnce()
        {
            // Create runs the function before returning, so the task is already completed or
            // faulted.
            var done = ServerTaskFactory.Create(() => 42);
            Assert.Equal(TaskStatus.RanToCompletion, done.Status);
            Assert.Equal(42, done.Result);
            Assert.True(ServerTaskFactory.Create(() => { throw new FormatException(); }).IsFaulted);
        }

        [Fact]
        public void AFixedSizeQueueKeepsTheNewestItems()
        {
            var queue = new FixedSizeQueue<int>(3);
            // With capacity 3, five items push out 1 and 2, the oldest.
            for (var i = 1; i <= 5; i++)
                queue.Enqueue(i);
            Assert.Equal(new[] { 3, 4, 5 }, queue.ToArray());
            // Shrinking discards from the oldest end; a capacity of zero is rejected.
            queue.Resize(2);
            Assert.Equal(new[] { 4, 5 }, queue.ToArray());
            Assert.Throws<ArgumentOutOfRangeException>(() => new FixedSizeQueue<int>(0));
        }
    }
}
