/*
 * Handles nested log data built from IDictionary<string, object> and IList<object> values.
 * FlattenStructuredData turns nesting into dotted keys. CompareData builds a diff: changed leaves
 * appear as key.old and key.new, removed nested objects or lists as key.deleted set to true, and
 * keys only in the new data as key.new. Lists are compared after ArrayToObject keys their items by
 * UUID or index. Nested dictionaries are diffed recursively when AreSameObject finds the same
 * identity, or reported whole when it does not.
 */
using System.Collections.Generic;
using System.Linq;

namespace GaldaVel.Diagnostics
{
    public static class StructuredLogData
    {
        public const string DeletedKey = "deleted";
        public const string OldFormat = "{0}.old";
        public const string NewFormat = "{0}.new";
        public const string DeletedFormat = "{0}.deleted";
        public const string KeyField = "UUID";

        /// <summary>
        /// Example: {a: {b: 1}, c: [5, 6]} becomes {a.b: 1, c.0: 5, c.1: 6}. When no top-level
        /// value is a dictionary or IList&lt;object&gt;, the input itself is returned, not a copy.
        /// </summary>
        public static IDictionary<string, object> FlattenStructuredData(IDictionary<string, object> structuredData)
        {
            if (structuredData == null || !ContainsStructuredData(structuredData))
            {
                return structuredData;
            }

            var result = new Dictionary<string, object>();

            CopyAndFlattenObject(result, string.Empty, structuredData);

            return result;
        }

        /// <summary>
        /// A null old object returns newObject unchanged (null when both are null); a null new
        /// object gives {deleted: true}.
        /// </summary>
        public static IDictionary<string, object> CompareData(IDictionary<string, object> oldObject, IDictionary<string, object> newObject)
        {
            if (oldObject == null)
            {
                return newObject;
            }

            IDictionary<string, object> result = new Dictionary<string, object>();

            if (newObject == null)
            {
                result[DeletedKey] = true;

                return result;
            }

            var oldKeyHashSet = new HashSet<string>();

            foreach (var kv in oldObject)
            {
                oldKeyHashSet.Add(kv.Key);

                var oldObj = kv.Value;

                object newObj;

                bool newObjectHasKeyValue = newObject.TryGetValue(kv.Key, out newObj);

                if (oldObj is IDictionary<string, object>)
                {
                    var oldDic = (IDictionary<string, object>)oldObj;
                    var newDic = newObj as IDictionary<string, object>;

                    // A nested object that vanished or became a non-dictionary is reported as
                    // key.deleted = true, without its new value.
                    if (!newObjectHasKeyValue || newDic == null)
                    {
                        result[GetDeletedKey(kv.Key)] = true;

                        continue;
                    }

                    // Matching identity (equal UUIDs, or no UUID on the old side) diffs
                    // recursively and keeps the result only when it is non-empty; otherwise both
                    // whole objects are stored as key.old and key.new.
                    if (AreSameObject(oldDic, newDic))
                    {
                        var changed = CompareData(oldDic, newDic);

                        if (changed != null && changed.Count > 0)
                        {
                            result[kv.Key] = changed;
                        }
                    }
                    else
                    {
                        result[GetOldKey(kv.Key)] = oldDic;
                        result[GetNewKey(kv.Key)] = newDic;
                    }
                }
                else if (oldObj is IList<object>)
                {
                    var oldList = (IList<object>)oldObj;
                    var newList = newObj as IList<object>;

                    if (!newObjectHasKeyValue || newList == null)
                    {
                        result[GetDeletedKey(kv.Key)] = true;

                        continue;
                    }

                    // Lists are diffed as dictionaries keyed by UUID or index, so the change entry
                    // is itself a nested diff under the list's key.
                    var changed = GetArrayChangeData(oldList, newList);

                    if (changed != null && changed.Count > 0)
                    {
                        result[kv.Key] = changed;
                    }
                }
                else if (!newObjectHasKeyValue || (oldObj == null && newObj != null) || (oldObj != null && !oldObj.Equals(newObj)))
                {
                    // Scalars change when the key is missing, null becomes a value, or Equals
                    // fails; old {n: 1} and new {n: 2} give {n.old: 1, n.new: 2}. A boxed int 1
                    // and a boxed long 1 are not Equal and count as changed.
                    result[GetOldKey(kv.Key)] = oldObj;
                    result[GetNewKey(kv.Key)] = newObj;
                }
            }

            // Keys found only in the new object are reported as key.new with their value.
            foreach (var newKey in newObject.Keys.Except(oldKeyHashSet))
            {
                var value = newObject[newKey];

                result[GetNewKey(newKey)] = value;
            }

            return result;
        }

