/*
 * One diagnosis record that can be serialised in binary ([Serializable]), by data contract or as
 * XML, with every element name taken from a Common.ATOM constant in the SData namespace.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GaldaVel.SData
{
    /// <summary>
    /// One problem found with a request or its data: how bad it is, its SData and application codes, the message,
    /// and where it happened.
    /// </summary>
    [Serializable]
    [DataContract]
    [XmlType(Common.ATOM.DiagnosisName, Namespace = Common.SData.Namespace)]
    public class Diagnosis
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create the object before it fills
        /// the properties.
        /// </summary>
        public Diagnosis()
        {
        }

        /// <summary>
        /// Leaves ApplicationCode, StackTrace and PayloadPath null.
        /// </summary>
        public Diagnosis(Severity severity, string message, DiagnosisCode sdataCode)
            : this(severity, message, sdataCode, null, null, null)
        {
        }

        /// <summary>
        /// Stores each argument as given, nulls included; nothing is checked.
        /// </summary>
        public Diagnosis(Severity severity, string message, DiagnosisCode sdataCode, string applicationCode, string stackTrace, string payloadPath)
        {
            this.Severity = severity;
            this.Message = message;
            this.SDataCode = sdataCode;
            this.ApplicationCode = applicationCode;
            this.StackTrace = stackTrace;
            this.PayloadPath = payloadPath;
        }

        /// <summary>
        /// DataMember and XmlElement take the same Common.ATOM constant here, so the data-contract
        /// and XML forms use one name per field.
        /// </summary>
        [DataMember(Name = Common.ATOM.SeverityName)]
        [XmlElement(Common.ATOM.SeverityName)]
        public Severity Severity { get; set; }

        [DataMember(Name = Common.ATOM.SDataCodeName)]
        [XmlElement(Common.ATOM.SDataCodeName)]
        public DiagnosisCode SDataCode { get; set; }

        [DataMember(Name = Common.ATOM.ApplicationCodeName)]
        [XmlElement(Common.ATOM.ApplicationCodeName)]
        public string ApplicationCode { get; set; }

        [DataMember(Name = Common.ATOM.MessageName)]
        [XmlElement(Common.ATOM.MessageName)]
        public string Message { get; set; }

        [DataMember(Name = Common.ATOM.StackTraceName)]
        [XmlElement(Common.ATOM.StackTraceName)]
        public string StackTrace { get; set; }

        [DataMember(Name = Common.ATOM.PayloadPathName)]
        [XmlElement(Common.ATOM.PayloadPathName)]
        public string PayloadPath { get; set; }
    }
}
