using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using GaldaVel.SData.Properties;

namespace GaldaVel.SData
{
    /// <summary>
    /// Coordinates performing asynchronous requests to SData services.
    /// </summary>
    /// <typeparam name="TRequest"></typeparam>
    /// <typeparam name="TResponse"></typeparam>
    public class AsyncRequestManager<TRequest, TResponse> : IDisposable
        where TRequest : class, new()
        where TResponse : class, new()
    {
        /// <summary>
        /// Page size 0 means the request had no count, so only page 1 can be requested.
        /// </summary>
        public const int NoPageSize = 0;

        public const int MinPageSize = 1;
        public const int MaxPageSize = 1000;

        /// <summary>
        /// -1 matches no real page, so the first TryLoadPage never takes the already-loaded
        /// shortcut.
        /// </summary>
        public const int NoPageNumber = -1;

        /// <summary>
        /// 100 ms, written with a leading zero; in C# this is still a decimal literal, not octal.
        /// </summary>
        public const int MinAsyncPollingTimeMs = 0100;
        public const int MaxAsyncPollingTimeMs = 10000;
        public const int MaxAsyncOperationTimeMs = 60000;

        public const int DefaultPollTimeMillis = 500;

        #region Private Data Fields

        private int _pageSize;

        #endregion

        /// <summary>
        /// Constructs an instance of <see cref="AsyncRequestManager{TRequest,TResponse}"/>.
        /// </summary>
        /// <param name="uri">A pathless SDataUri (e.g. http://hostname/appPath/appAlias/appEntity) that does not contain the async flag (_async=true).</param>
        /// <param name="requestData">The request data specific to this asynchronous request.</param>
        public AsyncRequestManager(Uri uri, TRequest requestData)
        {
            Uri = uri;
            Request = requestData;

            // Ten minutes in milliseconds, copied onto every request this manager creates.
            Timeout = 600000;

            // This pulls the page size and TrackingId out of the uri and rebuilds it once, before
            // any request is sent.
            ApplyInitialUri();
        }        

        #region Public Properties

        /// <summary>
        /// The Uri to which requests will be sent.
        /// </summary>
        public Uri Uri { get; set; }

        /// <summary>
        /// The Http Request timeout period in milliseconds.
        /// </summary>
        public int Timeout { get; set; }        

        /// <summary>
        /// Gets or sets the network proxy.
        /// </summary>
        public IWebProxy Proxy { get; set; }

        /// <summary>
        /// Gets or sets the user agent.
        /// </summary>
        public string UserAgent { get; set; }

        /// <summary>
        /// Gets or sets credentials.
        /// </summary>
        public ICredentials Credentials { get; set; }

        /// <summary>
        /// Sets the authorization header. If this value is not null, it will override the <see cref="Credentials"/> property.
        /// </summary>
        public string AuthorizationHeader { get; set; }

        /// <summary>
        /// Gets or sets the client certificate to submit to the host.
        /// </summary>
        public X509Certificate ClientCertificate { get; set; }
        
        /// <summary>
        /// Gets or sets the Body of the Post to be used as the initial request data.
        /// </summary>
        public TRequest Request { get; set; }

        /// <summary>
        /// The number of the most current page that has been retrieved. The first page is 1.
        /// </summary>
        public int CurrentResponsePageNumber { get; private set; }

        /// <summary>
        /// The response for the most current page that has been retrieved. 
        /// </summary>
        public TResponse CurrentResponsePage { get; private set; }

        /// <summary>
        /// The last TrackingId used in a Request.
        /// </summary>
        /// <remarks>This is set after StartOperation is invoked and prior to any paging. 
        /// If an explicit TrackingId was included as a uri parameter, this will match the parameter; otherwise the AsyncRequestManager
        /// generates a unique id (Guid).</remarks>
        public string TrackingId { get; private set; }

        /// <summary>
        /// The number of records requested per page of results.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            // The query's count is updated first, then the post uri is rebuilt from it, so the
            // next StartOperation sends the new size.
            set
            {
                SetPageSize(value);

                // reset cached DataUri to match
                PostRequestUri = new SDataUri(PostRequestUri, PostRequestQuery);
            }
        }

        #endregion

        #region Private Properties
        
        private SDataUri PostRequestUri { get; set; }
        private SDataUriQuery PostRequestQuery { get; set; }

        private DateTime LastPollTime { get; set; }

        /// <summary>
        /// Indicates whether the session should attempt to delete the asynchronous operation on the server when disposed.
        /// </summary>
        private bool DeleteOnDispose { get; set; }

        /// <summary>
        /// flag to indicate that the operation has finished
        /// </summary>
        private bool IsFinished { get; set; }

        #endregion

        #region Nested Types

