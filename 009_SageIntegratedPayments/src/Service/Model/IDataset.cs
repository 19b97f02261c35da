/*
 * Dataset resource linked to a debtor by a settable DebtorId, while DebtorName can only be read.
 */
using System;
namespace Sage.IntegratedPayments.Service.Model
{
    public interface IDataset:IResourceObject
    {
        string DatasetName { get; set; }
        string DebtorName { get; }
        Guid DebtorId { get; set; }
        string AssociatedApplication { get; set; }
    }
}
