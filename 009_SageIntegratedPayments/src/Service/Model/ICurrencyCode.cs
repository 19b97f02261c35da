/*
 * Describes a currency by its ISO 4217 code, with a cutoff TimeSpan and an availability flag.
 */
using System;
using Sage.IntegratedPayments.Model;

namespace Sage.IntegratedPayments.Service.Model
{
    public interface ICurrencyCode
    {
        ISO4217 Currency { get; }
        TimeSpan CutoffTime { get; }
        bool Available { get; }
   }
}
