/*
 * Enumerates the states a credit transfer transaction can report, each with a wire string and a
 * display label. The EnumMember value is the name used when the status is serialized as a string
 * through data contracts. The Description text can be read back by reflection for display.
 * Renaming a member leaves both unchanged, while editing an attribute changes the stored or shown
 * text.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Sage.IntegratedPayments.Service.Model
{
    public enum CreditTransferTransactionStatus
    {
        /// <summary>
        /// Only the first member has an explicit value and the rest count up from it, so
        /// PayeeRequiresApproval is 1, Paid is 11 and OnHold is 20. Inserting a member anywhere
        /// shifts every later number that is stored as an integer.
        /// </summary>
        [EnumMember(Value = "notSubmittedToSIPS"), Description("Not Submitted to SIPS")]
        NotSubmittedToSIPS=0,
        [EnumMember(Value = "payeeRequiresApproval"), Description("Payee Requires Approval")]
        PayeeRequiresApproval,
        [EnumMember (Value = "authorisationRequired"), Description("Authorisation Required")]
        AuthorisationRequired,
        [EnumMember(Value = "submittedForAuthorisation"),Description("Submitted For Authorisation")]
        SubmittedForAuthorisation,
        [EnumMember(Value = "rejected"), Description("Rejected")]
        Rejected,
        [EnumMember(Value = "query"), Description("Query")]
        Query,
        [EnumMember(Value = "authorised"), Description("Authorised")]
        Authorised,
        [EnumMember(Value = "readyToSubmit"), Description("ReadyToSubmit")]
        ReadyToSubmit,
        [EnumMember(Value = "transferredToBank"), Description("TransferredToBank")]
        TransferredToBank,
        [EnumMember(Value = "receivedByBank"), Description("ReceivedByBank")]
        ReceivedByBank,
        [EnumMember(Value = "passedToClearing"), Description("Passed to Clearing")]
        PassedToClearing,
        [EnumMember(Value = "paid"), Description("Paid")]
        Paid,
        [EnumMember(Value = "doNotPayThroughSIPS"), Description("Do not pay through SIPS")]
        DoNotPayThroughSIPS,
        [EnumMember(Value = "failedTier1"), Description("Failed Tier 1")]
        FailedTier1,
        [EnumMember(Value = "failedPreProcessing"), Description("Failed Pre Processing")]
        FailedPreProcessing,
        [EnumMember(Value = "failedPostProcessing"), Description("Failed Post Processing")]
        FailedPostProcessing,
        [EnumMember(Value = "failedTier2"), Description("Failed Tier 2")]
        FailedTier2,
        [EnumMember(Value = "failedTier3"), Description("Failed Tier 3")]
        FailedTier3,
        [EnumMember(Value = "returned"), Description("Returned")]
        Returned,
        [EnumMember(Value = "completeInOrigin"), Description("Complete (Origin)")]
        CompleteInOrigin,
        [EnumMember(Value = "onHold"), Description("On hold")]
        OnHold
    }
}
