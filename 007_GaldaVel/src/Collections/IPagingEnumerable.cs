/*
 * Enumerable sequence that also reports page size, start index and total result count.
 */
using System.Collections.Generic;

namespace GaldaVel.Collections
{
    public interface IPagingEnumerable<out T> : IEnumerable<T>
    {
        long? ItemsPerPage { get; }


        long? StartIndex { get; }

        long TotalResults { get; }
    }
}
