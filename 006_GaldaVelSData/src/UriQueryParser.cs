using System;
using System.Collections.Generic;

namespace GaldaVel.SData
{
    /// <summary>
    /// Reads the query of a URI into its names and values.
    /// </summary>
    public static class UriQueryParser
    {
        /// <summary>
        /// Splits <c>?a=1&amp;b=x%20y</c> into a=1, b=x y, in order; a name without '=' gets an empty value and a
        /// repeated name keeps its last value.
        /// </summary>
        public static IDictionary<string, string> Parse(string query)
        {
            var result = new Dictionary<string, string>();
            if (String.IsNullOrEmpty(query))
                return result;

            foreach (var part in query.TrimStart('?').Split('&'))
            {
                if (part.Length == 0)
                    continue;

                var equals = part.IndexOf('=');
                var name = Uri.UnescapeDataString(equals < 0 ? part : part.Substring(0, equals));
                var value = equals < 0 ? String.Empty : Uri.UnescapeDataString(part.Substring(equals + 1));
                result.Remove(name);
                result[name] = value;
            }

            return result;
        }
    }
}
