/*
 * Groups one funding check header with a settable list of its statement entries.
 */
using System.Collections.Generic;

namespace Sage.IntegratedPayments.Service.Model
{
    public interface IFundingCheckSummary
    {
        IFundingCheck FundingCheckHeader { get; set; }
        List<IFundingCheckStatement> FundingCheckStatement { get; set; }
    }
}
