using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GaldaVel.Diagnostics;
using GaldaVel.SData.Properties;

namespace GaldaVel.SData
{
    /// <summary>
    /// Contains the uri and operation objects for an request to sdata.
    /// </summary>
    public class Request
        : IDisposable
    {
        /// <summary>
        /// 429 has no named member in HttpStatusCode on this framework, so the raw number is kept
        /// here and cast where it is exposed.
        /// </summary>
        private const int TooManyRequestsStatusCode = 429;

        private Stream _webReponseStream;
        private Stream _webRequestStream;

        /// <summary>
        /// Initializes an instance of the <see cref="Request"/> class.
        /// </summary>
        public Request()
            : this(null, (List<Operation>) null)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Request"/> class.
        /// </summary>
        /// <param name="uri">The <see cref="Uri"/> of the request.</param>
        public Request(Uri uri)
            : this(uri, (List<Operation>) null)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Request"/> class.
        /// </summary>
        /// <param name="uri">The <see cref="Uri"/> of the request.</param>
        /// <param name="operation">The <see cref="Operation"/> that will be performed.</param>
        public Request(Uri uri, Operation operation)
            : this(uri, new List<Operation> {operation})
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Request"/> class.
        /// </summary>
        /// <param name="uri">The <see cref="Uri"/> of the request.</param>
        /// <param name="operations">The <see cref="Operation"/>s that will be performed as part of a batch.</param>
        public Request(Uri uri, List<Operation> operations)
        {
            // Null is replaced with an empty list, so IsBatch, ToString and sending can be used
            // without one being supplied.
            Operations = operations ?? new List<Operation>();

            // Ten minutes in milliseconds; SendWorker applies the same value to both the connect
            // timeout and the read/write timeout.
            Timeout = 600000;
            Uri = uri;
        }

        /// <summary>
        /// Gets or sets the uri of the request.
        /// </summary>
        public Uri Uri { get; set; }

        /// <summary>
        /// Gets the operations of the request.
        /// </summary>
        public List<Operation> Operations { get; private set; }

        /// <summary>
        /// Gets or sets the timeout value.
        /// </summary>
        /// <value>The value in milliseconds. Defaults to 600000.</value>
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
        /// Sets the If-Match header.
        /// </summary>
        public string IfMatch { get; set; }

        /// <summary>
        /// Gets or sets the client certificate to submit to the host.
        /// </summary>
        public X509Certificate ClientCertificate { get; set; }

        /// <summary>
        /// Gets the <see cref="HttpWebRequest"/> used in the request.
        /// </summary>
        public HttpWebRequest WebRequest { get; private set; }

        /// <summary>
        /// Gets the <see cref="HttpWebResponse"/> of the server.
        /// </summary>
        public HttpWebResponse WebResponse { get; private set; }

        /// <summary>
        /// Gets the <see cref="HttpStatusCode"/> of the response.
        /// </summary>
        public HttpStatusCode HttpStatusCode
        {
            // When there is no response yet, or it has been disposed, this reports Unused rather
            // than throwing.
            get
            {
                if (WebResponse != null)
                    return WebResponse.StatusCode;
                return HttpStatusCode.Unused;
            }
        }

        /// <summary>
        /// Contains the Diagnoses if the server returns them.
        /// </summary>
        public Diagnoses Diagnoses { get; private set; }

        /// <summary>
        /// Returns the request's status code if the operation failed because too many concurrent requests are already being performed by the same ClientId.
        /// </summary>
        public static HttpStatusCode TooManyRequestsStatus
        {
            get { return (HttpStatusCode) TooManyRequestsStatusCode; }
        }

        /// <summary>
        /// Returns true if the request contains more than one operation.
        /// </summary>
        public bool IsBatch
        {
            // A single operation, or an empty list, is sent as a plain request; two or more select
            // the batch wrapper.
            get { return Operations.Count > 1; }
        }

        /// <summary>
        /// Sends the request on a background task.
        /// </summary>
        /// <returns></returns>
        public Task<Request> SendAsync()
        {
            return SendAsync(CancellationToken.None);
        }

        /// <summary>
        /// Sends the request on a background task.
        /// </summary>
        /// <returns></returns>
        public Task<Request> SendAsync(CancellationToken token)
        {
            // The token is checked only before the task starts and inside the operations; a
            // blocking GetResponse call is not interrupted by it.
            return Task.Factory.StartNew(() =>
                                             {
                                                 SendWorker(Uri, token);
                                                 return this;
                                             }, token);
        }

        /// <summary>
        /// Sends the request to sdata.
        /// </summary>
        protected void SendWorker(Uri uri, CancellationToken token)
        {
            // This drops any response left over from an earlier send, so the same Request object
            // can be sent again.
            Dispose(false);

            // The cast assumes an http or https uri; any other scheme gives a request type that is
            // not HttpWebRequest and the cast throws.
            var webRequest = (HttpWebRequest) System.Net.WebRequest.Create(uri);
            WebRequest = webRequest;
            webRequest.Timeout = Timeout;
            webRequest.ReadWriteTimeout = Timeout;
            if (!string.IsNullOrEmpty(UserAgent))
            {
                webRequest.UserAgent = UserAgent;
            }

            // With keep-alive off and HTTP 1.0, every send opens its own connection and none stays
            // open afterwards.
            webRequest.KeepAlive = false;
            webRequest.ProtocolVersion = HttpVersion.Version10;

            if (ClientCertificate != null)
                webRequest.ClientCertificates.Add(ClientCertificate);
            if (Proxy != null)
                webRequest.Proxy = Proxy;
            if (Credentials != null)
                webRequest.Credentials = Credentials;
            // When this header is set it is sent as given, alongside whatever Credentials supply.
            if (!string.IsNullOrEmpty(AuthorizationHeader))
                webRequest.Headers[HttpRequestHeader.Authorization] = AuthorizationHeader;
            if (!string.IsNullOrEmpty(IfMatch))
                webRequest.Headers[HttpRequestHeader.IfMatch] = IfMatch;

            // The wrapper must exist before the streams are reset, because the operations reach
            // the request and response through it.
            var wrapper = GetRequest();

            try
            {
                // Cached streams still point at the previous HttpWebRequest; they are cleared so
                // the first access opens the new request's stream.
                if (_webRequestStream != null)
                {
                    _webRequestStream.Close();
                    _webRequestStream = null;
                }

                if (_webReponseStream != null)
                {
                    _webReponseStream.Close();
                    _webReponseStream = null;
                }
                
                // Every operation writes its part of the body before GetResponse, because
                // GetResponse ends the request stream.
                foreach (Operation operation in Operations)
                {
                    operation.BuildRequest(wrapper, token);
                }

                // For status codes of 400 and above, HttpWebRequest throws WebException, so only
                // successful responses get here.
                WebResponse = (HttpWebResponse)webRequest.GetResponse();

                foreach (Operation operation in Operations)
                {
                    // Null operations are skipped only here; BuildRequest above and the status
                    // loop below still assume every entry is non-null.
                    if (operation != null)
                    {
                        operation.ProcessResponse(wrapper, token);
                    }
                }
            }
            catch (WebException ex)
            {
                // Error responses still carry a body, so it is kept so that diagnostics can be
                // read and callers can inspect WebResponse.
                WebResponse = (HttpWebResponse) ex.Response;
                if (WebResponse != null)
                {
                    foreach (Operation operation in Operations)
                    {
                        // Only operations that did not set their own status take the overall HTTP
                        // status.
                        if (operation.StatusCode == default(HttpStatusCode)) // default value
                        {
                            operation.StatusCode = WebResponse.StatusCode;
                        }
                    }

                    // A 401 body is not parsed for diagnoses, so that case rethrows the original
                    // WebException.
                    if (WebResponse.StatusCode != HttpStatusCode.Unauthorized)
                    {
                        LoadDiagnosis(wrapper, token);
                        if (Diagnoses != null)
                        {
                            // Parsed diagnoses replace the WebException with a DiagnosesException
                            // that carries the server messages and the status.
                            throw new DiagnosesException(Diagnoses, WebResponse.StatusCode);
                        }
                    }
                }
                throw;
            }
            finally
            {
                // Once the operations or the diagnoses have read it, the response is closed, so
                // its connection is free for the next request to the host; its status and headers
                // stay readable.
                if (WebResponse != null)
                {
                    WebResponse.Close();
                }
            }
        }

        /// <summary>
        /// Best effort only: if the body is missing or cannot be parsed, Diagnoses is set to null
        /// and nothing is thrown.
        /// </summary>
        protected void LoadDiagnosis(IOperationResponse response, CancellationToken token)
        {
            try
            {
                var mediaType = response.GetContentType();
                using (var stream = response.GetResponseStream())
                {
                    Diagnoses = MediaSerializer.Deserialize<Diagnoses>(stream, mediaType);
                }
            }
            catch
            {
                // its best effort, dont worry about it
                Diagnoses = null;
            }
        }

        /// <summary>
        /// The stream is opened once per send and cached, so several operations in a batch write
        /// into one shared body.
        /// </summary>
        private Stream GetRequestStream()
        {
            if (_webRequestStream == null)
            {
                _webRequestStream = WebRequest.GetRequestStream();
            }

            return _webRequestStream;
        }

        /// <summary>
        /// The response stream is cached so that a failed-request diagnosis and all operations read
        /// from the same stream.
        /// </summary>
        private Stream GetResponseStream()
        {
            if (_webReponseStream == null)
            {
                _webReponseStream = WebResponse.GetResponseStream();
            }

            return _webReponseStream;
        }

        /// <summary>
        /// Batch is chosen only when there are two or more operations.
        /// </summary>
        private InternalRequest GetRequest()
        {
            return IsBatch
                       ? new BatchRequest(this) as InternalRequest
                       : new SingleRequest(this) as InternalRequest;
        }

        /// <summary>
        /// Returns the combined verb and uri of all the individual requests.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            foreach (Operation operation in Operations)
            {
                if (builder.Length > 0)
                    builder.Append(Environment.NewLine);
                // Every line shows the first operation's verb and the request uri, so a batch
                // repeats the same text once per operation.
                builder.Append(string.Format("[{0}]{1}", Operations[0].Verb, Uri.ToString()));
            }
            return builder.ToString();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Response streams are cleared only when a response exists; the request stream is left as
        /// it is.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "HttpWebResponse does not derive from IDisposable, but the response should be disposed if it is IDisposable, but closed in any case if it is not.")]
        protected virtual void Dispose(bool disposing)
        {
            var response = WebResponse;
            if (response != null)
            {
                // The property is cleared before closing, so a second Dispose call finds nothing
                // and does no work.
                WebResponse = null;

                var responseStream = _webReponseStream;
                if (responseStream != null)
                {
                    _webReponseStream = null;
                    responseStream.Dispose();
                    responseStream = null;    
                }

                // Close is called in every case, and Dispose is called as well where the runtime
                // type supports it.
                response.Close();
                var disposableResponse = response as IDisposable;

                if (disposableResponse != null)
                {
                    disposableResponse.Dispose();
                }
            }
        }

        /// <summary>
        /// Contains valid value for the Authorization header.
        /// </summary>
        public class AuthenticationType
        {
            /// <summary>
            /// Each value ends with a space so a credential can be appended directly to form the
            /// header value.
            /// </summary>
            public const string Basic = "Basic ";
            public const string Bearer = "Bearer ";
            public const string Digest = "Digest ";
        }

        /// <summary>
        /// Abstract class that contains implementation to set attributes of the web request for SData operations when they are invoked.
        /// </summary>
        public abstract class InternalRequest
            : IOperationBuilder, IOperationResponse
        {
            private readonly Request _oRequest;

            protected InternalRequest(Request request)
            {
                _oRequest = request;
            }

            public Request Request
            {
                get { return _oRequest; }
            }

            public HttpWebRequest WebRequest
            {
                get { return _oRequest.WebRequest; }
            }

            public HttpWebResponse WebResponse
            {
                get { return _oRequest.WebResponse; }
            }

            public Diagnoses Diagnoses
            {
                get { return _oRequest.Diagnoses; }
            }

            void IOperationBuilder.SetMethod(RequestVerb verb)
            {
                SetMethod(verb);
            }

            void IOperationBuilder.SetContentType(MediaType mediaType)
            {
                SetContentType(mediaType);
            }

            void IOperationBuilder.SetETag(string etag)
            {
                SetETag(etag);
            }

            void IOperationBuilder.SetAccept(string accept)
            {
                SetAccept(accept);
            }

            Stream IOperationBuilder.GetRequestStream()
            {
                return GetRequestStream();
            }

            protected void SetMethod(RequestVerb verb)
            {
                OnSetMethod(verb);
            }

            protected void SetContentType(MediaType mediaType)
            {
                OnSetContentType(mediaType);
            }

            protected void SetETag(string etag)
            {
                OnSetETag(etag);
            }

            protected void SetAccept(string accept)
            {
                OnSetAccept(accept);
            }

            protected Stream GetRequestStream()
            {
                return OnGetRequestStream();
            }

            public virtual void OnSetMethod(RequestVerb verb)
            {
                // SetMethod and the other setters must run before the request stream is opened,
                // since HttpWebRequest refuses header changes after that.
                WebRequest.Method = HttpHelpers.Verbs.GetVerbName(verb);
            }

            public virtual void OnSetContentType(MediaType mediaType)
            {
                WebRequest.ContentType = MediaTypeNames.GetMediaType(mediaType);
            }

            public virtual void OnSetETag(string etag)
            {
                WebRequest.Headers["ETag"] = etag;
            }

            public virtual void OnSetAccept(string accept)
            {
                WebRequest.Accept = accept;
            }

            public virtual Stream OnGetRequestStream()
            {
                return _oRequest.GetRequestStream();
            }

            HttpStatusCode IOperationResponse.StatusCode
            {
                get { return StatusCode; }
            }

            Stream IOperationResponse.GetResponseStream()
            {
                return GetResponseStream();
            }

            string IOperationResponse.Location
            {
                get { return Location; }
            }

            MediaType IOperationResponse.GetContentType()
            {
                return GetContentType();
            }

            string IOperationResponse.GetETag()
            {
                return GetETag();
            }

            NameValueCollection IOperationResponse.GetResponseHeaders()
            {
                return GetResponseHeaders();
            }

            protected HttpStatusCode StatusCode
            {
                get { return OnGetStatusCode(); }
            }

            protected Stream GetResponseStream()
            {
                return OnGetResponseStream();
            }

            protected string Location
            {
                get { return OnGetLocation(); }
            }

            protected MediaType GetContentType()
            {
                return OnGetResponseContentType();
            }

            protected string GetETag()
            {
                return OnGetETag();
            }

            protected NameValueCollection GetResponseHeaders()
            {
                return OnGetResponseHeaders();
            }

            protected virtual HttpStatusCode OnGetStatusCode()
            {
                return WebResponse.StatusCode;
            }

            protected virtual Stream OnGetResponseStream()
            {
                return _oRequest.GetResponseStream();
            }

            protected virtual string OnGetLocation()
            {
                // Location here is taken from Content-Location; the async operations read the
                // Location header directly instead.
                return WebResponse.Headers[HttpResponseHeader.ContentLocation];
            }

            /// <summary>
            /// A missing or unrecognized Content-Type gives MediaType.None instead of an error.
            /// </summary>
            protected virtual MediaType OnGetResponseContentType()
            {
                MediaType mediaType;
                var contentType = WebResponse.Headers[HttpResponseHeader.ContentType];
                if (string.IsNullOrEmpty(contentType)
                    ||
                    !MediaTypeNames.TryGetMediaType(contentType, out mediaType))
                {
                    mediaType = MediaType.None;
                }

                return mediaType;
            }

            protected virtual string OnGetETag()
            {
                return WebResponse.Headers["ETag"];
            }

            protected virtual NameValueCollection OnGetResponseHeaders()
            {
                return WebResponse.Headers;
            }
        }

        /// <summary>
        /// Performs actions necessary to setup an HttpWebRequest object to build a single SData request.
        /// </summary>
        internal class SingleRequest
            : InternalRequest
        {
            public SingleRequest(Request owner)
                : base(owner)
            {
            }
        }

        /// <summary>
        /// Performs actions necessary to setup an HttpWebRequest object to build a combined SData batch request.
        /// </summary>
        internal class BatchRequest
            : InternalRequest
        {
            public BatchRequest(Request request)
                : base(request)
            {
            }
        }
    }

