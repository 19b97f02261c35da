using System;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service.Client
{
    /// <summary>
    /// Reads when a resource of the payments service was last changed.
    /// </summary>
    internal static class DateTimeAspect
    {
        /// <summary>
        /// The Updated time of a resource or a funding report; <see cref="DateTime.MinValue"/> for anything else.
        /// </summary>
        public static DateTime GetModifyDate(object item)
        {
            var resource = item as IResourceObject;
            if (resource != null)
                return resource.Updated;

            var report = item as IFundingPaymentTransactionReport;
            if (report != null)
                return report.Updated;

            return DateTime.MinValue;
        }
    }
}
