/*
 * Numbered failure categories a diagnosis can carry, from bad URL, query or where syntax to
 * missing or unavailable resources.
 */
#region Using
#endregion

namespace GaldaVel.SData {
    public enum DiagnosisCode {
        BadUrlSyntax = 0,
        BadQueryParameter = 1,
        ApplicationNotFound = 2,
        ApplicationUnavailable = 3,
        DatasetNotFound = 4,
        DatasetUnavailable = 5,
        ContractNotFound = 6,
        ResourceKindNotFound = 7,
        BadWhereSyntax = 8,
        ApplicationDiagnosis = 9
    }
}
