/*
 * Serializable list of the bank account properties a country requires, where each entry pairs a
 * property type with a regular expression string for it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Sage.IntegratedPayments.Model;

namespace Sage.IntegratedPayments.Service
{
    [DataContract]
    public class CountrySpecificBankDetails
    {
        [DataMember]
        public string CountryCode { get; set; }

        [DataMember]
        public List<BankAccountProperty> RequiredProperties { get; set; }
    }

    [DataContract]
    public class BankAccountProperty
    {
        [DataMember]
        public string RegularExpression { get; set; }

        [DataMember]
        public BankAccountPropertyType PropertyType { get; set; }
    }
}
