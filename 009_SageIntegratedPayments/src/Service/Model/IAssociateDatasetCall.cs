/*
 * Carries an application identifier and a settable boolean result for associating a dataset.
 */
namespace Sage.IntegratedPayments.Service.Model
{
    public interface IAssociateDatasetCall
    {
        string ApplicationId { get; set; }
        bool Response { get; set; }
    }
}
