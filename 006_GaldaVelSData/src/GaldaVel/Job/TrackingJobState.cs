namespace GaldaVel.Job 
{
    using System;
    using GaldaVel.Job;
    using GaldaVel.SData;
    
    /// <summary>
    /// A job status that contains tracking information.
    /// </summary>
    [Serializable]
    public class TrackingJobState : AsyncJobState
    {
        #region Statics

        /// <summary>
        /// The default polling millis
        /// </summary>
        public const int DefaultPollingMillis = 250;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackingJobState"/> class.
        /// </summary>
        public TrackingJobState()
        {
            // Every new state starts with a Tracking object, so Tracking is non-null unless a
            // caller assigns null later.
            this.Tracking = new Tracking
            {
                PollingMillis = DefaultPollingMillis
            };
        }

        /// <summary>
        /// Gets or sets the Tracking.
        /// </summary>
        /// <value>The Tracking.</value>
        public Tracking Tracking
        {
            get;
            set;
        }
    }
}
