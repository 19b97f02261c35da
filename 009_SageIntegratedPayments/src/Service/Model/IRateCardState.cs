/*
 * Availability flag plus a TimeSpan marking when down time ends.
 */
using System;

namespace Sage.IntegratedPayments.Service.Model
{
    public interface IRateCardState
    {
        bool IsAvailable { get; set; }
        TimeSpan DownTimeEnd { get; set; }
    }
}
