/*
 * Tests the client layer: sign-in through AuthorisationManager, background jobs that report
 * progress, completion and failure, and web jobs that send SData requests to a local server. The
 * jobs below are small subclasses used only by these tests.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using GaldaVel.Client;
using GaldaVel.SData;
using Stubs.SData;
using Tests.SData;
using Xunit;

namespace Tests.Client
{
    /// <summary>
    /// Adds 1 to 10 and steps progress once per number, so a full run ends at 55 with progress 10
    /// of 10.
    /// </summary>
    public class SumJob : Job<int>
    {
        public SumJob()
        {
            ProgressMaximum = 10;
        }

        protected override int OnRun()
        {
            var sum = 0;
            for (var i = 1; i <= 10; i++)
            {
                sum += i;
                // Each call raises StatusChange, and the test counts exactly 10 of them.
                UpdateProgressCurrent(1);
            }

            return sum;
        }
    }

    /// <summary>
    /// A job that always throws, used to check that RunAsync keeps the exception on the job and
    /// does not throw it.
    /// </summary>
    public class FailingJob : Job<int>
    {
        protected override int OnRun()
        {
            throw new InvalidOperationException("boom");
        }
    }

    public class Service : ServiceProxy
    {
    }

    /// <summary>
    /// Fetches one account by key from an SData service and returns its name.
    /// </summary>
    public class LookupJob : WebJob<Service, string>
    {
        private readonly string _key;

        public LookupJob(Uri uri, string key) : base(new Service { Uri = uri })
        {
            _key = key;
        }

        protected override Request OnCreateRequest()
        {
            // The address is resolved relative to the service Uri, so the Uri must end in a slash
            // to keep its last segment.
            return new RequestT<GetObjectOperation<Account>>(new Uri(Service.Uri, "accounts('" + _key + "')"), new GetObjectOperation<Account>()) { AuthorizationHeader = "Bearer t" };
        }

        protected override string OnRun()
        {
            var request = (RequestT<GetObjectOperation<Account>>)OnCreateRequest();
            try
            {
                // Waiting on the send wraps any failure in an AggregateException.
                request.SendAsync().Wait();
            }
            catch (AggregateException)
            {
                // A failed status is read from the request below.
            }

            // Turns a failed status on the request into a DiagnosesException, which the job keeps
            // as its Exception.
            ThrowIfFailed(request);
            return request.Operation.Response.Payload.Name;
        }
    }

    public class ClientJobTests
    {
        [Fact]
        public void SigningInGivesATokenFromASeparateDomain()
        {
            using (var manager = new AuthorisationManager("client1", "scopeA scopeB"))
            {
                var result = manager.BeginAuthorisation();
                Assert.True(result.Success);
                Assert.False(string.IsNullOrEmpty(result.AccessToken));
                Assert.True(result.Expiry > DateTime.UtcNow);
                Assert.True(manager.IsAuthorised);
                Assert.Null(manager.AuthorisationException);
            }

            // A blank scope is refused with the "invalid_scope" error and leaves the manager
            // unauthorised.
            var refused = new AuthorisationManagerFactory().GetAuthorisationManager("client1", " ");
            Assert.Equal("invalid_scope", refused.BeginAuthorisation().Error);
            Assert.False(refused.IsAuthorised);
            // An empty client id fails in the constructor, before any sign-in is tried.
            Assert.Equal("Invalid SSO client id and scopes", Assert.Throws<ArgumentException>(() => new AuthorisationManager("", "x")).Message);
        }

        [Fact]
        public void JobsReportProgressAndCompletionOrTheirFailure()
        {
            var job = new SumJob();
            var changes = 0;
            var completed = 0;
            job.StatusChange += (s, e) => Interlocked.Increment(ref changes);
            job.Completed += (s, e) => Interlocked.Increment(ref completed);
            job.RunAsync().Wait();
            Assert.Equal(55, job.Response);
            Assert.True(job.IsComplete);
            Assert.Equal(10, job.ProgressCurrent);
            // One StatusChange for each of the 10 progress steps, and Completed once.
            Assert.Equal(10, changes);
            Assert.Equal(1, completed);

            var failing = new FailingJob();
            failing.RunAsync().Wait();
            // A failed job is still complete and keeps its Response at the default 0.
            Assert.Equal("boom", failing.Exception.Message);
            Assert.True(failing.IsComplete);
            Assert.Equal(0, failing.Response);
        }

        [Fact]
        public void WebJobsSendTheirRequestAndTurnAFailureIntoDiagnoses()
        {
            using (var server = new SDataServer())
            {
                // The store holds one account under key A1 with name Acme.
                server.Store.Load(@"{""/sdata/app/-/accounts"": [ {""$key"":""A1"",""Name"":""Acme""} ]}");
                server.Start();
                // The trailing slash makes "accounts(...)" resolve beneath "-/" and not replace
                // it.
                var uri = new Uri(server.BaseUri + "sdata/app/-/");

                var found = new LookupJob(uri, "A1");
                found.RunAsync().Wait();
                Assert.Null(found.Exception);
                Assert.Equal("Acme", found.Response);

                var missing = new LookupJob(uri, "ZZ");
                missing.RunAsync().Wait();
                // Key ZZ does not exist, so the server answers NotFound with a diagnosis that
                // names the key.
                var diagnoses = Assert.IsType<DiagnosesException>(missing.Exception);
                Assert.Equal(HttpStatusCode.NotFound, diagnoses.HttpStatusCode);
                Assert.Contains("ZZ", diagnoses.Diagnoses[0].Message);
                // The job's Diagnoses and the exception's are the same list instance.
                Assert.Same(missing.Diagnoses, diagnoses.Diagnoses);
            }
        }
    }
}
