using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GaldaVel.SData
{
    /// <summary>
    /// Media Type (or MIME Type) is an Internet standard that identifies the format of a file
    /// </summary>
    [DataContract]
    public enum MediaType
    {
        /// <summary>
        /// Plain text file
        /// </summary>
        [EnumMember, XmlEnum("text/plain")]
        Text,
        /// <summary>
        /// HTML file
        /// </summary>
        [EnumMember, XmlEnum("text/html")]
        Html,
        /// <summary>
        /// Atom file
        /// </summary>
        [EnumMember, XmlEnum("application/atom+xml")]
        Atom,
        /// <summary>
        /// Atom Entry file
        /// </summary>
        [EnumMember, XmlEnum("application/atom+xml;type=entry")]
        AtomEntry,
        /// <summary>
        /// RSS file
        /// </summary>
        [EnumMember, XmlEnum("application/rss+xml")]
        RSS,
        /// <summary>
        /// Xml file
        /// </summary>
        [EnumMember, XmlEnum("application/xml")]
        Xml,
        /// <summary>
        /// PNG image file
        /// </summary>
        [EnumMember, XmlEnum("image/png")]
        ImagePNG,
        /// <summary>
        /// JPG image file
        /// </summary>
        [EnumMember, XmlEnum("image/jpeg")]
        ImageJPEG,
        /// <summary>
        /// GIF image file
        /// </summary>
        [EnumMember, XmlEnum("image/gif")]
        ImageGIF,
        /// <summary>
        /// TIFF image file
        /// </summary>
        [EnumMember, XmlEnum("image/tiff")]
        ImageTIFF,
        /// <summary>
        /// BMP image file
        /// </summary>
        [EnumMember, XmlEnum("image/bmp")]
        ImageBMP,
        /// <summary>
        /// XSLT file
        /// </summary>
        [EnumMember, XmlEnum("application/xsl")]
        XSLT,
        /// <summary>
        /// CSS file
        /// </summary>
        [EnumMember, XmlEnum("text/css")]
        CSS,
        /// <summary>
        /// JSON file
        /// </summary>
        [EnumMember, XmlEnum("application/json")]
        JSON,
        /// <summary>
        /// Form
        /// </summary>
        [EnumMember, XmlEnum("application/x-www-form-urlencoded")]
        Form,
        /// <summary>
        /// Specifies user has no preferred file format
        /// </summary>
        [EnumMember, XmlEnum("none/none")]
        None,
        /// <summary>
        /// BSON file
        /// </summary>
        [EnumMember, XmlEnum("application/bson")]
        BSON,
        /// <summary>
        /// Multipart
        /// </summary>
        [EnumMember]
        Multipart,
        /// <summary>
        /// Multipart carries no XmlEnum, so XmlSerializer writes and reads it by its member name
        /// rather than by a media type string. JavaScript and PDF are listed after it, so adding
        /// entries before them would shift their underlying integer values.
        /// </summary>
        [EnumMember, XmlEnum("application/javascript")]
        JavaScript,
        /// <summary>
        /// The ordinal values of these members come from declaration order, so any code that stores
        /// or compares them as integers depends on new members being appended at the end.
        /// </summary>
        [EnumMember, XmlEnum("application/pdf")]
        PDF
    }

    /// <summary>
    /// Request Verb is one of the main HTTP methods used to perform operations on a resource
    /// </summary>
    public enum RequestVerb
    {
        /// <summary>
        /// Request all record data
        /// </summary>
        [XmlEnum("get")]
        GET,
        /// <summary>
        /// Update record data
        /// </summary>
        [XmlEnum("put")]
        PUT,
        /// <summary>
        /// Create a new record
        /// </summary>
        [XmlEnum("post")]
        POST,
        /// <summary>
        /// Delete a record
        /// </summary>
        [XmlEnum("delete")]
        DELETE,
        /// <summary>
        /// Used to retrieve meta data information
        /// </summary>
        [XmlEnum("head")]
        HEAD,
        /// <summary>
        /// Used to do partial updates to records
        /// </summary>
        [XmlEnum("patch")]
        PATCH
    }

    /// <summary>
    /// Severity values are ordered from least to most serious, from 0 to 4, so numeric comparisons
    /// such as "at least Error" stay meaningful only while that order holds. The XmlEnum names give
    /// the lower-case form that appears in serialized messages.
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// Message is informational only.
        /// No errors, informs of potential changes.
        /// </summary>
        [XmlEnum("info")]
        Info = 0,

        /// <summary>
        /// Successful, but customers should be aware of some issue with the request.
        /// For example could inform of conditions that may later failure the resource
        /// to be processed
        /// </summary>
        [XmlEnum("warning")]
        Warning = 1,

        /// <summary>
        /// Something has gone wrong. But subsequent attempts may succeed.
        /// For example, record lock
        /// </summary>
        [XmlEnum("transient")]
        Transient = 2,

        /// <summary>
        /// Resource has failed
        /// </summary>
        [XmlEnum("error")]
        Error = 3,

        /// <summary>
        /// Serious error. Could be a connection problem, or some other service request
        /// had failed
        /// </summary>
        [XmlEnum("fatal")]
        Fatal = 4,
    }
}
