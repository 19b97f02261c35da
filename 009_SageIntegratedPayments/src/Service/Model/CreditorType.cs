/*
 * Distinguishes standard creditors from refund creditors; Refund takes the implicit value 1 and is
 * serialized as refund.
 */
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Sage.IntegratedPayments.Service.Model
{
    public enum  CreditorType
    {
        [EnumMember(Value = "standard"), Description("Standard")]
        Standard = 0,
        [EnumMember(Value = "refund"), Description("Refund")]
        Refund
    }
}
