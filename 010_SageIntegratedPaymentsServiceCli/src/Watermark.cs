/*
 * Holds a DateTime that starts at DateTime.MinValue until assigned.
 */
namespace Sage.IntegratedPayments.Service.Client
{
    using System;
    internal class Watermark
    {
        public DateTime Value { get; set; }
        public Watermark()
        {
            this.Value = DateTime.MinValue;
        }
    }
}
