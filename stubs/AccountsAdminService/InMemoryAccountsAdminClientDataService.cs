// Stand-in for the accounts admin service: a small in-memory service that counts, sorts and pages its records.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Druid.DataVirtualization;

namespace AccountsAdminService.Interfaces
{
    /// <summary>
    /// Holds records in memory: counts those of a type, sorts them by each sort description in turn (a public
    /// property, ascending or descending) and returns a page. Filters are not applied.
    /// </summary>
    public class InMemoryAccountsAdminClientDataService : IAccountsAdminClientDataService
    {
        private readonly List<object> _records;

        public InMemoryAccountsAdminClientDataService(IEnumerable<object> records)
        {
            _records = records.ToList();
        }

        public int GetFetchCount<T>(IEnumerable<FilterDescriptor> filters)
        {
            return _records.OfType<T>().Count();
        }

        public IList<T> GetRange<T>(int startIndex, int pageCount, out int overallCount, SortDescriptionCollection sortDescriptions, IEnumerable<FilterDescriptor> filters)
        {
            IEnumerable<T> records = _records.OfType<T>().ToList();
            overallCount = records.Count();
            if (sortDescriptions != null && sortDescriptions.Count > 0)
            {
                IOrderedEnumerable<T> ordered = null;
                foreach (var sort in sortDescriptions)
                {
                    var property = typeof(T).GetProperty(sort.PropertyName);
                    var descending = sort.Direction == ListSortDirection.Descending;
                    if (ordered == null)
                        ordered = descending ? records.OrderByDescending(r => property.GetValue(r, null)) : records.OrderBy(r => property.GetValue(r, null));
                    else
                        ordered = descending ? ordered.ThenByDescending(r => property.GetValue(r, null)) : ordered.ThenBy(r => property.GetValue(r, null));
                }

                records = ordered;
            }

            return records.Skip(startIndex).Take(pageCount).ToList();
        }
    }
}