    /// <summary>
    /// Contains the uri and a single typed operation object for an SData request.
    /// </summary>
    public class RequestT<T>
        : Request
        where T : Operation
    {
        public RequestT()
            : this(null, default(T))
        {
        }

        public RequestT(Uri uri)
            : this(uri, default(T))
        {
        }

        public RequestT(Uri uri, T operation)
            : base(uri, operation)
        {
        }

        /// <summary>
        /// Hiding the list keeps callers from adding a second operation, so the typed request
        /// always stays a single request.
        /// </summary>
        private new List<Operation> Operations
        {
            get { return base.Operations; }
        }

        /// <summary>
        /// Gets or sets the operation to be performed on the Uri.
        /// </summary>
        public T Operation
        {
            get
            {
                if (Operations.Count < 1)
                    return default(T);
                return (T) Operations[0];
            }
            // Replacing the operation clears the list first, so there is always at most one
            // operation.
            set
            {
                Operations.Clear();
                Operations.Add(value);
            }
        }

        /// <summary>
        /// Sends the request on a background task.
        /// </summary>
        /// <returns></returns>
        public new Task<RequestT<T>> SendAsync()
        {
            return SendAsync(CancellationToken.None);
        }

        /// <summary>
        /// Sends the request on a background task.
        /// </summary>
        /// <returns></returns>
        public new Task<RequestT<T>> SendAsync(CancellationToken token)
        {
            // This repeats the base send so the task is typed as RequestT and callers can reach
            // Operation without a cast.
            return Task.Factory.StartNew(() =>
                                             {
                                                 SendWorker(Uri, token);
                                                 return this;
                                             }, token);
        }
    }
}
