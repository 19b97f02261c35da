/*
 * Unit tests for the SData protocol helpers that need no server: URI and query parsing, the filter
 * builder and its text form, applying query parameters to an IQueryable, JSON serialization of
 * resources, Accept header ordering, diagnoses exceptions, property-path access and entity
 * conversions. The small Address, Account, Customer and Item classes are the payloads these
 * helpers work on. Account's SMECollection attribute names its collection "accounts", the same
 * collection RequestTests reads and writes. Every test builds its own inputs, so the tests share
 * no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using GaldaVel;
using GaldaVel.SData;
using GaldaVel.SData.Expressions;
using Xunit;

namespace Tests.SData
{
    public class Address
    {
        public string City { get; set; }
    }

    /// <summary>
    /// GetRootCollection returns the name given here; a type without the attribute falls back to
    /// its class name, as the Address check shows.
    /// </summary>
    [SMECollection("accounts")]
    public class Account
    {
        public string Name { get; set; }

        public decimal Balance { get; set; }
    }

    public class Customer
    {
        public Address Address { get; set; }
    }

    /// <summary>
    /// Balance is an int here, unlike Account's decimal, so the queryable test filters on an
    /// integer property.
    /// </summary>
    public class Item
    {
        public string Name { get; set; }

        public int Balance { get; set; }
    }

    public class SDataTests
    {
        [Fact]
        public void UrlsSplitIntoPathSegmentsAndQueryOptions()
        {
            // The URL mixes a keyed resource, the $schema segment and percent-encoded query
            // options, with count set above the range the next asserts expect back.
            var uri = new SDataUri("http://h/sdata/app/contract/-/accounts('A1')/$schema?where=a%20eq%201&count=500&orderby=name%20desc,%20balance");
            // The key predicate stays attached to its segment instead of being split off.
            Assert.Equal(new[] { "sdata", "app", "contract", "-", "accounts('A1')", "$schema" }, uri.GetPath().ToArray());
            Assert.True(uri.GetPath().IsSchemas);
            var query = uri.GetQuery();
            // The requested count of 500 reads back as 50.
            Assert.Equal(50, query.Count);
            // A sort term with no direction defaults to ascending, and directions are written in
            // upper case.
            Assert.Equal(new[] { "name DESC", "balance ASC" }, query.OrderByParsed.Select(s => s.ToString()).ToArray());
            Assert.IsType<EqualsExpression>(query.WhereExpression);
            // A base URL with no contract or dataset yields just its two segments.
            Assert.Equal(new[] { "sdata", "app" }, new SDataUriBuilder(new Uri("http://h/sdata/app")).GetPath().ToArray());
        }

        [Fact]
        public void QueryOptionsAreCheckedAndInclusionsParsed()
        {
            // The include option is parsed into a tree and written back in its original form.
            var query = new SDataUriQuery("http://h/a?include=contacts/address,owner");
            Assert.Equal("contacts/address,owner", query.InclusionTree.GetIncludeArgument());
            // Options are checked when read, not when parsed: a count of zero throws only on
            // access to Count, with a BadRequest status.
            var count = Assert.Throws<DiagnosesException>(() => new SDataUriQuery("http://h/a?count=0").Count);
            Assert.Equal(HttpStatusCode.BadRequest, count.HttpStatusCode);
            // A where clause missing its right operand fails with the BadWhereSyntax diagnosis
            // code.
            var where = Assert.Throws<DiagnosesException>(() => new SDataUriQuery("http://h/a?where=a%20eq").WhereExpression);
            Assert.Equal(DiagnosisCode.BadWhereSyntax, where.Diagnoses[0].SDataCode);
            query.StartIndex = 5;
            // Setting StartIndex back to null removes the option from the query string rather than
            // writing an empty value.
            query.StartIndex = null;
            Assert.DoesNotContain("startIndex", query.ToString());
        }

        [Fact]
        public void FiltersBuiltInCodeTurnIntoQueriesAndBack()
        {
            // GetFieldNames lists fields in the order they appear and keeps dotted paths whole.
            var filter = SDataQuery.And(SDataQuery.Eq("a", 1), SDataQuery.Gt("b.c", 2));
            Assert.Equal(new[] { "a", "b.c" }, filter.GetFieldNames().ToArray());
            Assert.Equal("Name eq 'Bob'", SDataQuery.Eq("Name", "Bob").ToString());
            // Parentheses appear only where an or sits inside an and; strings are quoted and
            // numbers are not.
            Assert.Equal("(a eq 1 or b eq 2) and c eq 3", SDataQuery.And(SDataQuery.Or(SDataQuery.Eq("a", 1), SDataQuery.Eq("b", 2)), SDataQuery.Eq("c", 3)).ToString());
            Assert.Equal("not (a eq 1)", SDataQuery.Not(SDataQuery.Eq("a", 1)).ToString());
            Assert.Equal("Code in ('A', 'B')", SDataQuery.In("Code", "A", "B").ToString());
            Assert.Equal("a ne 1 and b le 2.5", SDataQuery.And(SDataQuery.Neq("a", 1), SDataQuery.Le("b", 2.5)).ToString());

            // ToQueryParameters turns the parsed where clause into an SDataQuery and carries count
            // across.
            var parameters = new SDataUriQuery("http://h/a?where=a%20eq%201&count=20").ToQueryParameters();
            Assert.Equal(new[] { "a" }, parameters.Query.GetFieldNames().ToArray());
            Assert.Equal(20, parameters.Count);

            // The true flag on PropertySort means descending, as "name DESC" shows.
            var back = new QueryParameters { StartIndex = 5, Count = 20, OrderBy = new[] { new SDataUriQuery.PropertySort("name", true) } }.ToSDataUriQuery();
            Assert.Equal(5, back.StartIndex);
            Assert.Equal(20, back.Count);
            Assert.Equal("name DESC", back.OrderBy);
            // An unset StartIndex stays null instead of taking a default.
            Assert.Null(new QueryParameters().ToSDataUriQuery().StartIndex);
        }

        [Fact]
        public void QueryParametersFilterSortAndPageAQueryable()
        {
            var items = new[] { new Item { Name = "b", Balance = 2 }, new Item { Name = "a", Balance = 5 }, new Item { Name = "c", Balance = 1 }, new Item { Name = "d", Balance = 3 } };
            // Worked case: "Balance gt 1" drops c; sorting by Name ascending gives a, b, d;
            // skipping 1 and taking 2 leaves b and d.
            var parameters = new QueryParameters(new SDataQuery("Balance gt 1"), new[] { new SDataUriQuery.PropertySort("Name", false) }) { StartIndex = 1, Count = 2 };
            Assert.Equal(new[] { "b", "d" }, items.AsQueryable().Where(parameters).Select(a => a.Name).ToArray());
        }

        [Fact]
        public void ResourcesSerializeToJsonWithTheirPayloadAndBack()
        {
            var resource = new SDataObjectT<Account>(new Account { Name = "Acme", Balance = 12.5m }) { Key = "A1", Url = "http://h/a" };
            var stream = new MemoryStream();
            MediaSerializer.Serialize(stream, resource, MediaType.JSON);
            var json = Encoding.UTF8.GetString(stream.ToArray());
            // Whitespace is stripped so the check ignores formatting; $key and $url come first,
            // then the payload's properties flattened beside them.
            Assert.Equal("{\"$key\":\"A1\",\"$url\":\"http://h/a\",\"Name\":\"Acme\",\"Balance\":12.5}", string.Concat(json.Where(c => !char.IsWhiteSpace(c))));

            // Rewinds the stream so deserialization reads what was just written.
            stream.Position = 0;
            var back = MediaSerializer.Deserialize<SDataObjectT<Account>>(stream, MediaType.JSON);
            Assert.Equal("A1", back.Key);
            Assert.Equal("http://h/a", back.Url);
            Assert.Equal("Acme", back.Payload.Name);
            Assert.Equal(12.5m, back.Payload.Balance);
        }

        [Fact]
        public void AcceptHeadersAreOrderedByQuality()
        {
            var ranges = AcceptHeaderParser.Parse("application/xml;q=0.5, application/json, text/*;q=0.8");
            Assert.Equal(3, ranges.Count);
            Assert.Contains(MediaType.JSON, ranges[0].SupportedMediaTypes);
            Assert.Contains(MediaType.Html, ranges[1].SupportedMediaTypes);
            Assert.Contains(MediaType.Xml, ranges[2].SupportedMediaTypes);
        }

        [Fact]
        public void DiagnosesExceptionsListTheirDiagnosesAndSurviveSerialization()
        {
            var diagnoses = new Diagnoses { new Diagnosis(Severity.Error, "first", DiagnosisCode.ApplicationDiagnosis), new Diagnosis(Severity.Error, "second", DiagnosisCode.ApplicationDiagnosis) };
            var e = new DiagnosesException(diagnoses, HttpStatusCode.BadRequest);
            // The message starts with the status and numbers each diagnosis from zero on its own
            // line; line endings are normalized so the check holds on any platform.
            Assert.Equal("(StatusCode=BadRequest), (0) first\n(1) second\n", e.Message.Replace("\r\n", "\n"));

            var stream = new MemoryStream();
            // Round-tripping through BinaryFormatter checks that the diagnoses and status survive
            // serialization.
            new BinaryFormatter().Serialize(stream, e);
            stream.Position = 0;
            var back = (DiagnosesException)new BinaryFormatter().Deserialize(stream);
            Assert.Equal(new[] { "first", "second" }, back.Diagnoses.Select(d => d.Message).ToArray());
            Assert.Equal(HttpStatusCode.BadRequest, back.HttpStatusCode);
            Assert.Equal(HttpStatusCode.NotImplemented, Assert.Throws<DiagnosesException>(() => DiagnosesException.ThrowNotImplementedError()).HttpStatusCode);
        }

        [Fact]
        public void PropertyPathsAreReadAndWrittenThroughNullObjects()
        {
            var customer = new Customer();
            // Setting through the null Address creates the intermediate object, so the read that
            // follows finds the value.
            PropertyExtensions.SetPropertyValue("Address.City", customer, "Leeds");
            Assert.Equal("Leeds", PropertyExtensions.GetPropertyValue("Address.City", customer));
            var account = new Account { Name = "Acme" };
            // Account has no Owner property; the set does not throw and leaves the other
            // properties untouched.
            PropertyExtensions.SetPropertyValue("Owner.Name", account, "Bob");
            Assert.Equal("Acme", account.Name);
            // "$key" resolves to the Key property of the resource wrapper.
            Assert.Equal("Key", PropertyExtensions.GetProperty(new SDataObjectT<Account>(), "$key").Name);
            Assert.Equal("accounts", SMECollectionAttribute.GetRootCollection<Account>());
            Assert.Equal("Address", SMECollectionAttribute.GetRootCollection<Address>());
        }

        [Fact]
        public void EntitiesConvertToPersistentObjectsAndNamedValues()
        {
            var uuid = Guid.NewGuid();
            var account = new Account { Name = "Acme" };
            // The persistent form keeps the UUID and holds the very same payload instance.
            var persistent = new SDataObjectT<Account>(account) { UUID = uuid }.ToPersistentObject();
            Assert.Equal(uuid, persistent.UUID);
            Assert.Same(account, persistent.Payload);
            Assert.Equal(uuid, persistent.ToSDataObject().UUID);

            // The entry whose name starts with an underscore is dropped, and values are stored as
            // strings.
            var values = new Dictionary<string, object> { { "a", 1 }, { "_b", 2 } }.ToNamedValue();
            Assert.Equal("a", Assert.Single(values).Name);
            Assert.Equal("1", values.Lookup("a"));
        }
    }
}
