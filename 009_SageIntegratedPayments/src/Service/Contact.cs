/*
 * Serializable contact record holding a person's title, name parts, suffix, job title, three phone
 * numbers, e-mail and description, each a plain data member with no hashing, persistence base or
 * logic of its own.
 */
using System.Runtime.Serialization;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service
{
    [DataContract]
    public class Contact : IContact
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string MiddleName { get; set; }

        [DataMember]
        public string FamilyName { get; set; }

        [DataMember]
        public string Suffix { get; set; }

        [DataMember]
        public string JobTitle { get; set; }

        [DataMember]
        public string Telephone { get; set; }

        [DataMember]
        public string Mobile { get; set; }

        [DataMember]
        public string Telephone2 { get; set; }

        [DataMember]
        public string EMail { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
