/*
 * Carries per-run state for a workflow: an instance id, a cancellation token, a map of raised
 * events to their data, a map of named data, and a queue of activities to run after the main run.
 * Each public method locks the collection it touches on that collection itself. Workflow reads
 * Events and PostRun directly and clears them between post-run rounds.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace GaldaVel.Workflow
{
    public class WorkflowContext : IDisposable
    {
        #region Constructor

        public WorkflowContext(Guid instanceIdentifier)
            : this(instanceIdentifier, CancellationToken.None)
        {
        }

        public WorkflowContext(Guid instanceIdentifier, CancellationToken cancellationToken)
        {
            InstanceIdentifier = instanceIdentifier;
            CancellationToken = cancellationToken;

            _eventToData = new Dictionary<string, object>();
            _nameToData = new Dictionary<string, object>();
            _postRunActivities = new List<Activity>();
        }

        #endregion

        #region Properties

        public Guid InstanceIdentifier { get; private set; }

        public Workflow Workflow { get; internal set; }

        public DateTime Started { get; internal set; }

        public CancellationToken CancellationToken { get; private set; }

        internal IDictionary<string, object> Events
        {
            get { return _eventToData; }
        }

        internal List<Activity> PostRun
        {
            get { return _postRunActivities; }
        }
        #endregion

        #region Notifications and data

        public void Notify(string @event)
        {
            Notify(@event, null);
        }

        /// <summary>
        /// Records the event with its data, replacing data from an earlier Notify of the same name;
        /// the one-argument overload stores null, so TryGetNotify still returns true, with null
        /// data.
        /// </summary>
        public void Notify(string @event, object data)
        {
            lock (_eventToData)
            {
                _eventToData[@event] = data;
            }
        }


        public bool TryGetNotify(string @event)
        {
            object ignore;
            return TryGetNotify(@event, out ignore);

        }

        public bool TryGetNotify(string @event, out object data)
        {
            lock (_eventToData)
            {
                return _eventToData.TryGetValue(@event, out data);
            }
        }


        /// <summary>
        /// Overwrites any earlier value under the same name; named data is not cleared between
        /// post-run rounds.
        /// </summary>
        public void SetData(string name, object data)
        {
            lock (_nameToData)
            {
                _nameToData[name] = data;
            }
        }

        public bool TryGetData(string name, out object data)
        {
            lock (_nameToData)
            {
                return _nameToData.TryGetValue(name, out data);
            }
        }

        /// <summary>
        /// Activities queued here join the next post-run round of the workflow using this context;
        /// duplicates are kept.
        /// </summary>
        public void AddPostRun(Activity activity)
        {
            lock (_postRunActivities)
            {
                _postRunActivities.Add(activity);
            }
        }

        internal void ClearPostRun()
        {
            lock (_postRunActivities)
            {
                _postRunActivities.Clear();
            }
        }

        internal void ClearNotifications()
        {
            lock (_eventToData)
            {
                _eventToData.Clear();
            }
        }
        #endregion

        /// <summary>
        /// Dictionary of event name to event data
        /// </summary>
        private Dictionary<string, object> _eventToData;

        private Dictionary<string, object> _nameToData;

        private List<Activity> _postRunActivities;

        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The base implementation does nothing and has nothing to release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

        }
        #endregion
    }
}
