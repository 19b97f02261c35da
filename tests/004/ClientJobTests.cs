using System;
using System.Linq;
using System.Net;
using System.Threading;
using GaldaVel.Client;
using GaldaVel.SData;
using Xunit;

namespace Tests.Client
{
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
                UpdateProgressCurrent(1);
            }

            return sum;
        }
    }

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

    public class LookupJob : WebJob<Service, string>
    {
        private readonly HttpStatusCode _status;

        public LookupJob(HttpStatusCode status) : base(new Service { Uri = new Uri("http://127.0.0.1/sdata") })
        {
            _status = status;
        }

        protected override Request OnCreateRequest()
        {
            var operation = new GetObjectOperation<object> { StatusCode = _status };
            return new RequestT<GetObjectOperation<object>>(Service.Uri, operation);
        }

        protected override string OnRun()
        {
            ThrowIfFailed((RequestT<GetObjectOperation<object>>)OnCreateRequest());
            return "found";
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

            var refused = new AuthorisationManagerFactory().GetAuthorisationManager("client1", " ");
            Assert.Equal("invalid_scope", refused.BeginAuthorisation().Error);
            Assert.False(refused.IsAuthorised);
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
            Assert.Equal(10, changes);
            Assert.Equal(1, completed);

            var failing = new FailingJob();
            failing.RunAsync().Wait();
            Assert.Equal("boom", failing.Exception.Message);
            Assert.True(failing.IsComplete);
            Assert.Equal(0, failing.Response);
        }

        [Fact]
        public void WebJobsTurnAFailedStatusIntoDiagnoses()
        {
            var missing = new LookupJob(HttpStatusCode.NotFound);
            missing.RunAsync().Wait();
            Assert.Equal(HttpStatusCode.NotFound, Assert.IsType<DiagnosesException>(missing.Exception).HttpStatusCode);
            Assert.Null(missing.Diagnoses);

            var found = new LookupJob(HttpStatusCode.OK);
            found.RunAsync().Wait();
            Assert.Null(found.Exception);
            Assert.Equal("found", found.Response);
        }
    }
}
