// Stand-in for the accounts admin service's client interface (AccountsAdminService.Interfaces).
using System.Collections.Generic;
using System.ComponentModel;
using Druid.DataVirtualization;

namespace AccountsAdminService.Interfaces
{
    /// <summary>
    /// Counts and pages the records of a type that the accounts admin service holds.
    /// </summary>
    public interface IAccountsAdminClientDataService
    {
        int GetFetchCount<T>(IEnumerable<FilterDescriptor> filters);

        IList<T> GetRange<T>(int startIndex, int pageCount, out int overallCount, SortDescriptionCollection sortDescriptions, IEnumerable<FilterDescriptor> filters);
    }
}
