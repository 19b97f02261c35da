/*
 * Holds one suggestion as a settable string.
 */
namespace Sage.IntegratedPayments.Service.Model
{
    public interface ISearchSuggestion
    {
        string Suggestion { get; set; }
    }
}
