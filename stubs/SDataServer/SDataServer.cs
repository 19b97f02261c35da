// Stand-in for an SData server (and the payments endpoints that its client calls): an HttpListener on
// http://127.0.0.1:<port>/ over an in-memory ResourceStore, startable in-process by tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.SData
{
    /// <summary>
    /// Answers SData requests from its store: GET of an item (<c>coll('key')</c> or <c>coll/&lt;guid&gt;</c>) or of a
    /// paged feed (<c>count</c>, 0-based <c>startIndex</c>, <c>where=updated gt @date@</c>), POST, PUT, PATCH, DELETE,
    /// <c>$batch</c>, tracked jobs (POST with <c>trackingID</c>), and the payments calls <c>datasets/MyDatasets</c>,
    /// <c>RateCard/Current</c> and <c>datasets/Associate|Disassociate</c>. Errors are SData diagnoses; a request
    /// without Authorization gets 401; with a rate limit, a request beyond it gets 429.
    /// </summary>
    public sealed class SDataServer : IDisposable
    {
        private const string Batch = "/$batch";
        private const string TrackingPath = "/$tracking/";
        private const int DefaultCount = 50;

        private readonly HttpListener _listener = new HttpListener();
        private readonly int _rateLimit;
        private readonly int _ratePeriod;
        private readonly Queue<DateTime> _recent = new Queue<DateTime>();
        private readonly Dictionary<string, TrackedJob> _jobs = new Dictionary<string, TrackedJob>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A server on <paramref name="port"/> (0: a free one); with <paramref name="rateLimit"/> &gt; 0, at most that
        /// many requests per <paramref name="ratePeriodMilliseconds"/>.
        /// </summary>
        public SDataServer(int port = 0, int rateLimit = 0, int ratePeriodMilliseconds = 1000)
        {
            if (port == 0)
            {
                var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            Port = port;
            _rateLimit = rateLimit;
            _ratePeriod = ratePeriodMilliseconds;
            _listener.Prefixes.Add(BaseUri);
            Store = new ResourceStore();
        }

        public int Port { get; private set; }

        public string BaseUri
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        public ResourceStore Store { get; private set; }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            if (_listener.IsListening)
                _listener.Stop();
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                Handle(context.Request, response);
            }
            catch (JsonException e)
            {
                Send(response, 400, Diagnoses("The body is not JSON: " + e.Message));
            }
            catch (Exception e)
            {
                Send(response, 500, Diagnoses(e.Message));
            }
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            // Any non-empty Authorization header is let through and its value is never checked,
            // unlike a real SData server, which authenticates the caller before answering.
            if (string.IsNullOrEmpty(request.Headers["Authorization"]))
            {
                Send(response, 401, null);
                return;
            }

            if (IsThrottled())
            {
                response.Headers["RateLimit-Limit"] = _rateLimit.ToString();
                Send(response, 429, null);
                return;
            }

            var query = request.QueryString;
            var path = ResourceStore.Normalize(Uri.UnescapeDataString(request.Url.AbsolutePath));
            var body = ReadBody(request);
            var baseUrl = BaseUri.TrimEnd('/');

            if (path.StartsWith(TrackingPath, StringComparison.OrdinalIgnoreCase) && request.HttpMethod == "GET")
            {
                Poll(path.Substring(TrackingPath.Length), query, response);
                return;
            }

            if (query["trackingID"] != null && (request.HttpMethod == "POST" || request.HttpMethod == "DELETE"))
            {
                Track(request.HttpMethod, query["trackingID"], (JObject)body, response);
                return;
            }

            var segments = path.Split('/');
            var lastTwo = segments.Length >= 2 ? segments[segments.Length - 2] + "/" + segments[segments.Length - 1] : path;
            var parent = path.Substring(0, path.LastIndexOf('/'));
            if (lastTwo.Equals("datasets/MyDatasets", StringComparison.OrdinalIgnoreCase))
            {
                SendFeed(response, parent, query);
                return;
            }

            if (lastTwo.Equals("datasets/Associate", StringComparison.OrdinalIgnoreCase) || lastTwo.Equals("datasets/Disassociate", StringComparison.OrdinalIgnoreCase))
            {
                var answer = (JObject)body;
                answer["Response"] = !string.IsNullOrEmpty((string)answer["ApplicationId"]);
                Send(response, 200, answer);
                return;
            }

            if (request.HttpMethod == "POST" && path.EndsWith(Batch, StringComparison.OrdinalIgnoreCase))
            {
                var collection = path.Substring(0, path.Length - Batch.Length);
                var results = new JArray();
                foreach (JObject entry in (JArray)body["$resources"])
                    results.Add(Apply(entry, collection, baseUrl));
                Send(response, 200, new JObject { { "$resources", results } });
                return;
            }

            string itemCollection, id;
            var isItem = TryGetItem(path, out itemCollection, out id);
            switch (request.HttpMethod)
            {
                case "GET":
                    if (isItem)
                        SendItem(response, 200, Store.Find(itemCollection, id), id);
                    else if (Store.GetDocument(path) != null)
                        Send(response, 200, Store.GetDocument(path));
                    else
                        SendFeed(response, path, query);
                    break;
                case "POST":
                    Send(response, 201, Store.Add(path, (JObject)body, baseUrl));
                    break;
                case "PUT":
                    if (isItem)
                        SendItem(response, 200, Store.Replace(itemCollection, id, (JObject)body, baseUrl), id);
                    else if (body["$uuid"] != null)
                        SendItem(response, 200, Store.Replace(path, (string)body["$uuid"], (JObject)body, baseUrl), (string)body["$uuid"]);
                    else
                    {
                        Store.SetDocument(path, (JObject)body);
                        Send(response, 200, body);
                    }

                    break;
                case "PATCH":
                    SendItem(response, 200, isItem ? Store.Patch(itemCollection, id, (JObject)body, baseUrl) : null, id ?? path);
                    break;
                case "DELETE":
                    if (isItem && Store.Delete(itemCollection, id))
                        Send(response, 204, null);
                    else
                        SendItem(response, 204, null, id ?? path);
                    break;
                default:
                    Send(response, 405, Diagnoses("The method " + request.HttpMethod + " is not supported."));
                    break;
            }
        }

        /// <summary>
        /// One entry of a batch, done as its <c>$httpMethod</c> on its <c>$url</c> (absent: the batch's collection).
        /// </summary>
        private JObject Apply(JObject entry, string collection, string baseUrl)
        {
            var url = (string)entry["$url"];
            var path = url == null ? collection : ResourceStore.Normalize(Uri.IsWellFormedUriString(url, UriKind.Absolute) ? new Uri(url).AbsolutePath : url);
            var method = ((string)entry["$httpMethod"] ?? "POST").ToUpperInvariant();
            entry.Remove("$httpMethod");
            string itemCollection, id;
            var isItem = TryGetItem(path, out itemCollection, out id);
            switch (method)
            {
                case "PUT":
                    return Store.Replace(isItem ? itemCollection : path, isItem ? id : (string)entry["$uuid"], entry, baseUrl);
                case "PATCH":
                    return Store.Patch(itemCollection, id, entry, baseUrl);
                case "DELETE":
                    Store.Delete(itemCollection, id);
                    return new JObject { { "$url", url } };
                default:
                    return Store.Add(path, entry, baseUrl);
            }
        }

        /// <summary>
        /// Starts (POST) or removes (DELETE) a tracked job that pages through the first array of the posted object.
        /// </summary>
        private void Track(string method, string trackingId, JObject body, HttpListenerResponse response)
        {
            lock (_jobs)
            {
                if (method == "DELETE")
                {
                    var removed = _jobs.Remove(trackingId);
                    Send(response, removed ? 204 : 404, removed ? null : Diagnoses("The tracked job '" + trackingId + "' does not exist."));
                    return;
                }

                _jobs[trackingId] = new TrackedJob { Result = body };
            }

            SendTracking(response, trackingId);
        }

        /// <summary>
        /// The first poll of a job is still pending; later ones get the page of the 1-based <c>startIndex</c> and
        /// <c>count</c>, or 204 past the end.
        /// </summary>
        private void Poll(string trackingId, System.Collections.Specialized.NameValueCollection query, HttpListenerResponse response)
        {
            TrackedJob job;
            lock (_jobs)
            {
                if (!_jobs.TryGetValue(trackingId, out job))
                {
                    Send(response, 404, Diagnoses("The tracked job '" + trackingId + "' does not exist."));
                    return;
                }

                if (!job.Polled)
                {
                    job.Polled = true;
                    SendTracking(response, trackingId);
                    return;
                }
            }

            var page = (JObject)job.Result.DeepClone();
            var array = page.Properties().Select(p => p.Value).OfType<JArray>().FirstOrDefault();
            var start = Math.Max(ParseInt(query["startIndex"], 1), 1);
            if (array != null)
            {
                if (start > array.Count && start > 1)
                {
                    Send(response, 204, null);
                    return;
                }

                var items = array.Skip(start - 1).Take(ParseInt(query["count"], array.Count)).ToList();
                array.ReplaceAll(items);
            }

            Send(response, 200, page);
        }

        private void SendTracking(HttpListenerResponse response, string trackingId)
        {
            response.Headers["Location"] = BaseUri.TrimEnd('/') + TrackingPath + trackingId;
            // Every tracked job gets the same fixed answer here, phase Running with a 100 ms
            // polling interval, and its result is ready from the second poll on; a real SData
            // tracking resource reports the job's actual phase and progress instead.
            Send(response, 202, new JObject { { "phase", "Running" }, { "pollingMillis", 100 } });
        }

        private void SendFeed(HttpListenerResponse response, string collection, System.Collections.Specialized.NameValueCollection query)
        {
            var count = ParseInt(query["count"], DefaultCount);
            // Feed paging starts at index 0 here, unlike SData, whose startIndex is 1-based (as
            // tracked-job polling in this stub treats it); so a client that sends startIndex=1 for
            // the first page gets the feed from its second item on.
            var start = ParseInt(query["startIndex"], 0);
            int total;
            var items = Store.Page(collection, query["where"], start, count, out total);
            Send(response, 200, new JObject
            {
                { "$resources", new JArray(items) },
                { "$totalResults", total },
                { "$startIndex", start },
                { "$itemsPerPage", count },
            });
        }

        private void SendItem(HttpListenerResponse response, int status, JObject item, string id)
        {
            if (item == null)
                Send(response, 404, Diagnoses("The resource '" + id + "' does not exist."));
            else
                Send(response, status, item);
        }

        private static JArray Diagnoses(string message)
        {
            return new JArray(new JObject { { "severity", "Error" }, { "sdataCode", "ApplicationDiagnosis" }, { "message", message } });
        }

        private static void Send(HttpListenerResponse response, int status, JToken body)
        {
            response.StatusCode = status;
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            else
            {
                response.ContentLength64 = 0;
            }

            response.Close();
        }

        private static JToken ReadBody(HttpListenerRequest request)
        {
            if (!request.HasEntityBody)
                return null;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                var text = reader.ReadToEnd();
                return text.Trim().Length == 0 ? null : ResourceStore.Parse(text);
            }
        }

        /// <summary>
        /// <c>coll('key')</c> or <c>coll/&lt;guid&gt;</c> name one item of a collection.
        /// </summary>
        private static bool TryGetItem(string path, out string collection, out string id)
        {
            var slash = path.LastIndexOf('/');
            var last = path.Substring(slash + 1);
            var open = last.IndexOf("('", StringComparison.Ordinal);
            Guid guid;
            if (open > 0 && last.EndsWith("')", StringComparison.Ordinal))
            {
                collection = path.Substring(0, slash + 1) + last.Substring(0, open);
                id = last.Substring(open + 2, last.Length - open - 4);
                return true;
            }

            if (Guid.TryParse(last, out guid))
            {
                collection = path.Substring(0, slash);
                id = last;
                return true;
            }

            collection = null;
            id = null;
            return false;
        }

        private bool IsThrottled()
        {
            if (_rateLimit <= 0)
                return false;
            lock (_recent)
            {
                var now = DateTime.UtcNow;
                while (_recent.Count > 0 && (now - _recent.Peek()).TotalMilliseconds >= _ratePeriod)
                    _recent.Dequeue();
                if (_recent.Count >= _rateLimit)
                    return true;
                _recent.Enqueue(now);
                return false;
            }
        }

        private static int ParseInt(string text, int fallback)
        {
            int value;
            return int.TryParse(text, out value) ? value : fallback;
        }

        private sealed class TrackedJob
        {
            public JObject Result;
            public bool Polled;
        }
    }
}
