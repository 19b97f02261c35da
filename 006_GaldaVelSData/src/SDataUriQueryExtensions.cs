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

        /// <summary>
        /// Converts a QueryParameters object into an SDataUriQuery object, the inverse of ToQueryParameters.
        /// </summary>
        /// <param name="parameters">The request parameters to convert to an SData uri query.</param>
        /// <returns>A new SDataUriQuery object.</returns>
        public static SDataUriQuery ToSDataUriQuery(this QueryParameters parameters)
        {
            // The count goes through the query's own check: none or above the maximum gives the
            // maximum, below one a bad request; a missing start index stays absent.
            var query = new SDataUriQuery
            {
                Count = (int?)parameters.Count,
                StartIndex = (int?)parameters.StartIndex
            };

            if (parameters.Query != null)
                query.Where = parameters.Query.ToString();
            if (parameters.OrderBy != null && parameters.OrderBy.Length > 0)
                query.OrderBy = string.Join(",", parameters.OrderBy.Select(sort => sort.ToString()));
            if (parameters.Select != null)
                query.Select = string.Join(",", parameters.Select);
            if (parameters.InclusionTree != null)
                query.InclusionTree = parameters.InclusionTree;
            return query;
        }
    }
}
