/*
 * Defines shared vocabulary for a payments model: enums whose members carry a wire name through
 * EnumMember and display text through Description, a static class of string constants for
 * collection names, XML type names, an XML namespace and validation regular expressions, and two
 * small interfaces. Nothing here runs; other code refers to these names and values, so the types
 * share no state and need no call order. Because constants and enum values are compiled into their
 * callers, changing any text or number here changes what dependent code sends and compares.
 */
using System;

namespace Sage.IntegratedPayments.Service {

    /// <summary>
    /// No member has an explicit number, so the values follow declaration order: NationalBankId is
    /// 0 and AccountNumber is 4, and NationalBankId is the default of an unset field. Inserting or
    /// reordering members shifts every number after that point, while the EnumMember text, which
    /// matches each member name, stays the same.
    /// </summary>
    public enum BankAccountPropertyType {
        [System.Runtime.Serialization.EnumMember(Value = "NationalBankId")]
        NationalBankId,
        [System.Runtime.Serialization.EnumMember(Value = "BIC")]
        BIC,
        [System.Runtime.Serialization.EnumMember(Value = "SortCode")]
        SortCode,
        [System.Runtime.Serialization.EnumMember(Value = "IBAN")]
        IBAN,
        [System.Runtime.Serialization.EnumMember(Value = "AccountNumber")]
        AccountNumber
    }
}

namespace Sage.IntegratedPayments.Service.Model {

    /// <summary>
    /// Each member pairs a fixed integer with a lower-case wire name and a Description caption, and
    /// the three can differ in case: VAM is written as "vam" on the wire and captioned "Vam".
    /// Unknown is 0, so an unset field reads as Unknown instead of one of the real account types.
    /// </summary>
    public enum BankAccountType {
        [System.Runtime.Serialization.EnumMember(Value = "unknown")]
        [System.ComponentModel.Description("unknown")]
        Unknown = 0,
        /// <summary>
        /// The wire name is "vam", so serializers that honour EnumMember neither write nor accept
        /// the member name "VAM".
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "vam")]
        [System.ComponentModel.Description("Vam")]
        VAM = 1,
        [System.Runtime.Serialization.EnumMember(Value = "nominated")]
        [System.ComponentModel.Description("Nominated")]
        Nominated = 2,
        [System.Runtime.Serialization.EnumMember(Value = "billing")]
        [System.ComponentModel.Description("Billing")]
        Billing = 3
    }
    
    /// <summary>
    /// Unknown is fixed at 0, so default(BankAccountStatus) is Unknown and not NotValidated. The
    /// explicit numbers keep stored integers stable if members are added or reordered. The
    /// Description text is a sentence meant for display, while the EnumMember value is the
    /// camel-case token used in serialized data.
    /// </summary>
    public enum BankAccountStatus {
        [System.Runtime.Serialization.EnumMember(Value = "unknown")]
        [System.ComponentModel.Description("unknown")]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMember(Value = "notValidated")]
        [System.ComponentModel.Description("Not validated by SIPS")]
        NotValidated = 1, //"notValidated"
        [System.Runtime.Serialization.EnumMember(Value = "validated")]
        [System.ComponentModel.Description("Validated by SIPS")] 
        Validated = 2 //"validated"
    }
}

namespace Sage.IntegratedPayments.Model.Model.Schema {
    /// <summary>
    /// Holds only constants and a nested class. A const string is copied into every assembly that
    /// uses it at compile time, so changing a value here only takes effect in callers that are
    /// rebuilt.
    /// </summary>
    public static class SipsSchema {
        #region Standard fields
        /// <summary>
        /// Holds a method name as a plain string. Code that looks up a member by this name needs it
        /// to match exactly.
        /// </summary>
        public const string GetSchemaMethod = "GetSchema";
        #endregion

