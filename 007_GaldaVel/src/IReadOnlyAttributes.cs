/*
 * Read-only bag of named objects: enumerable pairs, a count, and lookup by indexer or TryGetValue.
 */
using System.Collections.Generic;

namespace GaldaVel
{
    public interface IReadOnlyAttributes : IEnumerable<KeyValuePair<string, object>>
    {
        int Count { get; }

        object this[string name] { get; }

        bool TryGetValue(string name, out object value);
    }
}
