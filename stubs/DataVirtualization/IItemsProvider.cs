// Stand-in for the data virtualization library's item provider interface (Druid.DataVirtualization).
using System.Collections.Generic;
using System.ComponentModel;

namespace Druid.DataVirtualization
{
    /// <summary>
    /// Gives a virtualized list its item count and pages of items.
    /// </summary>
    public interface IItemsProvider<T>
    {
        int FetchCount(IEnumerable<FilterDescriptor> filters);

        IList<T> FetchRange(int startIndex, int pageCount, out int overallCount, SortDescriptionCollection sortDescriptions, IEnumerable<FilterDescriptor> filters);
    }
}
