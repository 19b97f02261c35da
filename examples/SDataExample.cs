/*
 * Takes an SData URL apart, rebuilds its query through SDataQuery parameters, and round-trips one
 * Contact resource through the JSON serializer. The default URL carries where, orderby, count and
 * include options, so every printed line has something to show.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using GaldaVel.SData;

namespace Examples
{
    public class Contact
    {
        public string Name { get; set; }

        public decimal Balance { get; set; }
    }

    /// <summary>
    /// sdata URL: prints the URL's path segments and query options, the same filter built with SDataQuery, and a
    /// payload serialized to JSON and back.
    /// </summary>
    public static class SDataExample
    {
        public static void Run(string[] args)
        {
            var uri = new SDataUri(args.Length > 0 ? args[0] : "http://localhost/sdata/app/contract/-/accounts?where=Balance%20gt%2010&orderby=Name%20desc&count=20&include=contacts");
            Console.WriteLine("path: " + string.Join(" | ", uri.GetPath().ToArray()));
            var query = uri.GetQuery();
            // The parsed where expression may be null, and its node type name is shown only when
            // present.
            Console.WriteLine("where: " + query.Where + (query.WhereExpression == null ? "" : " (" + query.WhereExpression.GetType().Name + ")"));
            // OrderByParsed can be null when the URL has no orderby, so an empty array is used
            // instead.
            Console.WriteLine("orderby: " + string.Join(", ", (query.OrderByParsed ?? new SDataUriQuery.PropertySort[0]).Select(s => s.ToString())));
            Console.WriteLine("count: " + query.Count);
            Console.WriteLine("include: " + (query.InclusionTree == null ? "" : query.InclusionTree.GetIncludeArgument()));

            var parameters = query.ToQueryParameters();
            // Converting to SDataQuery parameters and back shows which query options survive the
            // round trip.
            Console.WriteLine("SDataQuery: " + parameters.Query + ", back as query: " + parameters.ToSDataUriQuery());

            var resource = new SDataObjectT<Contact>(new Contact { Name = "Acme", Balance = 12.5m }) { Key = "A1", Url = uri.ToString() };
            var stream = new MemoryStream();
            MediaSerializer.Serialize(stream, resource, MediaType.JSON);
            Console.WriteLine("json: " + Encoding.UTF8.GetString(stream.ToArray()));
            // Serialize leaves the stream at its end, so it is rewound before reading back.
            stream.Position = 0;
            var back = MediaSerializer.Deserialize<SDataObjectT<Contact>>(stream, MediaType.JSON);
            Console.WriteLine("back: key {0}, name {1}, balance {2}", back.Key, back.Payload.Name, back.Payload.Balance);
        }
    }
}
