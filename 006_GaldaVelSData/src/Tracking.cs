/*
 * Progress report for a long-running operation, readable and writable by XmlSerializer under a
 * fixed namespace, by data-contract serialization, and by formatters that honour [Serializable].
 */
#region Using
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
#endregion

namespace GaldaVel.SData {
    [Serializable]
    [DataContract]
    [XmlRoot("tracking", Namespace = "http://schemas.sage.com/sdata/2008/1")]
    public class Tracking {
        #region Properties
        [DataMember]
        [XmlElement("phase", Namespace = "http://schemas.sage.com/sdata/2008/1")]
        public string Phase { get; set; }
        
        [DataMember]
        [XmlElement("phaseDetail", Namespace = "http://schemas.sage.com/sdata/2008/1")]
        public string PhaseDetail { get; set; }

        /// <summary>
        /// Progress and the two second counts are decimals, so fractional values survive; nothing
        /// here checks their range or that elapsed and remaining agree.
        /// </summary>
        [DataMember]
        [XmlElement("progress", Namespace = "http://schemas.sage.com/sdata/2008/1")]
        public decimal Progress { get; set; }

        [DataMember]
        [XmlElement("elapsedSeconds", Namespace = "http://schemas.sage.com/sdata/2008/1")]
        public decimal ElapsedSeconds { get; set; }

        [DataMember]
        [XmlElement("remainingSeconds", Namespace = "http://schemas.sage.com/sdata/2008/1")]
        public decimal RemainingSeconds { get; set; }

        /// <summary>
        /// An int count of milliseconds, unlike the decimal second fields above.
        /// </summary>
        [DataMember]
        [XmlElement("pollingMillis", Namespace = "http://schemas.sage.com/sdata/2008/1")]
        public int PollingMillis { get; set; }
        #endregion
    }
}
