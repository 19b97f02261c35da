using System;
using System.Diagnostics;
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
            var throttler = new Throttler(3, 200);
            var watch = Stopwatch.StartNew();
            for (var i = 0; i < 7; i++)
                throttler.WaitIfTooFast();
            Assert.InRange(watch.ElapsedMilliseconds, 380, 2000);

            var free = new Throttler();
            watch.Restart();
            for (var i = 0; i < 7; i++)
                free.WaitIfTooFast();
            Assert.InRange(watch.ElapsedMilliseconds, 0, 100);
        }

        [Fact]
        public void ServerTasksAreCompletedOrFaultedAtOnce()
        {
            var done = ServerTaskFactory.Create(() => 42);
            Assert.Equal(TaskStatus.RanToCompletion, done.Status);
            Assert.Equal(42, done.Result);
            Assert.True(ServerTaskFactory.Create(() => { throw new FormatException(); }).IsFaulted);
        }

        [Fact]
        public void AFixedSizeQueueKeepsTheNewestItems()
        {
            var queue = new FixedSizeQueue<int>(3);
            for (var i = 1; i <= 5; i++)
                queue.Enqueue(i);
            Assert.Equal(new[] { 3, 4, 5 }, queue.ToArray());
            queue.Resize(2);
            Assert.Equal(new[] { 4, 5 }, queue.ToArray());
            Assert.Throws<ArgumentOutOfRangeException>(() => new FixedSizeQueue<int>(0));
        }
    }
}
