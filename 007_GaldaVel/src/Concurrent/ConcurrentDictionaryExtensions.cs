using System;
using System.Collections.Concurrent;

namespace GaldaVel.Concurrent
{
    /// <summary>
    /// Extensions of <see cref="ConcurrentDictionary{TKey,TValue}"/>.
    /// </summary>
    public static class ConcurrentDictionaryExtensions
    {
        /// <summary>
        /// Gets the value of <paramref name="key"/>, made by <paramref name="valueFactory"/> at most once per key even
        /// when several threads ask at once: each key holds a <see cref="Lazy{T}"/> that runs the factory. A null value
        /// is kept; an exception of the factory reaches the caller as it is.
        /// </summary>
        public static TValue GetOrAddSafe<TKey, TValue>(this ConcurrentDictionary<TKey, Lazy<TValue>> dictionary, TKey key, Func<TKey, TValue> valueFactory)
        {
            return dictionary.GetOrAdd(key, k => new Lazy<TValue>(() => valueFactory(k))).Value;
        }
    }
}
