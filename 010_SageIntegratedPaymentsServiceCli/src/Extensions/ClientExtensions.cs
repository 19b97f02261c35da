using System;
using System.Collections.Generic;
using GaldaVel.SData;

namespace Sage.IntegratedPayments.Service.Client.Extensions
{
    /// <summary>
    /// Helpers of the service client's paged loads.
    /// </summary>
    internal static class ClientExtensions
    {
        /// <summary>
        /// Moves to the first element of <paramref name="source"/> now, so a lazy source does its first piece of work
        /// (and throws its errors) before this returns; the result yields that element, then the rest. Single pass.
        /// </summary>
        public static IEnumerable<T> ForceFirst<T>(this IEnumerable<T> source)
        {
            var enumerator = source.GetEnumerator();
            bool hasFirst;
            try
            {
                hasFirst = enumerator.MoveNext();
            }
            catch
            {
                enumerator.Dispose();
                throw;
            }

            return Rest(enumerator, hasFirst);
        }

        private static IEnumerable<T> Rest<T>(IEnumerator<T> enumerator, bool hasFirst)
        {
            using (enumerator)
            {
                if (!hasFirst)
                    yield break;

                yield return enumerator.Current;
                while (enumerator.MoveNext())
                    yield return enumerator.Current;
            }
        }

        /// <summary>
        /// Limits the query to resources updated after <paramref name="fromDate"/> (<c>updated gt @date@</c>), joined
        /// with any query already set; <see cref="DateTime.MinValue"/> leaves the query as it is.
        /// </summary>
        public static void ApplyFromDate(this QueryParameters query, DateTime fromDate)
        {
            if (fromDate == DateTime.MinValue)
                return;

            var updatedAfter = SDataQuery.Gt("updated", fromDate);
            query.Query = query.Query == null ? updatedAfter : SDataQuery.And(query.Query, updatedAfter);
        }
    }
}
