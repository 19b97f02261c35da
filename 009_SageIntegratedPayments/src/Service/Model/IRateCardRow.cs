/*
 * Settable rate row with the same currency, cutoff and availability members as ICurrencyCode, but
 * with only a sell rate.
 */
using System;
using Sage.IntegratedPayments.Model;

namespace Sage.IntegratedPayments.Service.Model
{
    public interface IRateCardRow
    {
        ISO4217 Currency { get; set; }
        DateTime EffectiveDate { get; set; }
        decimal SellRate { get; set; }
        TimeSpan CutoffTime { get; set; }
        bool Available { get; set; }
    }
}
