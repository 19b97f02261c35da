/*
 * Data contract for a bank account, built on PersistentObject. The properties marked Hashable are
 * name, account number, sort code, BIC, IBAN, national bank id and currency, and they form the
 * text HashExtensions hashes, so changing that set changes every checksum for accounts.
 * CountryCode, Status and AccountType are left out of the hash. The explicit interface members
 * return the base class values for IResourceObject and IUniqueObject.
 */
using System.Runtime.Serialization;
using GaldaVel;
using GaldaVel.SData;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Model.Security.Hashing;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service
{
    [DataContract]
    [SMECollection("bankAccounts")]
    public class BankAccount : PersistentObject, Service.Model.IBankAccount, Sage.IntegratedPayments.Model.IBankAccount, IResourceObject, IUniqueObject
    {
        [DataMember]
        [Hashable]
        public string Name { get; set; }

        [DataMember]
        [Hashable]
        public string AccountNumber { get; set; }

        [DataMember]
        [Hashable]
        public string SortCode { get; set; }

        [DataMember]
        [Hashable]
        public string BIC { get; set; }

        [DataMember]
        [Hashable]
        public string IBAN { get; set; }

        [DataMember]
        [Hashable]
        public string NationalBankId { get; set; }

        [DataMember]
        public string CountryCode { get; set; }

        [DataMember]
        [Hashable]
        public ISO4217 Currency { get; set; }

        /// <summary>
        /// Has no DataMember attribute, so it is not serialized with the contract, although
        /// ModelExtensions still copies it.
        /// </summary>
        public BankAccountStatus Status { get; set; }

        [DataMember]
        public BankAccountType AccountType { get; set; }

        #region Explicit members

        string IResourceObject.ETag
        {
            get { return base.ETag; }
        }

        System.DateTime IResourceObject.Updated
        {
            get { return base.Updated; }
        }

        System.DateTime IResourceObject.Published
        {
            get { return base.Published; }
        }

        System.Guid IResourceObject.UUID
        {
            get { return base.UUID; }
        }

        System.Guid IUniqueObject.UUID
        {
            get { return base.UUID; }
        }

        #endregion
    }
}