        /// <summary>
        /// Namespace and Prefix form a pair, so XML written with this prefix binds to this
        /// namespace. Changing one without the other makes documents that use the prefix resolve to
        /// a different namespace.
        /// </summary>
        public static class SipsNamespace {
            public const string Namespace = "http://schemas.sage.com/sips/2013";
            public const string Prefix = "sips";
        }
        /// <summary>
        /// Collection names are mostly plural or camel case, and each is matched as the exact
        /// string: "openAlert" and "closedAlert" are singular, while "referralAlerts" is plural.
        /// </summary>
        public const string OpenAlertCollectionName = "openAlert";
        public const string ClosedAlertCollectionName = "closedAlert";
        public const string CompanyTypeRatingsCollectionName = "companyTypeRatings";
        public const string CountriesCollectionName = "countries";
        /// <summary>
        /// Debtors have both a collection name and a separate configuration name.
        /// "debtorsConfiguration" is not a collection of debtors, so the two strings must not be
        /// interchanged.
        /// </summary>
        public const string DebtorsCollectionName = "debtors";
        public const string DebtorsConfigurationName = "debtorsConfiguration";
        public const string ReferralAlertCollectionName = "referralAlerts";
        public const string CreditorsCollectionName = "creditors";
        public const string WithdrawalInstructionCollectionName = "withdrawalInstructions";
        public const string WithdrawalTransactionCollectionName = "withdrawalTransactions";
        public const string OpeningBalancesCollectionName = "openingBalances";
        public const string AccountTransactionReportsCollectionName = "accountTransactionReports";
        public const string FundingPaymentTransactionReportsCollectionName = "fundingPaymentTransactionReports";
        public const string CreditTransferTransactionsCollectionName = "creditTransferTransactions";
        public const string FailedCreditTransferTransactionsCollectionName = "failedCreditTransferTransactions";
        public const string DatasetCollectionName = "datasets";
        public const string CustomerNotificationsCollectionName = "customerNotifications";
        /// <summary>
        /// This name is written entirely in lower case ("currentratecards"), unlike its camel-case
        /// neighbours such as "ratePlans", so code that builds names by case conversion would not
        /// produce it.
        /// </summary>
        public const string CurrentRateCardCollectionName = "currentratecards";
        public const string RatePlanCollectionName = "ratePlans";
        public const string BankAccountCollectionName = "bankAccounts";
        /// <summary>
        /// Unlike the collection names around it, this one is singular and names a call
        /// ("associateDatasetCall"), not a set of stored items.
        /// </summary>
        public const string AssociateDatasetCallCollectionName = "associateDatasetCall";
        /// <summary>
        /// XML type names follow the pattern of a singular item name plus the suffix "--type". For
        /// example, the debtors collection is "debtors" while its element type is "debtor--type",
        /// so pluralizing or trimming one name does not give the other.
        /// </summary>
        public const string ClosedAlertXmlTypeName = "closedAlert--type";
        public const string OpenAlertXmlTypeName = "openAlert--type";
        public const string CompanyTypeRatingXmlTypeName = "companyTypeRating--type";
        public const string CountryXmlTypeName = "country--type";
        public const string DebtorXmlTypeName = "debtor--type";
        public const string CreditorXmlTypeName = "creditor--type";
        public const string CreditTransferTransactionXmlTypeName = "creditTransferTransaction--type";
        public const string FailedCreditTransferTransactionXmlTypeName = "failedCreditTransferTransaction--type";
        public const string FundingPaymentTransactionReportXmlTypeName = "fundingPaymentTransactionReport--type";
        public const string PostalAddressXmlTypeName = "postalAddress--type";
        public const string BankAccountXmlTypeName = "bankAccount--type";
        public const string BalanceSummaryXmlTypeName = "balanceSummary--type";
        public const string AccountTransactionReportXmlTypeName = "accountTransactionReport--type";
        /// <summary>
        /// PinEndpoint and UserAccess have XML type names but no collection name in this class, so
        /// those types appear only where they are nested or returned directly.
        /// </summary>
        public const string PinEndpointXmlTypeName = "pinEndpoint--type";
        public const string UserAccessXmlTypeName = "userAccess--type";
        public const string DatasetXmlTypeName = "dataset--type";
        public const string CustomerNotificationXmlTypeName = "customerNotification--type";
        /// <summary>
        /// The lower-case spelling matches CurrentRateCardCollectionName, so the collection
        /// "currentratecards" pairs with the type "currentratecard--type".
        /// </summary>
        public const string CurrentRateCardXmlTypeName = "currentratecard--type";
        public const string RatePlanXmlTypeName = "ratePlan--type";

