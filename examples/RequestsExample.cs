/*
 * Exercises SData requests against one base URL. A POST creates a contact, and its returned key
 * builds the URL for a single GET. A second GET reads the feed's total, and an AsyncRequestManager
 * then runs a tracked service job. Each call blocks on SendAsync().Result, so the steps run in
 * order and a failure surfaces as an AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldaVel.SData;

namespace Examples
{
    /// <summary>
    /// Serves as both the job's request body and the type of each page it returns.
    /// </summary>
    public class NumberPages
    {
        public List<int> Items { get; set; }
    }

    /// <summary>
    /// requests URL: posts a contact to URL/contacts, reads it back and the feed, then runs a tracked job that pages
    /// through five numbers two at a time (the server's URL, e.g. http://127.0.0.1:8080/sdata/app/-).
    /// </summary>
    public static class RequestsExample
    {
        public static void Run(string[] args)
        {
            // Trailing slashes are trimmed so the appended paths, which start with '/', never
            // produce a double slash.
            var baseUrl = (args.Length > 0 ? args[0] : "http://127.0.0.1:8080/sdata/app/-").TrimEnd('/');
            const string authorization = "Bearer example";

            var post = new RequestT<PostObjectOperation<Contact>>(new Uri(baseUrl + "/contacts"),
                new PostObjectOperation<Contact>(new SDataObjectT<Contact>(new Contact { Name = "Acme", Balance = 12.5m }))) { AuthorizationHeader = authorization };
            var posted = post.SendAsync().Result.Operation;
            Console.WriteLine("POST {0}: key {1}", (int)posted.StatusCode, posted.Response.Key);

            // The key returned by the POST is quoted into contacts('key') to address that one
            // contact.
            var get = new RequestT<GetObjectOperation<Contact>>(new Uri(baseUrl + "/contacts('" + posted.Response.Key + "')"), new GetObjectOperation<Contact>()) { AuthorizationHeader = authorization };
            var one = get.SendAsync().Result.Operation;
            Console.WriteLine("GET {0}: {1} {2}", (int)one.StatusCode, one.Response.Payload.Name, one.Response.Payload.Balance);

            var feed = new RequestT<GetObjectsOperation<Contact>>(new Uri(baseUrl + "/contacts"), new GetObjectsOperation<Contact>()) { AuthorizationHeader = authorization };
            Console.WriteLine("GET feed: {0} contacts", feed.SendAsync().Result.Operation.Response.TotalResults);

            // The job sends Items 1 to 5 with count=2 in the query. Pages are printed as Run
            // yields them, and the manager is disposed afterwards.
            using (var job = new AsyncRequestManager<NumberPages, NumberPages>(new Uri(baseUrl + "/$service/numbers?count=2"), new NumberPages { Items = Enumerable.Range(1, 5).ToList() }) { AuthorizationHeader = authorization })
            {
                foreach (var page in job.Run())
                    Console.WriteLine("tracked job page: " + string.Join(", ", page.Items));
            }
        }
    }
}
