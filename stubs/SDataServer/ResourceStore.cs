// Stand-in for an SData server: its in-memory store of JSON resources, by collection path, and of documents by path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.SData
{
    /// <summary>
    /// Collections of resources in insertion order, found by <c>$key</c> or <c>$uuid</c>, and single documents.
    /// Every write keeps the body's <c>$uuid</c> and <c>$key</c> (else the stored ones, else new ones) and its
    /// <c>$updated</c> (else its <c>Updated</c>, else the write time), and sets a new <c>$etag</c>.
    /// </summary>
    public class ResourceStore
    {
        private static readonly Regex UpdatedAfter = new Regex(@"updated\s+gt\s+@([^@]+)@", RegexOptions.IgnoreCase);

        private readonly Dictionary<string, List<JObject>> _collections = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, JObject> _documents = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        private readonly object _lock = new object();

        /// <summary>
        /// Reads JSON text without turning dates into other forms.
        /// </summary>
        public static JToken Parse(string json)
        {
            return JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        /// <summary>
        /// Loads start data: <c>{"path": [items], "path": {document}}</c>.
        /// </summary>
        public void Load(string json)
        {
            foreach (var entry in (JObject)Parse(json))
            {
                var path = Normalize(entry.Key);
                if (entry.Value is JArray)
                {
                    foreach (JObject item in entry.Value)
                        Add(path, item, null);
                }
                else
                {
                    SetDocument(path, (JObject)entry.Value);
                }
            }
        }

        public static string Normalize(string path)
        {
            return "/" + path.Trim('/');
        }

        public JObject GetDocument(string path)
        {
            lock (_lock)
            {
                JObject document;
                return _documents.TryGetValue(Normalize(path), out document) ? document : null;
            }
        }

        public void SetDocument(string path, JObject document)
        {
            lock (_lock)
                _documents[Normalize(path)] = document;
        }

        public JObject Find(string collection, string id)
        {
            lock (_lock)
                return Items(collection).FirstOrDefault(item => Matches(item, id));
        }

        /// <summary>
        /// Stores a new resource at the end of the collection.
        /// </summary>
        public JObject Add(string collection, JObject item, string baseUrl)
        {
            lock (_lock)
            {
                Stamp(collection, item, null, baseUrl);
                Items(collection).Add(item);
                return item;
            }
        }

        /// <summary>
        /// Replaces the resource <paramref name="id"/>; null when there is none.
        /// </summary>
        public JObject Replace(string collection, string id, JObject item, string baseUrl)
        {
            lock (_lock)
            {
                var items = Items(collection);
                var index = items.FindIndex(existing => Matches(existing, id));
                if (index < 0)
                    return null;
                Stamp(collection, item, items[index], baseUrl);
                items[index] = item;
                return item;
            }
        }

        /// <summary>
        /// Sets the given fields of the resource <paramref name="id"/>; null when there is none.
        /// </summary>
        public JObject Patch(string collection, string id, JObject fields, string baseUrl)
        {
            lock (_lock)
            {
                var item = Items(collection).FirstOrDefault(existing => Matches(existing, id));
                if (item == null)
                    return null;
                var merged = (JObject)item.DeepClone();
                foreach (var field in fields)
                    merged[field.Key] = field.Value;
                merged.Remove("$etag");
                return Replace(collection, id, merged, baseUrl);
            }
        }

        public bool Delete(string collection, string id)
        {
            lock (_lock)
                return Items(collection).RemoveAll(item => Matches(item, id)) > 0;
        }

        /// <summary>
        /// The items of the collection that pass the <c>where</c> text (only <c>updated gt @date@</c> is read), and
        /// of those the ones from the 0-based <paramref name="startIndex"/> on, at most <paramref name="count"/>.
        /// </summary>
        public List<JObject> Page(string collection, string where, int startIndex, int count, out int total)
        {
            lock (_lock)
            {
                IEnumerable<JObject> items = Items(collection).ToList();
                var match = where == null ? null : UpdatedAfter.Match(where);
                if (match != null && match.Success)
                {
                    var after = ParseDate(match.Groups[1].Value);
                    items = items.Where(item => ParseDate((string)(item["$updated"] ?? item["Updated"])) > after);
                }

                var selected = items.ToList();
                total = selected.Count;
                return selected.Skip(Math.Max(startIndex, 0)).Take(count).ToList();
            }
        }

        private static DateTime ParseDate(string text)
        {
            return text == null
                ? DateTime.MinValue
                : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        private List<JObject> Items(string collection)
        {
            List<JObject> items;
            var path = Normalize(collection);
            if (!_collections.TryGetValue(path, out items))
                _collections[path] = items = new List<JObject>();
            return items;
        }

        private static bool Matches(JObject item, string id)
        {
            return string.Equals((string)item["$uuid"], id, StringComparison.OrdinalIgnoreCase)
                || string.Equals((string)item["$key"], id, StringComparison.OrdinalIgnoreCase);
        }

        private static void Stamp(string collection, JObject item, JObject existing, string baseUrl)
        {
            var uuid = (string)item["$uuid"] ?? (existing == null ? null : (string)existing["$uuid"]) ?? Guid.NewGuid().ToString("D");
            item["$uuid"] = uuid;
            item["$key"] = (string)item["$key"] ?? (existing == null ? null : (string)existing["$key"]) ?? uuid;
            item["$updated"] = (string)item["$updated"] ?? (string)item["Updated"] ?? DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
            item["$etag"] = Guid.NewGuid().ToString("N");
            if (baseUrl != null)
                item["$url"] = baseUrl + Normalize(collection) + "('" + item["$key"] + "')";
        }
    }
}
