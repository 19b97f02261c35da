/*
 * Drives SIPSServiceClient against an in-process SData server whose store is seeded with one
 * dataset and a current rate card. The tests cover creditor create, read, update and list calls,
 * watermarked and indexed lists, batch posts, credit transfers and reports, datasets, rate card
 * and app association. They also cover retry under throttling and refusal of missing arguments.
 * The constructor gives each test its own server and Dispose stops it. Start can replace the
 * server with a rate-limited one, and that replacement starts with a new store.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using GaldaVel.SData;
using GaldaVel.Threading;
using Newtonsoft.Json.Linq;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Service;
using Sage.IntegratedPayments.Service.Client;
using Sage.IntegratedPayments.Service.Model;
using Stubs.SData;
using Tests.Payments;
using Xunit;

namespace Tests.ServiceClient
{
    public class ServiceClientTests : IDisposable
    {
        /// <summary>
        /// The same value is the dataset's $uuid in the seeded store and a segment of every
        /// collection path; D is the Guid form passed to the client.
        /// </summary>
        private const string Dataset = "0f8fad5b-d9cb-469f-a165-70867728950e";
        private static readonly Guid D = new Guid(Dataset);
        private SDataServer _server;

        public ServiceClientTests()
        {
            Start(0, 1000);
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// Any previous server is disposed first, so a test can restart with other limits; records
        /// seeded before the restart must be added again.
        /// </summary>
        private void Start(int rateLimit, int ratePeriod)
        {
            if (_server != null)
                _server.Dispose();
            _server = new SDataServer(0, rateLimit, ratePeriod);
            // These two resources back GetMyDatasets and GetCurrentRateCard; the rate with
            // SellRate 1.17 gives the conversion checked in DatasetsRateCardAndAssociation.
            _server.Store.Load(@"{
                ""/sdata/sips/datasets"": [ { ""$uuid"": """ + Dataset + @""", ""DatasetName"": ""Demo"", ""DebtorName"": ""Demo Ltd"" } ],
                ""/sdata/sips/RateCard/Current"": { ""State"": { ""IsAvailable"": true, ""DownTimeEnd"": ""17:30:00"" },
                    ""Rates"": [ { ""EffectiveDate"": ""2024-01-02T00:00:00Z"", ""Currency"": ""EUR"", ""CutoffTime"": ""15:00:00"", ""Available"": true, ""SellRate"": 1.17 } ] } }");
            _server.Start();
        }

        private string B
        {
            // The base address is read from the running server, so it follows each restart.
            get { return _server.BaseUri + "sdata/sips"; }
        }

        private SIPSServiceClient Client()
        {
            return new SIPSServiceClient(B, "Bearer t", D, "MyApp");
        }

        /// <summary>
        /// Records go straight into the dataset-scoped collection; the factory receives the index 0
        /// to count-1.
        /// </summary>
        private void Seed(string collection, int count, Func<int, JObject> item)
        {
            for (var i = 0; i < count; i++)
                _server.Store.Add("/sdata/sips/" + Dataset + "/" + collection, item(i), null);
        }

        /// <summary>
        /// A creditor record written as raw JSON; $updated is set only when a test needs the date
        /// that watermarks and the since-filter read.
        /// </summary>
        private static JObject Creditor(int i, string updated = null)
        {
            var creditor = new JObject { { "Name", "Creditor " + i }, { "CRN", "C" + i } };
            if (updated != null)
                creditor["$updated"] = updated;
            return creditor;
        }

        [Fact]
        public void CreditorsArePostedReadListedAndUpdated()
        {
            var client = Client();
            // The creditor is posted with an empty UUID, and the returned copy must carry a UUID
            // that is not empty.
            var posted = client.PostCreditor(PaymentsModelTests.Acme(Guid.Empty));
            Assert.NotEqual(Guid.Empty, posted.UUID);
            Assert.Equal("12345678", posted.BankAccounts[0].AccountNumber);
            Assert.Equal("Acme Ltd", client.GetCreditor(posted.UUID).Name);

            var renamed = PaymentsModelTests.Acme(posted.UUID);
            renamed.Name = "Acme Two";
            Assert.Equal("Acme Two", client.PutCreditor(renamed).Name);
            Assert.Equal("Acme Two", client.GetCreditors().Single().Name);

            // An unknown id comes back as a DiagnosesException carrying 404 rather than a null
            // result.
            var missing = Assert.Throws<DiagnosesException>(() => client.GetCreditor(Guid.NewGuid()));
            Assert.Equal(HttpStatusCode.NotFound, missing.HttpStatusCode);
        }

        [Fact]
        public void ListsGiveAWatermarkAndCanStartFromADate()
        {
            // The three records are added with dates out of order: Jan 1, Jan 3, Jan 2.
            Seed("creditors", 1, i => Creditor(0, "2024-01-01T00:00:00Z"));
            Seed("creditors", 1, i => Creditor(1, "2024-01-03T00:00:00Z"));
            Seed("creditors", 1, i => Creditor(2, "2024-01-02T00:00:00Z"));
            var client = Client();

            DateTime watermark;
            Assert.Equal(3, client.GetCreditors(out watermark).Count());
            // For the full list the watermark is Jan 1, the earliest of the three dates.
            Assert.Equal(new DateTime(2024, 1, 1), watermark.ToUniversalTime().Date);

            // With a start of Jan 2 only the Jan 3 record is returned, so the Jan 2 record is
            // excluded and the watermark moves to Jan 3.
            var since = client.GetCreditors(CancellationToken.None, new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc), out watermark).ToList();
            Assert.Equal("Creditor 1", since.Single().Name);
            Assert.Equal(new DateTime(2024, 1, 3), watermark.ToUniversalTime().Date);
        }

        [Fact]
        public void ListsArePagedAndBatchesArePostedInParts()
        {
            var client = Client();
            // 120 creditors are wrapped in one collection; the returned collection must hold all
            // 120, each with a UUID assigned.
            var batch = new SDataObjectCollection<Creditor>(Enumerable.Range(0, 120).Select(i => new SDataObjectT<Creditor>(new Creditor { Name = "Creditor " + i })));
            var stored = client.PostCreditors(batch);
            Assert.Equal(120, stored.Resources.Count);
            Assert.All(stored.Resources, r => Assert.NotEqual(Guid.Empty, r.Payload.UUID));

            // Only the total is checked, so the listing must read every page to count all 120.
            Assert.Equal(120, client.GetCreditors().Count());
        }

        [Fact]
        public void APageCanStartAtAnIndex()
        {
            Seed("creditors", 100, i => Creditor(i));
            // The start index is zero-based over the seeded order: index 10 with count 5 yields
            // Creditor 10 to Creditor 14; Take(5) bounds the comparison.
            Assert.Equal(Enumerable.Range(10, 5).Select(i => "Creditor " + i), Client().GetCreditors(10, 5).Take(5).Select(c => c.Name));
        }

        [Fact]
        public void TransfersKeepTheirTypeAndReportsAreListed()
        {
            var client = Client();
            var transfer = new CreditTransferTransaction { Amount = 10.00m, Currency = ISO4217.GBP, Reference = "INV1", Type = CreditTransferTransactionType.Refund };
            // The transfer is cast to its interface so the call goes through the interface
            // overload.
            var posted = client.PostCreditTransferTransaction((ICreditTransferTransaction)transfer);
            Assert.Equal(CreditTransferTransactionType.Refund, posted.Type);
            Assert.NotEqual(Guid.Empty, posted.UUID);
            var stored = _server.Store.Find("/sdata/sips/" + Dataset + "/credittransfertransactions", posted.UUID.ToString());
            Assert.Equal("refund", (string)stored["Type"]);
            Assert.Single(client.GetCreditTransferTransactions());
            Assert.Equal("INV1", client.GetCreditTransferTransaction(posted.UUID).Reference);

            var changed = new CreditTransferTransaction { UUID = posted.UUID, Amount = 10.00m, Currency = ISO4217.GBP, Reference = "INV2", Type = CreditTransferTransactionType.Refund };
            Assert.Equal("INV2", client.PutCreditTransferTransaction((ICreditTransferTransaction)changed).Reference);

            Seed("banktransactionreport", 1, i => new JObject { { "Reference", "R1" }, { "Amount", 5 }, { "Updated", "2024-01-01T00:00:00Z" } });
            Seed("banktransactionreport", 1, i => new JObject { { "Reference", "R2" }, { "Amount", 7 }, { "Updated", "2024-02-01T00:00:00Z" } });
            DateTime watermark;
            // DateTime.MinValue returns both reports, and the watermark is the earlier date, Jan
            // 1.
            Assert.Equal(2, client.GetFundingPaymentTransactionReports(CancellationToken.None, DateTime.MinValue, out watermark).Count());
            Assert.Equal(new DateTime(2024, 1, 1), watermark.ToUniversalTime().Date);
            // A start of Jan 15 leaves only R2, dated Feb 1.
            Assert.Equal(new[] { "R2" }, client.GetFundingPaymentTransactionReports(CancellationToken.None, new DateTime(2024, 1, 15, 0, 0, 0, DateTimeKind.Utc), out watermark).Select(r => r.Reference));
        }

        [Fact]
        public void DatasetsRateCardAndAssociation()
        {
            var client = Client();
            var dataset = client.GetMyDatasets().Single();
            Assert.Equal("Demo", dataset.DatasetName);
            Assert.Equal(D, dataset.UUID);

            var card = client.GetCurrentRateCard();
            Assert.True(card.State.IsAvailable);
            Assert.Equal(new TimeSpan(17, 30, 0), card.State.DownTimeEnd);
            Assert.Equal(ISO4217.EUR, card.Rates[0].Currency);
            // 117 at a sell rate of 1.17 converts to 117 / 1.17 = 100.00.
            Assert.Equal(100.00m, card.Rates[0].ConvertToBaseCurrency(117));

            Assert.True(client.AssociateAppWithDataset());
            Assert.True(client.DisassociateAppFromDataset());
        }

        private static void ResetThrottler()
        {
            // _throttle is private and static, so its state carries over between client instances
            // and tests; reflection replaces it with a new Throttler so later calls start fresh.
            typeof(SIPSServiceClient).GetField("_throttle", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Throttler(10, 1000));
        }

        [Fact]
        public void ThrottledCallsAreRetriedAfterThePeriodUntilTheLastAttempt()
        {
            Seed("creditors", 1, i => Creditor(0));
            // The record's $uuid is read back so that the same id can be seeded again after Start
            // replaces the store.
            var id = new Guid((string)_server.Store.Page("/sdata/sips/" + Dataset + "/creditors", null, 0, 1, out _)[0]["$uuid"]);
            try
            {
                // The server now accepts 1 request per 1500 ms. Of the two concurrent reads below,
                // at least one is refused, and both still succeed only if the client retries after
                // the period.
                Start(1, 1500);
                Seed("creditors", 1, i => new JObject { { "$uuid", id.ToString() }, { "Name", "Creditor 0" } });
                var both = new[] { Task.Run(() => Client().GetCreditor(id)), Task.Run(() => Client().GetCreditor(id)) };
                Task.WaitAll(both);
                Assert.All(both, t => Assert.Equal("Creditor 0", t.Result.Name));

                ResetThrottler();
                // The throttler is reset before the restart so attempts left over from the first
                // part do not count. With a 60 s period the second read still fails with 429, so
                // retries end before such a period has passed.
                Start(1, 60000);
                Seed("creditors", 1, i => new JObject { { "$uuid", id.ToString() }, { "Name", "Creditor 0" } });
                Client().GetCreditor(id);
                var throttled = Assert.Throws<WebException>(() => Client().GetCreditor(id));
                Assert.Equal(429, (int)((HttpWebResponse)throttled.Response).StatusCode);
            }
            finally
            {
                // The reset runs in finally so a failed assertion does not leave the static
                // throttler in use for other tests.
                ResetThrottler();
            }
        }

        [Fact]
        public void CallsWithoutWhatTheyNeedAreRefused()
        {
            Assert.Throws<ArgumentException>(() => new SIPSServiceClient(B, "Bearer t", D, ""));
            Assert.Throws<ArgumentException>(() => Client().Initialise("", D, "MyApp"));
            Assert.Throws<ArgumentException>(() => Client().GetCreditor(Guid.Empty));
            Assert.Throws<ArgumentException>(() => Client().GetCreditors(-1, 10));
            // A client built with an empty dataset is accepted at construction and refused only
            // when a call needs the dataset.
            Assert.Throws<ClassNotInitialisedException>(() => new SIPSServiceClient(B, "Bearer t", Guid.Empty, "MyApp").AssociateAppWithDataset());
            // The parameterless constructor leaves the client uninitialised until Initialise is
            // called.
            Assert.Throws<ClassNotInitialisedException>(() => new SIPSServiceClient().GetCreditor(Guid.NewGuid()));
        }
    }
}
