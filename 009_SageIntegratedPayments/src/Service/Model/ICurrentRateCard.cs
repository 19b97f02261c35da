/*
 * Bundles a rate card state with an array of rate rows.
 */
namespace Sage.IntegratedPayments.Service.Model
{
   public interface ICurrentRateCard
   {
       IRateCardState State { get; }
       IRateCardRow[] Rates { get; }
   }
}
