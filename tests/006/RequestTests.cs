/*
 * Drives an in-process SData stub server through the client request types, checking each
 * operation's status and payload and the exceptions that failures produce. Each test gets a new
 * instance, and with it a fresh server seeded with three accounts and a sync digest, so every test
 * starts from the same data; Dispose stops that server. Send builds a RequestT for a path under
 * the application's dataset, blocks on SendAsync and returns the operation, whose StatusCode and
 * Response the tests inspect. Because Send waits with Result, server errors reach the tests
 * wrapped in AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using GaldaVel.SData;
using Stubs.SData;
using Xunit;

namespace Tests.SData
{
    /// <summary>
    /// Payload for the tracked-job test: the request carries the Items to split, and each polled
    /// page returns a slice of them.
    /// </summary>
    public class Pages
    {
        public List<int> Items { get; set; }
    }

    public class RequestTests : IDisposable
    {
        private readonly SDataServer _server = new SDataServer();

        public RequestTests()
        {
            // The store is keyed by resource path; the three seeded accounts let the last count be
            // traced: 3 seeded, plus 1 posted, minus 1 deleted, plus 2 from the batch gives the 5
            // checked at the end of the first test.
            _server.Store.Load(@"{""/sdata/app/-/accounts"": [
                {""$key"":""A1"",""Name"":""Acme"",""Balance"":12.5}, {""$key"":""A2"",""Name"":""Bolt"",""Balance"":1}, {""$key"":""A3"",""Name"":""Crest"",""Balance"":3}],
                ""/sdata/app/-/accounts/$syncDigest"": {""$origin"":""http://h/sdata"",""$entries"":[{""$endPoint"":""http://h/sdata"",""$tick"":5,""$stamp"":""2024-01-01T00:00:00Z""}]}}");
            _server.Start();
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private Uri Url(string path)
        {
            // Paths are relative to the application's "-" dataset, so "accounts('A1')" addresses
            // one account by its key.
            return new Uri(_server.BaseUri + "sdata/app/-/" + path);
        }

        /// <summary>
        /// The authorization header defaults to a bearer value; the error test passes null to get a
        /// request the server refuses with Unauthorized.
        /// </summary>
        private T Send<T>(string path, T operation, string authorization = "Bearer t") where T : Operation
        {
            var request = new RequestT<T>(Url(path), operation) { AuthorizationHeader = authorization };
            // Result blocks until the response is parsed; any fault is rethrown as an
            // AggregateException around the real exception.
            return request.SendAsync().Result.Operation;
        }

        [Fact]
        public void ResourcesAreReadWrittenAndDeleted()
        {
            var one = Send("accounts('A1')", new GetObjectOperation<Account>());
            Assert.Equal(HttpStatusCode.OK, one.StatusCode);
            Assert.Equal("A1", one.Response.Key);
            Assert.Equal("Acme", one.Response.Payload.Name);

            // count=2 limits the page to two of the three seeded accounts, and ItemsPerPage echoes
            // that count.
            var page = Send("accounts?count=2", new GetObjectsOperation<Account>());
            Assert.Equal(2, page.Response.Resources.Count);
            Assert.Equal(2, page.Response.ItemsPerPage);

            var posted = Send("accounts", new PostObjectOperation<Account>(new SDataObjectT<Account>(new Account { Name = "Dune", Balance = 4 })));
            Assert.Equal(HttpStatusCode.Created, posted.StatusCode);
            Assert.False(string.IsNullOrEmpty(posted.Response.Key));

            var put = Send("accounts('A2')", new PutObjectOperation<Account>(new SDataObjectT<Account>(new Account { Name = "Bolt Two", Balance = 1 })));
            Assert.Equal("Bolt Two", put.Response.Payload.Name);

            // The patch sends only Balance, set to the value A3 already holds, so the test checks
            // the returned payload and status rather than a change.
            var patched = Send("accounts('A3')", new PatchObjectOperation<Account>(new Dictionary<string, object> { { "Balance", 3 } }));
            Assert.Equal(HttpStatusCode.OK, patched.StatusCode);
            Assert.Equal(3m, patched.Response.Payload.Balance);

            // A successful delete answers NoContent and leaves two seeded accounts.
            Assert.Equal(HttpStatusCode.NoContent, Send("accounts('A3')", new DeleteObjectOperation<Account>()).StatusCode);

            var batch = new SDataObjectCollection<Account>(new[] { new SDataObjectT<Account>(new Account { Name = "E" }), new SDataObjectT<Account>(new Account { Name = "F" }) });
            // The $batch path posts both resources in one request and returns one resource per
            // posted item.
            Assert.Equal(2, Send("accounts/$batch", new PostObjectsOperation<SDataObjectCollection<Account>, Account>(batch)).Response.Resources.Count);
            Assert.Equal(5, Send("accounts", new GetObjectsOperation<Account>()).Response.Resources.Count);
        }

        [Fact]
        public void DigestsAndTextAreRead()
        {
            var digest = Send("accounts/$syncDigest", new GetDigestOperation()).Response;
            Assert.Equal("http://h/sdata", digest.Origin);
            Assert.Equal(5, digest.Entries.Single().Tick);
            Assert.Contains("\"Acme\"", Send("accounts('A1')", new GetTextOperation()).Response);
        }

        [Fact]
        public void ErrorsComeBackAsDiagnosesOrAsTheWebError()
        {
            // An unknown key comes back as a diagnosis document, which the client raises as
            // DiagnosesException carrying the 404 and a message naming the key.
            var missing = Assert.Throws<AggregateException>(() => Send("accounts('ZZ')", new GetObjectOperation<Account>()));
            var diagnoses = Assert.IsType<DiagnosesException>(missing.InnerException);
            Assert.Equal(HttpStatusCode.NotFound, diagnoses.HttpStatusCode);
            Assert.Contains("ZZ", diagnoses.Diagnoses[0].Message);

            // Without an authorization header the refusal is surfaced as the raw WebException,
            // whose response holds the 401.
            var unauthorised = Assert.Throws<AggregateException>(() => Send("accounts('A1')", new GetObjectOperation<Account>(), null));
            var web = Assert.IsType<WebException>(unauthorised.InnerException);
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)web.Response).StatusCode);
        }

        [Fact]
        public void ManyRequestsInARowDoNotWaitForFreeConnections()
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // Six requests in a row; the ten-second bound fails only if a request stalls waiting
            // for a connection an earlier request still holds.
            for (var i = 0; i < 6; i++)
                Send("accounts('A1')", new GetObjectOperation<Account>());
            Assert.InRange(watch.ElapsedMilliseconds, 0, 10000);
        }

        [Fact]
        public void TrackedJobsArePolledPageByPageAndDeletedAtTheEnd()
        {
            var pages = new List<List<int>>();
            string location;
            // The manager posts the Pages body to the service operation, and count=2 makes the
            // tracked job return pages of two items.
            using (var job = new AsyncRequestManager<Pages, Pages>(Url("$service/pages?count=2"), new Pages { Items = new List<int> { 1, 2, 3 } }) { AuthorizationHeader = "Bearer t" })
            {
                // Run yields each page as it is polled: three items at page size 2 give [1,2] and
                // then [3].
                foreach (var page in job.Run())
                    pages.Add(page.Items);
                Assert.Equal(2, job.PageSize);
                // Location is the tracking URL, captured before disposal so the test can check
                // afterwards that disposal deleted it.
                location = job.Location;
            }

            // After the using block the tracking resource is gone, so a GET on it yields a
            // DiagnosesException with 404.
            var gone = Assert.Throws<AggregateException>(() => new RequestT<GetObjectOperation<Pages>>(new Uri(location), new GetObjectOperation<Pages>()) { AuthorizationHeader = "Bearer t" }.SendAsync().Result);
            Assert.Equal(HttpStatusCode.NotFound, Assert.IsType<DiagnosesException>(gone.InnerException).HttpStatusCode);

            Assert.Equal(new[] { "1,2", "3" }, pages.Select(p => string.Join(",", p)).ToArray());
        }
    }
}
