/*
 * Adapts the generic item-provider contract to the accounts admin data service. Counts and pages
 * of T pass the caller's filters, sorting and paging arguments straight to the service, with
 * nothing cached or changed here.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Druid.DataVirtualization;
using AccountsAdminService.Interfaces;

namespace AccountsAdminDataService
{
    public class ItemProvider<T> : IItemsProvider<T>
    {
        private IAccountsAdminClientDataService _dataService;

        public ItemProvider(IAccountsAdminClientDataService dataService)
        {
            _dataService = dataService;
        }

        public int FetchCount(IEnumerable<FilterDescriptor> filters = null)
        {
            return _dataService.GetFetchCount<T>(filters);
        }

        public IList<T> FetchRange(int startIndex, int pageCount, out int overallCount, SortDescriptionCollection sortDescriptions = null, IEnumerable<FilterDescriptor> filters = null)
        {
            // overallCount is filled by the service's own out parameter, so the total comes back
            // together with the page.
            return _dataService.GetRange<T>(startIndex, pageCount, out overallCount, sortDescriptions, filters);
        }
    }
}
