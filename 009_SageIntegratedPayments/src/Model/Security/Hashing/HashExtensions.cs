/*
 * Turns an object into a Base64 hash string by collecting the values of its public instance
 * properties marked with HashableAttribute into one text, encoding that text as UTF-8 and hashing
 * it. GetHash and GetKeyedHash choose the algorithm, and the MD5, SHA-1, HMAC-SHA1, HMAC-MD5 and
 * GetChecksum helpers each fix one algorithm type. GetValues recurses into nested objects and
 * arrays. Arrays are sorted by UUID before they are read, so the order of their elements does not
 * change the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Sage.IntegratedPayments.Model.Security.Hashing
{
    public static class HashExtensions
    {
        /// <summary>
        /// Same as GetSHA1Hash: the checksum is the Base64 SHA-1 of the object's Hashable property
        /// text.
        /// </summary>
        public static string GetChecksum(this object instance)
        {
            return GetSHA1Hash(instance);
        }

        /// <summary>
        /// A new algorithm instance is created on every call, so no state is shared between hashes;
        /// any HashAlgorithm with a parameterless constructor can be used.
        /// </summary>
        public static string GetHash<T>(this object instance) where T : HashAlgorithm, new()
        {
            var cryptoServiceProvider = Activator.CreateInstance<T>();
            return computeHash(instance, cryptoServiceProvider);
        }

        /// <summary>
        /// The key is set before hashing, so the same object hashed with two different keys gives
        /// two different results.
        /// </summary>
        public static string GetKeyedHash<T>(this object instance, byte[] key) where T : KeyedHashAlgorithm, new()
        {
            var cryptoServiceProvider = Activator.CreateInstance<T>();
            cryptoServiceProvider.Key = key;
            return computeHash(instance, cryptoServiceProvider);
        }

        public static string GetMD5Hash(this object instance)
        {
            return instance.GetHash<MD5CryptoServiceProvider>();
        }

        public static string GetSHA1Hash(this object instance)
        {
            return instance.GetHash<SHA1CryptoServiceProvider>();
        }

        public static string GetHMACSHA1KeyedHash(this object instance, byte[] key)
        {
            return instance.GetKeyedHash<HMACSHA1>(key);
        }

        public static string GetHMACMD5KeyedHash(this object instance, byte[] key)
        {
            return instance.GetKeyedHash<HMACMD5>(key);
        }

        /// <summary>
        /// The value returned by ComputeHash is not used; the Hash property holds the same bytes
        /// after the call, and those are what get Base64-encoded.
        /// </summary>
        private static string computeHash<T>(object instance, T cryptoServiceProvider) where T : HashAlgorithm, new()
        {
            var values = GetValues(instance);
            cryptoServiceProvider.ComputeHash(Encoding.UTF8.GetBytes(values));

            return Convert.ToBase64String(cryptoServiceProvider.Hash);
        }

        private static string GetValues(object instance)
        {
            var stringBuilder = new StringBuilder();

            // Uses the runtime type, so properties declared on subclasses are found; ordering by
            // name makes the text independent of declaration order.
            var typeOfInstance = instance.GetType();
            var properties = typeOfInstance.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            var hashableProperties = from p in properties
                                     where p.GetCustomAttributes(false).Any(
                                         a => a.GetType() == typeof(HashableAttribute))
                                     orderby p.Name
                                     select p;

            foreach (var property in hashableProperties)
            {
                var value = property.GetValue(instance, null);

                // Null properties add no text, and values are joined with no separator between
                // them.
                if (value == null)
                {
                    continue;
                }

                // Primitives, strings, enums, Guids, decimals and DateTimes are written with ToString, so
                // culture-sensitive formatting of numbers affects the hash.
                if (property.PropertyType.IsPrimitive || property.PropertyType == typeof(string) || property.PropertyType.IsEnum
                    || property.PropertyType == typeof(Guid) || property.PropertyType == typeof(decimal)
                    || property.PropertyType == typeof(DateTime))
                {
                    // this is primitive type, no need to go further down the object graph
                    stringBuilder.Append(value.ToString());
                }
                else
                {
                    // Strings were handled above, so only other enumerables reach here; the value
                    // is cast to Array, so such properties must hold arrays.
                    if (typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
                    {
                        // if type is a collection then ensure it is always sorted by its UUID property
                        // and then gets value for each iterated entry
                        var itemsArray = OrderArrayByUUID((Array)value);
                        // Each element contributes its own Hashable property text, found
                        // recursively.
                        foreach (var item in itemsArray)
                        {
                            stringBuilder.Append(GetValues(item));
                        }
                    }
                    else
                    {
                        // it is a custom type, descend through all hashable properties and collect values
                        stringBuilder.Append(GetValues(value));
                    }
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Sorting happens in place, so the array held by the hashed object is itself reordered;
        /// arrays whose element type has no UUID property keep their order.
        /// </summary>
        private static Array OrderArrayByUUID(Array property)
        {
            var firsElementType = GetItemsTypes(property).FirstOrDefault();

            if (firsElementType != null && firsElementType.GetProperty("UUID") != null)
            {
                var comparer = new UUIDComparer();
                Array.Sort(property, comparer);
            }

            return property;
        }

        /// <summary>
        /// For an array such as BankAccount[], the generic IEnumerable interface yields BankAccount
        /// as the element type.
        /// </summary>
        private static IEnumerable<Type> GetItemsTypes(object o)
        {
            return from t in o.GetType().GetInterfaces()
                   where t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                   select t.GetGenericArguments()[0];
        }

        /// <summary>
        /// Orders objects by their UUID property, read through reflection and unboxed as a Guid, so
        /// every element must expose a Guid UUID.
        /// </summary>
        public class UUIDComparer : IComparer
        {
            public int Compare(object a, object b)
            {
                var guida = (Guid)a.GetType().GetProperty("UUID").GetValue(a, null);
                var guidb = (Guid)b.GetType().GetProperty("UUID").GetValue(b, null);
                return guida.CompareTo(guidb);
            }
        }
    }
}