        /// <summary>
        /// A fixed category string. Any tracing or logging filter that selects by this category
        /// must use the same text.
        /// </summary>
        public const string DiagnosticsCategory = "Sage.IntegratedPayments.Platform.Activity";
        /// <summary>
        /// The first lookahead requires 7 to 15 characters made only of '+' and digits. The next
        /// two reject "+44" or "0044" followed by any digit except 7. The main pattern then accepts
        /// "07" plus 3 to 13 digits, "+" plus 4 to 14 digits, or "00" plus 3 to 13 digits. For
        /// example, "07123456789" passes, "+447123456789" passes because 7 follows 44,
        /// "+442012345678" fails the +44 lookahead, and "071234" fails the 7-character minimum.
        /// Spaces and dashes are not allowed anywhere.
        /// </summary>
        public const string UkMobileOrForeignNumberRegularExpression = @"(?=^[\+0-9]{7,15}$)(?!^\+44[0-6,8-9]{1})(?!^0044[0-6,8-9]{1})^(07[0-9]{3,13}|\+[0-9]{4,14}|00[0-9]{3,13})$";
        /// <summary>
        /// An empty string matches through the (^$) branch. Otherwise the first character must be a
        /// letter, digit, comma, dot or slash. The rest may also include space, parentheses and the
        /// range from ',' to '.', which takes in '-'. One lookahead rejects any run of two dots,
        /// and another rejects text that is exactly QTA, VVVV, YZYZ or ZCZC (any case) or starts
        /// with one of them followed by a space or punctuation. So "qta/1" and "A..B" fail, while
        /// "QTAX" and "ABC-12" pass. "-ABC" fails because a hyphen cannot come first.
        /// </summary>
        public const string BankSafeTextRegularExpression = @"(?!^([qQ][tT][aA]|[vV]{4}|[yY][zZ][yY][zZ]|[zZ][cC][zZ][cC])($|[ ,()/./-]{1}.*$))(?!^.*[.]{2}.*$)((^$)|^[A-Za-z0-9,./]{1}[A-Za-z0-9,-./() ]*$)";
        /// <summary>
        /// Requires exactly nine ASCII letters or digits, so an empty string, a ten-character value
        /// or "ABC-12345" all fail.
        /// </summary>
        public const string DirectorNumberRegularExpression = "^[A-Za-z0-9]{9}$";
        /// <summary>
        /// The * quantifier accepts an empty string. Each character must be an ASCII letter or
        /// digit, underscore, space, dot, hyphen, comma, parenthesis, '£' or '?', so text with line
        /// breaks, apostrophes or slashes fails.
        /// </summary>
        public const string SafeNoteText = @"^[a-zA-Z0-9_ .\-,()£?]*$";
    }
}
namespace Sage.IntegratedPayments.Model.Model.Service.Recovery {
    /// <summary>
    /// Both identifiers can be read and set, so code that implements this interface takes on two
    /// writable Guid properties. The interface itself does not check that either is set.
    /// </summary>
    public interface IRecoveryDetails {
        Guid DebtorId { get; set; }
        Guid UserId { get; set; }
    }
}

namespace Sage.IntegratedPayments.Model {

    using ComponentModel = System.ComponentModel;

    /// <summary>
    /// Exposes the identifier as read-only through this interface, so callers that hold only an
    /// IUniqueObject cannot change it, whatever setter the implementing type may add.
    /// </summary>
    public interface IUniqueObject {
        Guid UUID { get; }
    }

    /// <summary>
    /// Active is 0 and Closed is 1 by declaration order, so default(SSIAccountStatus) is Active.
    /// Unlike the other enums here, it has no EnumMember or Description attributes.
    /// </summary>
    public enum SSIAccountStatus {
        Active,

        Closed
    }

