/*
 * Converts metadata between NamedValue sequences, NameValueCollection and dictionaries, and looks
 * up single values by key. Every conversion except the two ToDictionary overloads for NamedValue
 * drops keys that IsInternal flags, meaning names that begin with an underscore, such as the
 * PersistentObject.StorageFields keys. A null input gives null rather than an empty result.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace GaldaVel
{
  public static class NamedValueExtensions
  {
    public static Dictionary<string, object> ToDictionary(this IEnumerable<NamedValue> values)
    {
      if (values == null) { return null; }
      // Enumerable.ToDictionary throws ArgumentException on a duplicate Name, and unlike the
      // filtering conversions this one keeps underscore-prefixed names.
      return values.ToDictionary(value => value.Name, value => value.Value);
    }

    public static Dictionary<T, U> ToDictionary<T, U>(this IEnumerable<NamedValue> values)
    {
      if (values == null) { return null; }
      // Name is cast through object, so T must be string or one of its base types; Value is cast
      // or unboxed straight to U, so a boxed int read as long throws InvalidCastException.
      return values.ToDictionary(value => (T)(object)value.Name, value => (U)value.Value);
    }

    public static NameValueCollection ToNameValueCollection(this IEnumerable<NamedValue> metaData)
    {
      if (metaData == null) { return null; }

      var collection = new NameValueCollection();
      
      foreach (var nvp in metaData)
      {
          if (!IsInternal(nvp.Name))
          {
              // NameValueCollection.Add keeps every value for a repeated name, and its indexer
              // later returns them joined by commas.
              collection.Add(nvp.Name, nvp.Value.ToString());
          }
      }

      return collection;
    }

    public static NamedValue[] ToNamedValue(this NameValueCollection collection)
    {
      if (collection == null) { return null; }
      
      var values = new List<NamedValue>();
      
      foreach (var key in collection.AllKeys)
      {
        if (IsInternal(key) == false)
        {
          // The indexer returns all values stored under a key as one comma-separated string, so a
          // multi-valued key becomes a single NamedValue.
          values.Add(new NamedValue(key, collection[key]));
        }   
      }
      
      return values.ToArray();
    }

    public static Dictionary<string, string> ToDictionary(this NameValueCollection collection)
    {
      if (collection == null) { return null; }

      var dictionary = new Dictionary<string, string>();

      foreach (var key in collection.AllKeys)
      {
        if (IsInternal(key) == false)
        {
          dictionary.Add(key, collection[key]);
        }
      }

      return dictionary;
    }

    public static NamedValue[] ToNamedValue(this IEnumerable<KeyValuePair<string, object>> metaData)
    {
      if (metaData == null) { return null; }

      var values = new List<NamedValue>();
      foreach (var nvp in metaData)
      {
        if (!IsInternal(nvp.Key))
        {
            object value = nvp.Value;
            if (value != null)
            {
                // A Guid value is stored as the string from its Format extension; values of every
                // other type keep their original object.
                if (value.GetType() == typeof(Guid))
                {
                    Guid guidValue = (Guid)nvp.Value;
                    value = guidValue.Format();
                }

                values.Add(new NamedValue() { Name = nvp.Key, Value = value });
            }
        }
      }

      return values.ToArray();
    }

    public static NameValueCollection ToNameValueCollection(this IDictionary<string, object> metaData)
    {
      if (metaData == null) { return null; }

      var collection = new NameValueCollection();
      foreach (var nvp in metaData)
      {
        // Null values are skipped; the rest are stored as their ToString text, so an int 42
        // becomes "42".
        if (!IsInternal(nvp.Key) && nvp.Value != null)
        {
          collection.Add(nvp.Key, nvp.Value.ToString());
        }
      }
      return collection;
    }

    public static NamedValue[] ToNamedValue(this IDictionary<string, object> metaData)
    {
      if (metaData == null) { return null; }

      var values = new List<NamedValue>();
      foreach (var nvp in metaData)
      {
        if (!IsInternal(nvp.Key) && nvp.Value != null)
        {
          values.Add(new NamedValue() { Name = nvp.Key, Value = nvp.Value });
        }
      }

      return values.ToArray();
    }

    public static string Lookup(this IEnumerable<NamedValue> values, string key)
    {
      if (values != null)
      {
        foreach (var value in values)
        {
          if (key.Equals(value.Name))
          {
            // Returns the first match's ToString text; the comparison is ordinal and
            // case-sensitive.
            return value.Value.ToString();
          }
        }
      }
      return null;  
    }

    public static string Lookup(this IEnumerable<KeyValuePair<string, object>> metaData, string key)
    {
      if (metaData != null)
      {
        foreach (var nvp in metaData)
        {
          if (key.Equals(nvp.Key))
          {
            // Because of the as cast, a matching key whose value is not a string gives null, the
            // same result as a missing key.
            return nvp.Value as string;
          }
        }
      }
      return null;
    }

    public static bool IsInternal(string key)
    {
      return key.StartsWith("_");
    }
  }
}
