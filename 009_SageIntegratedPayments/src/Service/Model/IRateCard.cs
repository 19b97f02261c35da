/*
 * Extends ICurrencyCode with a settable identifier, effective date, spot, buy and sell rates, and
 * a file name.
 */
using System;
namespace Sage.IntegratedPayments.Service.Model
{
    /// <summary>
    /// interface for ratecard
    /// </summary>
    public interface IRateCard:ICurrencyCode
    {
        Guid UUID { get; set; }
        DateTime EffectiveDate { get; set; }
        decimal SpotRate { get; set; }
        decimal BuyRate { get; set; }
        decimal SellRate { get; set; }
        string Filename { get; set; }
   }
}
