/*
 * Tests workflow activities through one-activity workflows: sequential order and reruns driven by
 * notifications, exception propagation, parallel and transaction-scoped children, time-window
 * scheduling, and validation arrays that collect failures. Step logs its name under a lock,
 * because parallel activities can run steps at the same time, then runs an optional Work callback
 * against the shared WorkflowContext. Run wraps any activity in a fresh workflow and context and
 * disposes the workflow afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using GaldaVel.Workflow;
using Xunit;

namespace Tests.Framework
{
    public class Step : Activity
    {
        private readonly List<string> _log;
        private readonly string _name;

        public Step(List<string> log, string name) : base(Guid.NewGuid())
        {
            _log = log;
            _name = name;
        }

        public Action<WorkflowContext> Work { get; set; }

        protected override void OnRun(WorkflowContext context)
        {
            lock (_log)
            {
                _log.Add(_name);
            }

            // Work runs after logging, so a step whose Work throws still appears in the log.
            if (Work != null)
                Work(context);
        }
    }

    public class Check : ValidateActivity
    {
        private readonly string _failure;

        public Check(string failure)
        {
            _failure = failure;
        }

        protected override void OnRun(WorkflowContext context)
        {
            // The tests expect each Check to leave one entry in the Results of its array's Block.
            Block.NotNull(_failure, null);
        }
    }

    public class OneActivityWorkflow : Workflow
    {
        public OneActivityWorkflow(Activity activity) : base(Guid.NewGuid(), activity)
        {
        }
    }

    public class WorkflowTests
    {
        private static void Run(Activity activity)
        {
            // The workflow is disposed whether Run returns or throws.
            using (var workflow = new OneActivityWorkflow(activity))
                workflow.Run(new WorkflowContext(Guid.NewGuid()));
        }

        [Fact]
        public void ASequenceRunsInOrderAndANotificationRunsItsListenerAgain()
        {
            var log = new List<string>();
            var a = new Step(log, "A") { Work = c => c.Notify("saved") };
            // A notifies "saved" during its own run, so B runs once in sequence and once more for
            // the notification, giving A, B, B.
            var b = new Step(log, "B") { ExecutionPolicy = new NotificationExecutionPolicy("saved") };
            Run(new SequentialActivity(new Activity[] { a, b }));
            Assert.Equal(new[] { "A", "B", "B" }, log.ToArray());
        }

        [Fact]
        public void AChildsExceptionIsThrownByRun()
        {
            var step = new Step(new List<string>(), "A") { Work = c => { throw new FormatException("bad"); } };
            // The FormatException reaches the caller as is, not wrapped in an AggregateException.
            Assert.Throws<FormatException>(() => Run(new SequentialActivity(new Activity[] { step })));
        }

        [Fact]
        public void ParallelAndTransactionScopeActivitiesRunEveryChild()
        {
            var log = new List<string>();
            // The order of parallel steps is not fixed, so only the count is checked.
            Run(new ParallelActivity(Enumerable.Range(0, 5).Select(i => (Activity)new Step(log, "P" + i)).ToArray()));
            Assert.Equal(5, log.Count);

            var inTransaction = false;
            // The flag is set inside Work, so it shows the child ran with an ambient transaction.
            Run(new TransactionScopeActivity(new Activity[] { new Step(log, "T") { Work = c => inTransaction = Transaction.Current != null } }));
            Assert.True(inTransaction);
        }

        [Fact]
        public void AScheduledActivityRunsOnlyInsideItsWindow()
        {
            var log = new List<string>();
            var now = DateTime.UtcNow.TimeOfDay;
            // The first window starts at the current whole hour, so it contains the present time;
            // the second starts an hour later and does not.
            var hour = TimeSpan.FromHours(now.Hours);
            Run(new TimeSpanScheduledActivity(new Step(log, "in"), hour, hour.Add(TimeSpan.FromHours(1))));
            Run(new TimeSpanScheduledActivity(new Step(log, "out"), hour.Add(TimeSpan.FromHours(1)), hour.Add(TimeSpan.FromHours(2))));
            Assert.Equal(new[] { "in" }, log.ToArray());
        }

        [Fact]
        public void ValidateArraysGatherTheFailuresOfTheirChildren()
        {
            var sequential = new ValidateArrayActivity(new ValidateActivity[] { new Check("first"), new Check("second") });
            Run(sequential);
            // Both checks' failures are gathered on the array's Block, for sequential and parallel
            // arrays alike.
            Assert.Equal(2, sequential.Block.Results.Count);

            var parallel = new ParallelValidateArrayActivity(new ValidateActivity[] { new Check("first"), new Check("second") });
            Run(parallel);
            Assert.Equal(2, parallel.Block.Results.Count);
        }
    }
}