        private class InitialAsyncOperation
            : Operation
        {
            public InitialAsyncOperation(TRequest request)
                : base(RequestVerb.POST, MediaType.JSON)
            {
                Request = request;
            }

            public TRequest Request { get; private set; }
            public TResponse SynchronousResponse { get; private set; }
            public Tracking Tracking { get; private set; }
            public string Location { get; private set; }

            protected override void OnBuildRequest(IOperationBuilder builder, CancellationToken token)
            {
                base.OnBuildRequest(builder, token);

                var stream = builder.GetRequestStream();
                Serialize(stream, Request);
            }

            protected override void OnProcessResponse(IOperationResponse response, CancellationToken token)
            {
                base.OnProcessResponse(response, token);

                // Location is read from the Location header, not Content-Location, and is used
                // later as the polling address.
                Location = response.GetResponseHeaders()["Location"];

                // 200 means the result came back directly, 202 means a job was queued with
                // tracking data, and 204 means it finished with no data.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    SynchronousResponse = Deserialize<TResponse>(response.GetResponseStream());
                }
                else if (response.StatusCode == HttpStatusCode.Accepted)
                {
                    Tracking = Deserialize<Tracking>(response.GetResponseStream());
                }
                else if (response.StatusCode != HttpStatusCode.NoContent)
                {
                    throw new DiagnosesException(String.Format(Resources.ErrorAsyncOperationStatusInvalid, response.StatusCode), response.StatusCode);
                }
            }
        }

        private class PollAsyncOperation
            : Operation
        {
            public PollAsyncOperation()
                : base(RequestVerb.GET, MediaType.JSON)
            {
            }

            public TResponse Response { get; private set; }
            public Tracking Tracking { get; private set; }
            public string Location { get; private set; }
            
            protected override void OnProcessResponse(IOperationResponse response, CancellationToken token)
            {
                base.OnProcessResponse(response, token);

                Location = response.GetResponseHeaders()["Location"];

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Response = Deserialize<TResponse>(response.GetResponseStream());
                }
                else if (response.StatusCode == HttpStatusCode.Accepted)
                {
                    Tracking = Deserialize<Tracking>(response.GetResponseStream());
                }
                else if (response.StatusCode != HttpStatusCode.NoContent)
                {
                    throw new DiagnosesException(String.Format(Resources.ErrorAsyncOperationStatusInvalid, response.StatusCode), response.StatusCode);
                }
            }
        }

        private class DeleteAsyncOperation
            : DeleteOperation
        {
        }

        #endregion

        public void StartOperation()
        {
            CurrentResponsePageNumber = NoPageNumber; // reset
            IsFinished = false; // reset

            var postRequest = CreateRequest(PostRequestUri, new InitialAsyncOperation(Request));

            var postTask = postRequest.SendAsync();
            
            // Result blocks the caller, so StartOperation is synchronous even though it sends on a
            // task.
            Diagnoses = postTask.Result.Diagnoses;
            
            if (postTask.Result.Operation.StatusCode == HttpStatusCode.OK)
            {
                // Server chose to run synchronously
                CurrentResponsePage =
                    postTask.Result.Operation.SynchronousResponse;
                CurrentResponsePageNumber = 1;
                Location = null;
            }
            else if (postTask.Result.Operation.StatusCode == HttpStatusCode.Accepted)
            {
                // Server chose to run asynchronously
                Tracking = postTask.Result.Operation.Tracking;
                Location = postTask.Result.Operation.Location;

                // This clamps the server's polling interval into the 100 to 10000 ms range.
                ValidatePollParameters(Tracking, Location);

                LastPollTime = DateTime.UtcNow;

                // Deletion is set up only for 202 and 204 responses; a synchronous 200 leaves
                // nothing for Dispose to remove.
                DeleteOnDispose = true;
            }
            else if (postTask.Result.Operation.StatusCode == HttpStatusCode.NoContent)
            {
                CurrentResponsePage = null;
                CurrentResponsePageNumber = 1;
                IsFinished = true;

                DeleteOnDispose = true;
            }
            else
            {
                throw new DiagnosesException(postTask.Result.Diagnoses, postTask.Result.Operation.StatusCode);
            }
        }

        /// <summary>
        /// Attempts to load the requested page.
        /// </summary>
        /// <param name="pageNumber">The requested page number (1-base)</param>
        /// <returns>True if the page was loaded; otherwise false.</returns>
        /// <exception cref="ArgumentException">If the page number is not valid.</exception>
        /// <remarks>. 
        /// A single poll for a page is attempted and does not block even if the polling interval
        /// has not been reached. If the page is loaded, the next access to 
        /// <see cref="CurrentResponsePage"/> will be available and <see cref="CurrentResponsePageNumber"/>
        /// will match the requested page number.
        ///  </remarks>
        public bool TryLoadPage(int pageNumber)
        {
            // Page numbers above 1 are rejected when there is no page size, because the server was
            // not asked to page.
            if (pageNumber < 1
                || (pageNumber > 1 && PageSize == NoPageSize))
            {
                throw new ArgumentException(Resources.ErrorInvalidPageNumber);
            }

            if (pageNumber == CurrentResponsePageNumber)
            {
                // already have the page
                return true;
            }

            // BuildPollingUri needs Location from a 202 response; after a synchronous 200,
            // Location is null and there is nothing further to poll.
            if (Location == null)
            {
                CurrentResponsePage = default(TResponse);
                CurrentResponsePageNumber = pageNumber;
                IsFinished = true;
                return true;
            }

            ValidatePollParameters(Tracking, Location);

            var pollUri = BuildPollingUri(pageNumber);

            var pollRequest = CreateRequest(pollUri, new PollAsyncOperation());
            var pollTask = pollRequest.SendAsync();

            Diagnoses = pollTask.Result.Diagnoses;

            // The poll time is recorded whatever the outcome, so WaitForPage waits from the latest
            // attempt.
            LastPollTime = DateTime.UtcNow;

            if (pollTask.Result.Operation.StatusCode == HttpStatusCode.Accepted)
            {
                // still pending, get the tracking object, location and calculate polling time
                Tracking = pollTask.Result.Operation.Tracking;
                Location = pollTask.Result.Operation.Location;

                ValidatePollParameters(Tracking, Location);

                return false;
            }

            if (pollTask.Result.Operation.StatusCode == HttpStatusCode.OK)
            {
                // result is available
                Tracking = null;

                CurrentResponsePage = pollTask.Result.Operation.Response;
                CurrentResponsePageNumber = pageNumber;

                return true;
            }

            if (pollTask.Result.Operation.StatusCode == HttpStatusCode.NoContent)
            {
                // successful with no content
                Tracking = null;

                // A 204 marks the end: IsFinished stops Run, and this page is reported as loaded
                // but empty.
                CurrentResponsePage = default(TResponse);
                CurrentResponsePageNumber = pageNumber;

                IsFinished = true;

                return true;
            }

            throw new DiagnosesException(Diagnoses, pollTask.Result.Operation.StatusCode);
        }

        /// <summary>
        /// Waits for the page to arrive.
        /// </summary>
        /// <param name="pageNumber">The requested page number (1-base)</param>
        /// <returns>True if the page has arrived.</returns>
        /// <remarks><p>
        /// The server is polled until the page is loaded.
        /// </p><p>
        /// The first page is page one (1).
        /// </p></remarks>
        /// <exception cref="ArgumentException">If the page number is not valid.</exception>
        public bool WaitForPage(int pageNumber)
        {
            if (pageNumber < 1
                || (pageNumber > 1 && PageSize == NoPageSize))
            {
                throw new ArgumentException(Resources.ErrorInvalidPageNumber);
            }

            if (pageNumber == CurrentResponsePageNumber)
            {
                // already have the page
                return true;
            }

            ValidatePollParameters(Tracking, Location);

            // Without tracking data, for example after a page has loaded, the default of 500 ms is
            // used.
            int pollMillis = Tracking != null ? Tracking.PollingMillis : DefaultPollTimeMillis;
            
            // Only the unused part of the interval is waited out. For example, with a 500 ms
            // interval and 180 ms already passed, it sleeps 320 ms.
            if (LastPollTime > DateTime.MinValue)
            {
                double millisSinceLastPoll = (DateTime.UtcNow.Subtract(LastPollTime)).TotalMilliseconds;
                int millisDelay = pollMillis - (int)millisSinceLastPoll;
                if (millisDelay > 0)
                {
                    Thread.Sleep(millisDelay);
                }
            }

            // This loop has no overall timeout; it returns only when a page loads, and a
            // non-pending status leaves through an exception.
            while (!TryLoadPage(pageNumber))
            {
                Thread.Sleep(pollMillis);
            }

            return true;
        }

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Performs the async polling operation and returns all data collected over all the polling requests.
        /// </summary>
        /// <returns>An enumerable collection of all responses collected from sequential pages.</returns>
        public IEnumerable<TResponse> Run()
        {
            // The sequence is lazy, so the job starts only when enumeration begins, not when Run
            // is called.
            StartOperation();

            var page = 0;
            var isPaged = PageSize > 0;

            do
            {
                page++;
                WaitForPage(page);
                
                // When the finishing page is a 204 no-content page, it is not yielded.
                if (!IsFinished)
                {
                    yield return CurrentResponsePage;
                }
            }
            // Without a page size, only page 1 is fetched.
            while (isPaged
                   && !IsFinished);
        }

        /// <summary>
        /// Performs the async operation and returns a single page of data (subsequent operations are not executed).
        /// </summary>
        /// <returns>The response for the first page of results.</returns>
        public TResponse RunSinglePage()
        {
            // Leaving the loop early stops the iterator after the first page, so no further pages
            // are requested.
            foreach (var response in Run())
            {
                return response;
            }
            return default(TResponse);
        }

        #region Private Implementations

        private void ValidatePollParameters(Tracking tracking, string location)
        {
            if (tracking != null)
            {
                // The Tracking object is modified in place, so its PollingMillis reflects the
                // clamped value.
                if (tracking.PollingMillis < MinAsyncPollingTimeMs)
                {
                    tracking.PollingMillis = MinAsyncPollingTimeMs;
                }
                else if (tracking.PollingMillis > MaxAsyncPollingTimeMs)
                {
                    tracking.PollingMillis = MaxAsyncPollingTimeMs;
                }
            }
        }

        private Uri BuildPollingUri(int pageNumber)
        {
            var pollUri = new SDataUri(Location);
            var pollQuery = pollUri.GetQuery();

            if (PageSize > 0)
            {
                // paging
                pollQuery.Count = PageSize;
                // Start indexes are 1-based. For example, with page 3 and a page size of 50, the
                // start index is 101.
                pollQuery.StartIndex = ((pageNumber - 1) * PageSize) + 1;
            }
            else
            {
                // no paging was requested when the operation was started
                //  so make sure that any paging attributes are reset.
                pollQuery.Count = null;
                pollQuery.StartIndex = null;
            }

            return new SDataUri(pollUri, pollQuery);
        }

        private void ApplyInitialUri()
        {
            PostRequestUri = new SDataUri(Uri);
            PostRequestQuery = PostRequestUri.GetQuery();

            var count = PostRequestQuery.Count;
            if (count != null)
            {
                // An explicit count in the original uri is clamped into the 1 to 1000 range.
                SetPageSize(PostRequestQuery.Count.Value);
            }
            else
            {
                _pageSize = NoPageSize;
            }

            TrackingId = PostRequestQuery.TrackingId;
            if (String.IsNullOrEmpty(TrackingId))
            {
                // A TrackingId is always present on the post uri: if the caller gave none, a new
                // Guid is used.
                TrackingId = Guid.NewGuid().ToString();
                PostRequestQuery.TrackingId = TrackingId;
            }

            // use the query to reset the uri
            PostRequestUri = new SDataUri(PostRequestUri, PostRequestQuery);
        }

        private void SetPageSize(int pageSize)
        {
            _pageSize = pageSize;
            // PageSize reads the field just assigned, so both checks test the same value.
            if (_pageSize < MinPageSize)
            {
                _pageSize = MinPageSize;
            }
            else if (PageSize > MaxPageSize)
            {
                _pageSize = MaxPageSize;
            }

            PostRequestQuery.Count = _pageSize;
        }

        private RequestT<TOperation> CreateRequest<TOperation>(Uri uri, TOperation operation) where TOperation : Operation
        {
            // Every request gets the connection settings copied from the manager; IfMatch is not
            // copied.
            return new RequestT<TOperation>(uri, operation)
                       {
                           AuthorizationHeader = AuthorizationHeader,
                           ClientCertificate = ClientCertificate,
                           Credentials = Credentials,
                           Proxy = Proxy,
                           Timeout = Timeout,
                           UserAgent = UserAgent
                       };
        }

        #endregion

        #region Type-Specific IDisposable implementation

        protected virtual void Dispose(bool disposing)
        {
            if (disposing
                && DeleteOnDispose)
            {
                // The delete goes to the original post uri, which carries the TrackingId, not to
                // the polling Location.
                var deleteUri = PostRequestUri;
                var deleteRequest = CreateRequest(deleteUri, new DeleteAsyncOperation());
                var deleteTask = deleteRequest.SendAsync();

                // If the delete fails, the flag stays set so a later Dispose call tries again.
                if (deleteTask.Result.Operation.IsStatusSuccessful())
                {
                    DeleteOnDispose = false;
                }
            }
            // This runs even when deletion fails, though the class declares no finalizer.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// The diagnoses returned by the server for the last request, if any.
        /// </summary>
        public Diagnoses Diagnoses { get; private set; }

        /// <summary>
        /// Returns the tracking information of the pending asynchronous operation.
        /// </summary>
        public Tracking Tracking { get; private set; }

        /// <summary>
        /// Returns the target location of the resource described by the response headers.
        /// </summary>
        public string Location { get; private set; }
    }
}
