/*
 * Pages 100 in-memory Customer records, with Ids 0 to 99, through ItemProvider. The start index,
 * page size and an optional desc flag come from the arguments.
 */
using System;
using System.ComponentModel;
using System.Linq;
using AccountsAdminDataService;
using AccountsAdminService.Interfaces;

namespace Examples
{
    public class Customer
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// items START COUNT [desc]: pages a list of 100 customers, held by the in-memory accounts service, through the
    /// item provider.
    /// </summary>
    public static class ItemsExample
    {
        public static void Run(string[] args)
        {
            var service = new InMemoryAccountsAdminClientDataService(Enumerable.Range(0, 100).Select(i => (object)new Customer { Id = i, Name = "Customer " + i }));
            var provider = new ItemProvider<Customer>(service);
            var sorts = new SortDescriptionCollection();
            // Only the literal "desc" as third argument adds a descending Id sort. Without it, the
            // in-memory service returns records in insertion order.
            if (args.Length > 2 && args[2] == "desc")
                sorts.Add(new SortDescription("Id", ListSortDirection.Descending));

            int overall;
            // With the defaults, start 10 and count 5, ascending order gives Ids 10 to 14 and desc
            // gives 89 to 85; overall is 100 either way. A non-numeric argument throws from
            // int.Parse.
            var page = provider.FetchRange(args.Length > 0 ? int.Parse(args[0]) : 10, args.Length > 1 ? int.Parse(args[1]) : 5, out overall, sorts, null);
            Console.WriteLine("count: {0}, overall: {1}", provider.FetchCount(null), overall);
            foreach (var customer in page)
                Console.WriteLine("{0}: {1}", customer.Id, customer.Name);
        }
    }
}
