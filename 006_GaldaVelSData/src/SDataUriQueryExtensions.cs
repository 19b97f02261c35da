using System;
using System.Linq;

namespace GaldaVel.SData
{
    /// <summary>
    /// Extensions to augment the functionality of the SDataUriQuery class.
    /// </summary>
    public static class SDataUriQueryExtensions
    {
        /// <summary>
        /// Converts an SDataUriQuery object into a QueryParameters object.
        /// </summary>
        /// <param name="query">The SData uri query to convert to request parameters.</param>
        /// <returns>A new QueryParameters object.</returns>
        public static QueryParameters ToQueryParameters(this SDataUriQuery query)
        {
            // An empty or null where clause yields a null Query rather than an SDataQuery over an
            // empty string; the other values are copied across unchanged.
            return new QueryParameters
            {
                Query = string.IsNullOrEmpty(query.Where) ? null : new SDataQuery(query.Where),
                Count = query.Count,
                StartIndex = query.StartIndex,
                OrderBy = query.OrderByParsed,
                InclusionTree = query.InclusionTree
            };
        }
    }
}