    /// <summary>
    /// A type safe representation of ISO 4217 codes - see http://en.wikipedia.org/wiki/ISO_4217
    /// </summary>
    /// <returns>Underlying enum value is the three digit code for a currency</returns>
    public enum ISO4217 {
        /// <summary>
        /// Each currency uses three parts: the integer value is the numeric code, EnumMember holds
        /// the alphabetic code, and Description holds the display name. For example,
        /// (int)ISO4217.AED is 784, and the wire text is "AED". Casting an integer that is not
        /// listed here gives a value that Enum.IsDefined reports as false.
        /// </summary>
        [ComponentModel.Description("United Arab Emirates dirham")]
        [System.Runtime.Serialization.EnumMember(Value = "AED")]
        AED = 784,
        [ComponentModel.Description("Afghan afghani")]
        [System.Runtime.Serialization.EnumMember(Value = "AFN")]
        AFN = 971,
        /// <summary>
        /// Attributes appear in either order from member to member, and the order has no effect on
        /// their meaning. The numeric value 8 has no leading zeros, so code that prints a
        /// three-digit code must pad it to "008".
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "ALL")]
        [ComponentModel.Description("Albanian lek")]
        ALL = 8,
        [ComponentModel.Description("Armenian dram")]
        [System.Runtime.Serialization.EnumMember(Value = "AMD")]
        AMD = 51,
        [ComponentModel.Description("Netherlands Antillean guilder")]
        [System.Runtime.Serialization.EnumMember(Value = "ANG")]
        ANG = 532,
        [ComponentModel.Description("Angolan kwanza")]
        [System.Runtime.Serialization.EnumMember(Value = "AOA")]
        AOA = 973,
        [System.Runtime.Serialization.EnumMember(Value = "ARS")]
        [ComponentModel.Description("Argentine peso")]
        ARS = 32,
        [ComponentModel.Description("Australian dollar")]
        [System.Runtime.Serialization.EnumMember(Value = "AUD")]
        AUD = 36,
        [ComponentModel.Description("Aruban florin")]
        [System.Runtime.Serialization.EnumMember(Value = "AWG")]
        AWG = 533,
        [System.Runtime.Serialization.EnumMember(Value = "AZN")]
        [ComponentModel.Description("Azerbaijani manat")]
        AZN = 944,
        [ComponentModel.Description("Bosnia and Herzegovina convertible mark")]
        [System.Runtime.Serialization.EnumMember(Value = "BAM")]
        BAM = 977,
        [ComponentModel.Description("Barbados dollar")]
        [System.Runtime.Serialization.EnumMember(Value = "BBD")]
        BBD = 52,
        [ComponentModel.Description("Bangladeshi taka")]
        [System.Runtime.Serialization.EnumMember(Value = "BDT")]
        BDT = 50,
        [System.Runtime.Serialization.EnumMember(Value = "BGN")]
        [ComponentModel.Description("Bulgarian lev")]
        BGN = 975,
        [System.Runtime.Serialization.EnumMember(Value = "BHD")]
        [ComponentModel.Description("Bahraini dinar")]
        BHD = 48,
        [ComponentModel.Description("Burundian franc")]
        [System.Runtime.Serialization.EnumMember(Value = "BIF")]
        BIF = 108,
        [ComponentModel.Description("Bermuda dollar")]
        [System.Runtime.Serialization.EnumMember(Value = "BMD")]
        BMD = 60,
        [System.Runtime.Serialization.EnumMember(Value = "BND")]
        [ComponentModel.Description("Brunei dollar")]
        BND = 96,
        [System.Runtime.Serialization.EnumMember(Value = "BOB")]
        [ComponentModel.Description("Boliviano")]
        BOB = 68,
        [ComponentModel.Description("Bolivian Mvdol")]
        [System.Runtime.Serialization.EnumMember(Value = "BOV")]
        BOV = 984,
        [System.Runtime.Serialization.EnumMember(Value = "BRL")]
        [ComponentModel.Description("Brazilian real")]
        BRL = 986,
        [System.Runtime.Serialization.EnumMember(Value = "BSD")]
        [ComponentModel.Description("Bahamian dollar")]
        BSD = 44,
        [ComponentModel.Description("Bhutanese ngultrum")]
        [System.Runtime.Serialization.EnumMember(Value = "BTN")]
        BTN = 64,
        [System.Runtime.Serialization.EnumMember(Value = "BWP")]
        [ComponentModel.Description("Botswana pula")]
        BWP = 72,
        [ComponentModel.Description("Belarusian ruble")]
        [System.Runtime.Serialization.EnumMember(Value = "BYR")]
        BYR = 974,
        [System.Runtime.Serialization.EnumMember(Value = "BZD")]
        [ComponentModel.Description("Belize dollar")]
        BZD = 84,
        [System.Runtime.Serialization.EnumMember(Value = "CAD")]
        [ComponentModel.Description("Canadian dollar")]
        CAD = 124,
        [ComponentModel.Description("Congolese franc")]
        [System.Runtime.Serialization.EnumMember(Value = "CDF")]
        CDF = 976,
        [System.Runtime.Serialization.EnumMember(Value = "CHF")]
        [ComponentModel.Description("Swiss franc")]
        CHF = 756,
        [System.Runtime.Serialization.EnumMember(Value = "CLF")]
        [ComponentModel.Description("Unidad de Fomento")]
        CLF = 990,
        [System.Runtime.Serialization.EnumMember(Value = "CLP")]
        [ComponentModel.Description("Chilean peso")]
        CLP = 152,
        [System.Runtime.Serialization.EnumMember(Value = "CNY")]
        [ComponentModel.Description("Chinese yuan")]
        CNY = 156,
        [System.Runtime.Serialization.EnumMember(Value = "COP")]
        [ComponentModel.Description("Colombian peso")]
        COP = 170,
        [ComponentModel.Description("Unidad de Valor Real")]
        [System.Runtime.Serialization.EnumMember(Value = "COU")]
        COU = 970,
        [System.Runtime.Serialization.EnumMember(Value = "CRC")]
        [ComponentModel.Description("Costa Rican colon")]
        CRC = 188,
        [ComponentModel.Description("Cuban convertible peso")]
        [System.Runtime.Serialization.EnumMember(Value = "CUC")]
        CUC = 931,
        [ComponentModel.Description("Cuban peso")]
        [System.Runtime.Serialization.EnumMember(Value = "CUP")]
        CUP = 192,
        [System.Runtime.Serialization.EnumMember(Value = "CVE")]
        [ComponentModel.Description("Cape Verde escudo")]
        CVE = 132,
        [System.Runtime.Serialization.EnumMember(Value = "CZK")]
        [ComponentModel.Description("Czech koruna")]
        CZK = 203,
        [System.Runtime.Serialization.EnumMember(Value = "DJF")]
        [ComponentModel.Description("Djiboutian franc")]
        DJF = 262,
        [System.Runtime.Serialization.EnumMember(Value = "DKK")]
        [ComponentModel.Description("Danish krone")]
        DKK = 208,
        [ComponentModel.Description("Dominican peso")]
        [System.Runtime.Serialization.EnumMember(Value = "DOP")]
        DOP = 214,
        [System.Runtime.Serialization.EnumMember(Value = "DZD")]
        [ComponentModel.Description("Algerian dinar")]
        DZD = 12,
        [ComponentModel.Description("Egyptian pound")]
        [System.Runtime.Serialization.EnumMember(Value = "EGP")]
        EGP = 818,
        [System.Runtime.Serialization.EnumMember(Value = "ERN")]
        [ComponentModel.Description("Eritrean nakfa")]
        ERN = 232,
        [System.Runtime.Serialization.EnumMember(Value = "ETB")]
        [ComponentModel.Description("Ethiopian birr")]
        ETB = 230,
        [System.Runtime.Serialization.EnumMember(Value = "EUR")]
        [ComponentModel.Description("Euro")]
        EUR = 978,
        [System.Runtime.Serialization.EnumMember(Value = "FJD")]
        [ComponentModel.Description("Fiji dollar")]
        FJD = 242,
        [System.Runtime.Serialization.EnumMember(Value = "FKP")]
        [ComponentModel.Description("Falkland Islands pound")]
        FKP = 238,
        /// <summary>
        /// For example, GBP is 826, so a stored integer 826 reads back as ISO4217.GBP and
        /// serializes as "GBP" wherever EnumMember is honoured.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "GBP")]
        [ComponentModel.Description("Pound sterling")]
        GBP = 826,
        [System.Runtime.Serialization.EnumMember(Value = "GEL")]
        [ComponentModel.Description("Georgian lari")]
        GEL = 981,
        [System.Runtime.Serialization.EnumMember(Value = "GHS")]
        [ComponentModel.Description("Ghanaian cedi")]
        GHS = 936,
        [ComponentModel.Description("Gibraltar pound")]
        [System.Runtime.Serialization.EnumMember(Value = "GIP")]
        GIP = 292,
        [ComponentModel.Description("Gambian dalasi")]
        [System.Runtime.Serialization.EnumMember(Value = "GMD")]
        GMD = 270,
        [ComponentModel.Description("Guinean franc")]
        [System.Runtime.Serialization.EnumMember(Value = "GNF")]
        GNF = 324,
        [ComponentModel.Description("Guatemalan quetzal")]
        [System.Runtime.Serialization.EnumMember(Value = "GTQ")]
        GTQ = 320,
        [ComponentModel.Description("Guyanese dollar")]
        [System.Runtime.Serialization.EnumMember(Value = "GYD")]
        GYD = 328,
        [ComponentModel.Description("Hong Kong dollar")]
        [System.Runtime.Serialization.EnumMember(Value = "HKD")]
        HKD = 344,
        [System.Runtime.Serialization.EnumMember(Value = "HNL")]
        [ComponentModel.Description("Honduran lempira")]
        HNL = 340,
        [System.Runtime.Serialization.EnumMember(Value = "HRK")]
        [ComponentModel.Description("Croatian kuna")]
        HRK = 191,
        [ComponentModel.Description("Haitian gourde")]
        [System.Runtime.Serialization.EnumMember(Value = "HTG")]
        HTG = 332,
        [System.Runtime.Serialization.EnumMember(Value = "HUF")]
        [ComponentModel.Description("Hungarian forint")]
        HUF = 348,
        [System.Runtime.Serialization.EnumMember(Value = "IDR")]
        [ComponentModel.Description("Indonesian rupiah")]
        IDR = 360,
        [System.Runtime.Serialization.EnumMember(Value = "ILS")]
        [ComponentModel.Description("Israeli new shekel")]
        ILS = 376,
        [System.Runtime.Serialization.EnumMember(Value = "INR")]
        [ComponentModel.Description("Indian rupee")]
        INR = 356,
        [System.Runtime.Serialization.EnumMember(Value = "IQD")]
        [ComponentModel.Description("Iraqi dinar")]
        IQD = 368,
        [System.Runtime.Serialization.EnumMember(Value = "IRR")]
        [ComponentModel.Description("Iranian rial")]
        IRR = 364,
        [ComponentModel.Description("Icelandic króna")]
        [System.Runtime.Serialization.EnumMember(Value = "ISK")]
        ISK = 352,
        [ComponentModel.Description("Jamaican dollar")]
        [System.Runtime.Serialization.EnumMember(Value = "JMD")]
        JMD = 388,
        [System.Runtime.Serialization.EnumMember(Value = "JOD")]
        [ComponentModel.Description("Jordanian dinar")]
        JOD = 400,
        [System.Runtime.Serialization.EnumMember(Value = "JPY")]
        [ComponentModel.Description("Japanese yen")]
        JPY = 392,
        [ComponentModel.Description("Kenyan shilling")]
        [System.Runtime.Serialization.EnumMember(Value = "KES")]
        KES = 404,
        [System.Runtime.Serialization.EnumMember(Value = "KGS")]
        [ComponentModel.Description("Kyrgyzstani som")]
        KGS = 417,
        [ComponentModel.Description("Cambodian riel")]
        [System.Runtime.Serialization.EnumMember(Value = "KHR")]
        KHR = 116,
        [System.Runtime.Serialization.EnumMember(Value = "KMF")]
        [ComponentModel.Description("Comoro franc")]
        KMF = 174,
        [System.Runtime.Serialization.EnumMember(Value = "KPW")]
        [ComponentModel.Description("North Korean won")]
        KPW = 408,
        [System.Runtime.Serialization.EnumMember(Value = "KRW")]
        [ComponentModel.Description("South Korean won")]
        KRW = 410,
        [System.Runtime.Serialization.EnumMember(Value = "KWD")]
        [ComponentModel.Description("Kuwaiti dinar")]
        KWD = 414,
        [System.Runtime.Serialization.EnumMember(Value = "KYD")]
        [ComponentModel.Description("Cayman Islands dollar")]
        KYD = 136,
        [ComponentModel.Description("Kazakhstani tenge")]
        [System.Runtime.Serialization.EnumMember(Value = "KZT")]
        KZT = 398,
        [System.Runtime.Serialization.EnumMember(Value = "LAK")]
        [ComponentModel.Description("Lao kip")]
        LAK = 418,
        [System.Runtime.Serialization.EnumMember(Value = "LBP")]
        [ComponentModel.Description("Lebanese pound")]
        LBP = 422,
        [System.Runtime.Serialization.EnumMember(Value = "LKR")]
        [ComponentModel.Description("Sri Lankan rupee")]
        LKR = 144,
        [System.Runtime.Serialization.EnumMember(Value = "LRD")]
        [ComponentModel.Description("Liberian dollar")]
        LRD = 430,
        [ComponentModel.Description("Lesotho loti")]
        [System.Runtime.Serialization.EnumMember(Value = "LSL")]
        LSL = 426,
        /// <summary>
        /// Members stay defined even if no code uses them, and removing one would make its stored
        /// integer no longer map to a named member.
        /// </summary>
        [ComponentModel.Description("Lithuanian litas")]
        [System.Runtime.Serialization.EnumMember(Value = "LTL")]
        LTL = 440,
        [ComponentModel.Description("Latvian lats")]
        [System.Runtime.Serialization.EnumMember(Value = "LVL")]
        LVL = 428,
        [System.Runtime.Serialization.EnumMember(Value = "LYD")]
        [ComponentModel.Description("Libyan dinar")]
        LYD = 434,
        [System.Runtime.Serialization.EnumMember(Value = "MAD")]
        [ComponentModel.Description("Moroccan dirham")]
        MAD = 504,
        [System.Runtime.Serialization.EnumMember(Value = "MDL")]
        [ComponentModel.Description("Moldovan leu")]
        MDL = 498,
        [System.Runtime.Serialization.EnumMember(Value = "MKD")]
        [ComponentModel.Description("Macedonian denar")]
        MKD = 807,
        [ComponentModel.Description("Myanma kyat")]
        [System.Runtime.Serialization.EnumMember(Value = "MMK")]
        MMK = 104,
        [System.Runtime.Serialization.EnumMember(Value = "MNT")]
        [ComponentModel.Description("Mongolian tugrik")]
        MNT = 496,
        [System.Runtime.Serialization.EnumMember(Value = "MOP")]
        [ComponentModel.Description("Macanese pataca")]
        MOP = 446,
        [ComponentModel.Description("Mauritian rupee")]
        [System.Runtime.Serialization.EnumMember(Value = "MUR")]
        MUR = 480,
        [ComponentModel.Description("Maldivian rufiyaa")]
        [System.Runtime.Serialization.EnumMember(Value = "MVR")]
        MVR = 462,
        [System.Runtime.Serialization.EnumMember(Value = "MWK")]
        [ComponentModel.Description("Malawian kwacha")]
        MWK = 454,
        [ComponentModel.Description("Mexican peso")]
        [System.Runtime.Serialization.EnumMember(Value = "MXN")]
        MXN = 484,
        [System.Runtime.Serialization.EnumMember(Value = "MYR")]
        [ComponentModel.Description("Malaysian ringgit")]
        MYR = 458,
        [System.Runtime.Serialization.EnumMember(Value = "MZN")]
        [ComponentModel.Description("Mozambican metical")]
        MZN = 943,
        [System.Runtime.Serialization.EnumMember(Value = "NAD")]
        [ComponentModel.Description("Namibian dollar")]
        NAD = 516,
        [System.Runtime.Serialization.EnumMember(Value = "NGN")]
        [ComponentModel.Description("Nigerian naira")]
        NGN = 566,
        [ComponentModel.Description("Nicaraguan córdoba")]
        [System.Runtime.Serialization.EnumMember(Value = "NIO")]
        NIO = 558,
        [System.Runtime.Serialization.EnumMember(Value = "NOK")]
        [ComponentModel.Description("Norwegian krone")]
        NOK = 578,
        [System.Runtime.Serialization.EnumMember(Value = "NPR")]
        [ComponentModel.Description("Nepalese rupee")]
        NPR = 524,
        [System.Runtime.Serialization.EnumMember(Value = "NZD")]
        [ComponentModel.Description("New Zealand dollar")]
        NZD = 554,
        [System.Runtime.Serialization.EnumMember(Value = "OMR")]
        [ComponentModel.Description("Omani rial")]
        OMR = 512,
        [System.Runtime.Serialization.EnumMember(Value = "PAB")]
        [ComponentModel.Description("Panamanian balboa")]
        PAB = 590,
        [System.Runtime.Serialization.EnumMember(Value = "PEN")]
        [ComponentModel.Description("Peruvian nuevo sol")]
        PEN = 604,
        [System.Runtime.Serialization.EnumMember(Value = "PGK")]
        [ComponentModel.Description("Papua New Guinean kina")]
        PGK = 598,
        [System.Runtime.Serialization.EnumMember(Value = "PHP")]
        [ComponentModel.Description("Philippine peso")]
        PHP = 608,
        [System.Runtime.Serialization.EnumMember(Value = "PKR")]
        [ComponentModel.Description("Pakistani rupee")]
        PKR = 586,
        [System.Runtime.Serialization.EnumMember(Value = "PLN")]
        [ComponentModel.Description("Polish złoty")]
        PLN = 985,
        [System.Runtime.Serialization.EnumMember(Value = "PYG")]
        [ComponentModel.Description("Paraguayan guaraní")]
        PYG = 600,
        [System.Runtime.Serialization.EnumMember(Value = "QAR")]
        [ComponentModel.Description("Qatari riyal")]
        QAR = 634,
        [System.Runtime.Serialization.EnumMember(Value = "RON")]
        [ComponentModel.Description("Romanian new leu")]
        RON = 946,
        [System.Runtime.Serialization.EnumMember(Value = "RSD")]
        [ComponentModel.Description("Serbian dinar")]
        RSD = 941,
        [ComponentModel.Description("Russian rouble")]
        [System.Runtime.Serialization.EnumMember(Value = "RUB")]
        RUB = 643,
        [System.Runtime.Serialization.EnumMember(Value = "RWF")]
        [ComponentModel.Description("Rwandan franc")]
        RWF = 646,
        [System.Runtime.Serialization.EnumMember(Value = "SAR")]
        [ComponentModel.Description("Saudi riyal")]
        SAR = 682,
        [ComponentModel.Description("Solomon Islands dollar")]
        [System.Runtime.Serialization.EnumMember(Value = "SBD")]
        SBD = 90,
        [ComponentModel.Description("Seychelles rupee")]
        [System.Runtime.Serialization.EnumMember(Value = "SCR")]
        SCR = 690,
        [ComponentModel.Description("Sudanese pound")]
        [System.Runtime.Serialization.EnumMember(Value = "SDG")]
        SDG = 938,
        [System.Runtime.Serialization.EnumMember(Value = "SEK")]
        [ComponentModel.Description("Swedish krona/kronor")]
        SEK = 752,
        [System.Runtime.Serialization.EnumMember(Value = "SGD")]
        [ComponentModel.Description("Singapore dollar")]
        SGD = 702,
        [ComponentModel.Description("Saint Helena pound")]
        [System.Runtime.Serialization.EnumMember(Value = "SHP")]
        SHP = 654,
        [System.Runtime.Serialization.EnumMember(Value = "SLL")]
        [ComponentModel.Description("Sierra Leonean leone")]
        SLL = 694,
        [ComponentModel.Description("Somali shilling")]
        [System.Runtime.Serialization.EnumMember(Value = "SOS")]
        SOS = 706,
        [ComponentModel.Description("Surinamese dollar")]
        [System.Runtime.Serialization.EnumMember(Value = "SRD")]
        SRD = 968,
        [System.Runtime.Serialization.EnumMember(Value = "SSP")]
        [ComponentModel.Description("South Sudanese pound")]
        SSP = 728,
        [System.Runtime.Serialization.EnumMember(Value = "SYP")]
        [ComponentModel.Description("Syrian pound")]
        SYP = 760,
        [System.Runtime.Serialization.EnumMember(Value = "SZL")]
        [ComponentModel.Description("Swazi lilangeni")]
        SZL = 748,
        [System.Runtime.Serialization.EnumMember(Value = "THB")]
        [ComponentModel.Description("Thai baht")]
        THB = 764,
        [System.Runtime.Serialization.EnumMember(Value = "TJS")]
        [ComponentModel.Description("Tajikistani somoni")]
        TJS = 972,
        [System.Runtime.Serialization.EnumMember(Value = "TMT")]
        [ComponentModel.Description("Turkmenistani manat")]
        TMT = 934,
        [System.Runtime.Serialization.EnumMember(Value = "TND")]
        [ComponentModel.Description("Tunisian dinar")]
        TND = 788,
        [System.Runtime.Serialization.EnumMember(Value = "TRY")]
        [ComponentModel.Description("Turkish lira")]
        TRY = 949,
        [System.Runtime.Serialization.EnumMember(Value = "TTD")]
        [ComponentModel.Description("Trinidad and Tobago dollar")]
        TTD = 780,
        [System.Runtime.Serialization.EnumMember(Value = "TWD")]
        [ComponentModel.Description("New Taiwan dollar")]
        TWD = 901,
        [System.Runtime.Serialization.EnumMember(Value = "TZS")]
        [ComponentModel.Description("Tanzanian shilling")]
        TZS = 834,
        [System.Runtime.Serialization.EnumMember(Value = "UAH")]
        [ComponentModel.Description("Ukrainian hryvnia")]
        UAH = 980,
        [System.Runtime.Serialization.EnumMember(Value = "UGX")]
        [ComponentModel.Description("Ugandan shilling")]
        UGX = 800,
        [System.Runtime.Serialization.EnumMember(Value = "USD")]
        [ComponentModel.Description("United States dollar")]
        USD = 840,
        [System.Runtime.Serialization.EnumMember(Value = "UYU")]
        [ComponentModel.Description("Uruguayan peso")]
        UYU = 858,
        [System.Runtime.Serialization.EnumMember(Value = "UZS")]
        [ComponentModel.Description("Uzbekistan som")]
        UZS = 860,
        [System.Runtime.Serialization.EnumMember(Value = "VEF")]
        [ComponentModel.Description("Venezuelan bolívar fuerte")]
        VEF = 937,
        [System.Runtime.Serialization.EnumMember(Value = "VND")]
        [ComponentModel.Description("Vietnamese dong")]
        VND = 704,
        [ComponentModel.Description("Vanuatu vatu")]
        [System.Runtime.Serialization.EnumMember(Value = "VUV")]
        VUV = 548,
        [System.Runtime.Serialization.EnumMember(Value = "WST")]
        [ComponentModel.Description("Samoan tala")]
        WST = 882,
        /// <summary>
        /// Members are sorted by alphabetic code, not by number, so the numeric values do not rise
        /// through the list: XAF (950) comes after VUV (548) and WST (882).
        /// </summary>
        [ComponentModel.Description("CFA franc BEAC")]
        [System.Runtime.Serialization.EnumMember(Value = "XAF")]
        XAF = 950,
        [System.Runtime.Serialization.EnumMember(Value = "XCD")]
        [ComponentModel.Description("East Caribbean dollar")]
        XCD = 951,
        [ComponentModel.Description("Yemeni rial")]
        [System.Runtime.Serialization.EnumMember(Value = "YER")]
        YER = 886,
        [ComponentModel.Description("South African rand")]
        [System.Runtime.Serialization.EnumMember(Value = "ZAR")]
        ZAR = 710,
        /// <summary>
        /// ZMW is the last member, and every member has an explicit value, so appending a member
        /// does not change the numbers of existing ones.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "ZMW")]
        [ComponentModel.Description("Zambian kwacha")]
        ZMW = 967
    }
}
