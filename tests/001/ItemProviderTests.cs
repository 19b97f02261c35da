/*
 * Checks that ItemProvider<Record> counts and pages the records held by an in-memory client data
 * service, with the whole count passed back through an out parameter.
 */
using System.Linq;
using AccountsAdminDataService;
using AccountsAdminService.Interfaces;
using Xunit;

namespace Tests.SmallParts
{
    public class Record
    {
        public int Id { get; set; }
    }

    public class ItemProviderTests
    {
        /// <summary>
        /// The service holds 100 records with ids 0 to 99 plus one string, and the count of 100
        /// below shows that the string is not counted as a Record.
        /// </summary>
        private static readonly ItemProvider<Record> Provider =
            new ItemProvider<Record>(new InMemoryAccountsAdminClientDataService(Enumerable.Range(0, 100).Select(i => (object)new Record { Id = i }).Concat(new object[] { "not a record" })));

        [Fact]
        public void TheProviderCountsAndPagesTheServicesRecords()
        {
            Assert.Equal(100, Provider.FetchCount(null));
            int overall;
            Assert.Equal(new[] { 10, 11, 12, 13, 14 }, Provider.FetchRange(10, 5, out overall, null, null).Select(r => r.Id).ToArray());
            Assert.Equal(100, overall);
            // A page starting at 98 with size 5 is cut short at the end of the data, so it returns
            // only ids 98 and 99.
            Assert.Equal(new[] { 98, 99 }, Provider.FetchRange(98, 5, out overall, null, null).Select(r => r.Id).ToArray());
        }
    }
}
