/*
 * Runs a tree of activities against a WorkflowContext, then runs follow-up activities chosen by
 * the events that run raised. On first use it indexes each activity with a
 * NotificationExecutionPolicy under every event name the policy lists. Run swaps in a fresh trace
 * correlation id, marks the context with this workflow and a start time, and runs the root
 * activity. It then performs post-run rounds and OnAfterRun, and restores the context's prior
 * values afterwards; exceptions are passed through ProcessException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GaldaVel.Diagnostics;

namespace GaldaVel.Workflow
{
    public abstract class Workflow : IDisposable
    {
        /// <summary>
        /// The loop counts from 1 while below this value, so at most 15 post-run rounds run, and
        /// events raised in the last round stay in the context.
        /// </summary>
        public const int MaxPostRunLoop = 16;

        #region Constructor

        protected Workflow(Guid id)
            : this(id, null)
        {
        }

        protected Workflow(Guid id, Activity activity)
        {
            Identifier = id;

            Activity = activity;

            // The event index is built lazily on the first Run and never rebuilt, so assigning
            // another Activity later keeps the old index.
            _notificationPolicies = null;
        }

        #endregion

        #region Properties

        public Guid Identifier { get; private set; }

        public Activity Activity { get; set; }

        #endregion

        /// <summary>
        /// Schedules Run through Task.Factory.StartNew; the diagnosis block is disposed as soon as
        /// the task is scheduled, not when Run finishes, and exceptions from Run surface through
        /// the returned Task.
        /// </summary>
        public Task RunAsync(WorkflowContext context)
        {
            using (var block = new DiagnosisBlock(() => string.Format("Workflow::RunAsync({2},{0}, {1})", Identifier, context.InstanceIdentifier, GetType().Name),  DiagnosticsCategory.Workflow.Default))
            {
#pragma warning disable 420
                return Task.Factory.StartNew(() => this.Run(context));
#pragma warning restore 420
            }
        }

        public void Run(WorkflowContext context)
        {
            using (var block = new DiagnosisBlock(() => string.Format("Workflow::Run({2},{0}, {1})", Identifier, context.InstanceIdentifier, GetType().Name),  DiagnosticsCategory.Workflow.Default))
            {
                BuildExecutionPolicies();

                // Saved so that the caller's Workflow and Started values are put back after this
                // run.
                Workflow workflow = context.Workflow;
                DateTime startedAt = context.Started;

                if (Activity != null)
                {
                    Guid activityId = Guid.Empty;
                    try
                    {
                        activityId = System.Diagnostics.Trace.CorrelationManager.ActivityId;
                        // Each run traces under a new correlation id, and the previous id is
                        // restored once the post-run steps finish.
                        System.Diagnostics.Trace.CorrelationManager.ActivityId = Guid.NewGuid();

                        context.Workflow = this;
                        context.Started = DateTime.UtcNow;

                        OnBeforeRun(context);

                        Activity.Run(context);
                    }
                    catch (Exception e)
                    {
                        // Whatever OnProcessException returns is thrown, which lets an override
                        // wrap or replace the original exception.
                        throw ProcessException(context, e);
                    }
                    finally
                    {
                        try
                        {
                         
                            try
                            {
                                // Because these calls sit in the finally block, the post-run
                                // rounds and OnAfterRun also run when the root activity threw.
                                OnProcessAfterRunExecutionPolicies(context);
                                OnAfterRun(context);
                            }
                            catch (Exception e)
                            {
                                throw ProcessException(context, e);
                            }
                        }
                        finally
                        {
                           context.Started = startedAt;
                           context.Workflow = workflow;
                        }

                       
                        System.Diagnostics.Trace.CorrelationManager.ActivityId = activityId;
                    }
                }
            }
        }

        internal bool BeforeRun(Activity activity, WorkflowContext context)
        {
            return OnBeforeRun(activity, context);
        }

        protected virtual bool OnBeforeRun(Activity activity, WorkflowContext context)
        {
            return true;
        }

        internal void AfterRun(Activity activity, WorkflowContext context)
        {
            OnAfterRun(activity, context);
        }

        protected virtual void OnAfterRun(Activity activity, WorkflowContext context)
        {
        }

        protected virtual void OnBeforeRun(WorkflowContext context)
        {
        }
        protected virtual void OnAfterRun(WorkflowContext context)
        {
        }


        /// <summary>
        /// Each round queues the activities whose policy accepts a pending event, snapshots and
        /// clears the queue and the events, and runs the snapshot in order. For example, suppose A
        /// listens for "x" and notifies "y", and B listens for "y". After a run that notifies "x",
        /// round 1 runs A, round 2 runs B, and round 3 finds nothing queued and returns.
        /// </summary>
        protected virtual void OnProcessAfterRunExecutionPolicies(WorkflowContext context)
        {
            /**
             * Execute notification policies
             */
            if (_notificationPolicies != null)
            {
                for (int loop = 1; loop < MaxPostRunLoop; loop++)
                {
                    ProcessNotificationExecutionPolicies(context);

                    // The snapshot is taken before clearing because the activities run below may
                    // raise events and queue work for the next round.
                    Activity[] activities = context.PostRun.ToArray();
                    context.ClearNotifications();
                    context.ClearPostRun();

                    if (activities.Length == 0)
                        return;
                    
                    var sequentialActivity = new SequentialActivity(activities);
                    sequentialActivity.Run(context);
                    sequentialActivity.Activities = null;
                }
            }
        }

        /// <summary>
        /// An activity indexed under two raised events can be queued twice, since AddPostRun does
        /// not drop duplicates.
        /// </summary>
        private void ProcessNotificationExecutionPolicies(WorkflowContext context)
        {
            foreach (var item in context.Events)
            {
                List<Activity> activities;
                if (_notificationPolicies.TryGetValue(item.Key, out activities))
                {
                    foreach (Activity activity in activities)
                    {
                        var notificationExecutionPolicy = activity.ExecutionPolicy as NotificationExecutionPolicy;
                        if (notificationExecutionPolicy != null)
                        {
                            if (notificationExecutionPolicy.CanExecute(activity, context, item.Key, item.Value))
                            {
                                context.AddPostRun(activity);
                            }
                        }
                    }
                }
            }
        }

        private Dictionary<string, List<Activity>> _notificationPolicies;
        /// <summary>
        /// The lock makes concurrent first runs build the index only once; with no root activity
        /// the index stays null until an Activity is set.
        /// </summary>
        private void BuildExecutionPolicies()
        {
            lock (this)
            {
                if (_notificationPolicies != null || Activity == null)
                    return;

                _notificationPolicies = new Dictionary<string, List<Activity>>();
                BuildExecutionPolicies(Activity);
            }
        }

        /// <summary>
        /// Recurses only into ArrayOfActivity children and skips a null Activities array, so
        /// activities held by other container types are not indexed.
        /// </summary>
        private void BuildExecutionPolicies(Activity activity)
        {
            var npe = activity.ExecutionPolicy as NotificationExecutionPolicy;
            if (npe != null)
            {
                foreach (string item in npe.Events)
                {
                    List<Activity> activities;
                    if (!_notificationPolicies.TryGetValue(item, out activities))
                    {
                        activities = new List<Activity>();
                        _notificationPolicies[item] = activities;
                    }
                    activities.Add(activity);
                }
            }

            var saa = activity as ArrayOfActivity;
            if (saa != null && saa.Activities != null)
            {
                foreach (var subActivity in saa.Activities)
                {
                    BuildExecutionPolicies(subActivity);
                }
            }
        }

        /// <summary>
        /// Logs the exception, then returns OnProcessException's result; the default returns the
        /// same exception.
        /// </summary>
        internal Exception ProcessException(WorkflowContext context, Exception e)
        {
            using (var block = new DiagnosisBlock(() => string.Format("Workflow::ProcessException({0}, {1}, {2})", Identifier, context.InstanceIdentifier, e.Message),  DiagnosticsCategory.Workflow.Default))
            {
                block.LogException(e);
                return OnProcessException(context, e);
            }
        }

        protected virtual Exception OnProcessException(WorkflowContext context, Exception e)
        {
            return e;
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (Activity != null)
                Activity.Dispose();
        }

        #endregion
    }
}
