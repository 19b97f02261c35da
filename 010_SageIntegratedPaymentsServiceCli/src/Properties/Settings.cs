namespace Sage.IntegratedPayments.Service.Client.Properties
{
    /// <summary>
    /// The settings of the service client: where the service is, how fast it may be called and how large a batch
    /// may be. Plain defaults; tests and programs may set the service URI.
    /// </summary>
    public sealed class Settings
    {
        private static readonly Settings _default = new Settings();

        private Settings()
        {
            SIPSServiceUri = "http://localhost:8080/sdata/sips";
            ThrottleMaxRequestsPerPeriod = 10;
            ThrottlePeriod = 1000;
            MaxPostBatchSize = 50;
            MaxRetryThrottledMethodAttempts = 3;
        }

        public static Settings Default
        {
            get { return _default; }
        }

        /// <summary>
        /// The service's base URI, used when a client is given none.
        /// </summary>
        public string SIPSServiceUri { get; set; }

        /// <summary>
        /// Requests allowed per <see cref="ThrottlePeriod"/> across all clients of the process; 0 for no limit.
        /// </summary>
        public int ThrottleMaxRequestsPerPeriod { get; set; }

        /// <summary>
        /// The throttling period, and the wait before a throttled request is sent again, in milliseconds.
        /// </summary>
        public int ThrottlePeriod { get; set; }

        /// <summary>
        /// The most creditors sent in one batch.
        /// </summary>
        public int MaxPostBatchSize { get; set; }

        /// <summary>
        /// How many times in all a throttled request is sent.
        /// </summary>
        public int MaxRetryThrottledMethodAttempts { get; set; }
    }
}