        private static void CopyAndFlattenObject(Dictionary<string, object> result, string path, IDictionary<string, object> value)
        {
            foreach (var kv in value)
            {
                // Top-level keys keep their name; nested ones get the parent path and a dot, and a
                // later value overwrites an earlier one with the same flattened key.
                var kvKey = GetObjectKey(path, kv.Key);
                var kvValue = kv.Value;

                if (kvValue is IDictionary<string, object>)
                {
                    CopyAndFlattenObject(result, kvKey, (IDictionary<string, object>)kvValue);

                    continue;
                }

                if (kvValue is IList<object>)
                {
                    CopyAndFlattenArray(result, kvKey, (IList<object>)kvValue);

                    continue;
                }

                // Anything else, including a List<int>, which is not IList<object>, is copied as a
                // leaf.
                result[kvKey] = kvValue;
            }
        }

        private static void CopyAndFlattenArray(Dictionary<string, object> result, string path, IList<object> value)
        {
            int index = 0;

            foreach (var item in value)
            {
                // Items are numbered from 0 in enumeration order, giving keys such as tags.0 and
                // tags.1.
                var itemKey = GetArrayKey(path, index++);

                if (item is IDictionary<string, object>)
                {
                    CopyAndFlattenObject(result, itemKey, (IDictionary<string, object>)item);

                    continue;
                }

                if (item is IList<object>)
                {
                    CopyAndFlattenArray(result, itemKey, (IList<object>)item);

                    continue;
                }

                result[itemKey] = item;
            }
        }

        private static string GetObjectKey(string parent, string key)
        {
            if (string.IsNullOrEmpty(parent))
            {
                return key;
            }

            return string.Format("{0}.{1}", parent, key);
        }

        private static string GetArrayKey(string parent, int index)
        {
            return string.Format("{0}.{1}", parent, index);
        }

        private static string GetOldKey(string key)
        {
            return string.Format(OldFormat, key);
        }

        private static string GetNewKey(string key)
        {
            return string.Format(NewFormat, key);
        }

        private static string GetDeletedKey(string key)
        {
            return string.Format(DeletedFormat, key);
        }

        private static IDictionary<string, object> GetArrayChangeData(IList<object> oldArray, IList<object> newArray)
        {
            var oldObj = ArrayToObject(oldArray);

            var newObj = ArrayToObject(newArray);

            return CompareData(oldObj, newObj);
        }

        private static IDictionary<string, object> ArrayToObject(IList<object> oldArray)
        {
            var result = new Dictionary<string, object>();

            if (oldArray == null)
            {
                return result;
            }

            for (int i = 0; i < oldArray.Count(); i++)
            {
                var item = oldArray[i];

                object uuid;
                string key;

                if (item is IDictionary<string, object>
                    && ((IDictionary<string, object>)item).TryGetValue(KeyField, out uuid)
                    && uuid != null)
                {
                    key = uuid.ToString();
                }
                else
                {
                    key = i.ToString();
                }

                // An item with a non-null UUID is keyed by its string form, others by index; for
                // [{UUID: x, v: 1}, {v: 2}] the keys are x and 1. A repeated key keeps the later
                // item.
                result[key] = item;
            }

            return result;
        }

        /// <summary>
        /// Returns true when both are null or when x has no UUID, whatever y holds; when x has a
        /// UUID, y must have one too and the two must be equal, with two null UUIDs counting as
        /// equal.
        /// </summary>
        private static bool AreSameObject(IDictionary<string, object> x, IDictionary<string, object> y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            object xUUID;

            if (x.TryGetValue(KeyField, out xUUID))
            {
                object yUUID;

                if (!y.TryGetValue(KeyField, out yUUID))
                {
                    return false;
                }

                if (xUUID == null && yUUID == null)
                {
                    return true;
                }

                if (xUUID == null || yUUID == null)
                {
                    return false;
                }

                return xUUID.Equals(yUUID);
            }

            return true;
        }

        private static bool ContainsStructuredData(IDictionary<string, object> dictionary)
        {
            // Only top-level values are inspected, and one nested value is enough to return true.
            foreach (var kv in dictionary.Values)
            {
                if (kv is IDictionary<string, object> || kv is IList<object>)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
