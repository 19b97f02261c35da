/*
 * Enumerates creditor states with explicit numbers 0 to 11, a camelCase wire string and a display
 * label per member. Because the values are explicit, members can be reordered or added without
 * renumbering the others.
 */
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Sage.IntegratedPayments.Service.Model
{
    public enum CreditorStatus
    {
        [EnumMember(Value = "notSubmittedToSIPS"), Description("Not submitted to SIPS")]
        NotSubmittedToSIPS = 0,
        [EnumMember(Value = "payeeDetailsChanged"), Description("Payee details changed")]
        PayeeDetailsChanged = 1,
        [EnumMember(Value = "doNotPayThroughSIPS"), Description("Do not pay through SIPS")]
        DoNotPayThroughSIPS = 2,
        [EnumMember(Value = "submittedForApproval"), Description("Submitted for approval")]
        SubmittedForApproval = 3,
        [EnumMember(Value = "invalidPayeeDetails"), Description("Invalid payee details")]
        InvalidPayeeDetails = 4,
        [EnumMember(Value = "requiresApproval"), Description("Requires Approval")]
        RequiresApproval = 5,
        /// <summary>
        /// The wire strings onHold, rejected and query also appear in
        /// CreditTransferTransactionStatus with different numbers, so an integer cast between the
        /// two does not keep the meaning: OnHold is 6 here, and casting 6 gives Authorised there.
        /// </summary>
        [EnumMember(Value = "onHold"), Description("On hold")]
        OnHold = 6,
        [EnumMember(Value = "rejected"), Description("Rejected")]
        Rejected = 7,
        [EnumMember(Value = "query"), Description("Query")]
        Query = 8,
        [EnumMember(Value = "approved"), Description("Approved")]
        Approved = 9,
        [EnumMember(Value = "unableToProcess"), Description("Unable to Process")]
        UnableToProcess = 10,
        [EnumMember(Value = "failedInternalChecks"), Description("Failed internal payee checks")]
        FailedInternalChecks = 11,
    }
}
