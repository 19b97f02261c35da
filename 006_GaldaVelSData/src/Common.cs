/*
 * Holds the string constants that name elements, attributes and members when SData objects are
 * written as Atom XML or as JSON. Nested static classes group them by format: ATOM holds local
 * names; HTTP, OpenSearch and SData hold namespace URIs with their prefixes; JSON holds the
 * $-prefixed member names. Serialization attributes on types such as PersistentObject, DigestEntry
 * and SDataLink refer to these constants, so changing a value changes the wire name of every
 * member that uses it.
 */
using System;

namespace GaldaVel.SData
{
  public class Common
  {
      /// <summary>
      /// These are local names only; the namespace is picked where a name is used, for example ETag
      /// goes into the HTTP namespace and UUID into the SData namespace on PersistentObject.
      /// </summary>
      public static class ATOM
      {
        /// <summary>
        /// The Atom namespace, used as the root namespace of PersistentObject and PersistentObjectT
        /// entries.
        /// </summary>
        public const string Namespace = "http://www.w3.org/2005/Atom";
        public const string Prefix = "atom";
        public const string FeedName = "feed";
        public const string IdName = "id";
        public const string TitleName = "title";
        public const string UpdatedName = "updated";
        public const string PublishedName = "published";
        public const string UrlName = "url";
        public const string LinksName = "link";
        public const string DeleteMissingName = "deleteMissing";
        public const string EntryName = "entry";
        public const string ETagName = "etag";
        public const string KeyName = "key";
        public const string UUIDName = "uuid";
        public const string LookupName = "lookup";
        public const string DescriptorName = "descriptor";
        public const string IsDeletedName = "isDeleted";
        public const string IndexName = "index";
        public const string PropertiesName = "properties";

        /// <summary>
        /// FeedLinkName is the XML root element of SDataLink, and UriName, LinkTypeName and
        /// MediaTypeName are the href, rel and type attributes it writes.
        /// </summary>
        public const string FeedLinkName = "FeedLink";
        public const string UriName = "href";
        public const string LinkTypeName = "rel";
        public const string MediaTypeName = "type";

        /// <summary>
        /// The Diagnoses class uses DiagnosesName as both its XML type name and root element name,
        /// placed in the SData namespace.
        /// </summary>
        public const string DiagnosesName = "diagnoses";
        public const string DiagnosisName = "diagnosis";
        public const string SeverityName = "severity";
        public const string SDataCodeName = "sdataCode";
        public const string ApplicationCodeName = "applicationCode";
        public const string MessageName = "message";
        public const string StackTraceName = "stackTrace";
        public const string PayloadPathName = "payloadPath";

        
        /// <summary>
        /// Each of these has a JSON counterpart spelled the same with a $ prefix, for example
        /// httpStatus here and $httpStatus in JSON.
        /// </summary>
        public const string HttpMethodName = "httpMethod";
        public const string HttpStatusCodeName = "httpStatus";
        public const string HttpMessageName = "httpMessage";
        public const string HttpLocationName = "location";
        public const string IfMatchName = "ifMatch";
        
        public const string Tracking = "tracking";
        public const string Phase = "phase";
        public const string PhaseDetail = "phaseDetail";
        public const string Progress = "progress";
        public const string ElapsedSeconds = "elapsedSeconds";
        public const string RemainingSeconds = "remainingSeconds";
        public const string PollingMillis = "pollingMillis";

        /// <summary>
        /// ATOM.Endpoint and JSON.EndPoint differ in their C# casing, but both values spell
        /// endPoint, the JSON one with a $ prefix.
        /// </summary>
        public const string Digest = "digest";
        public const string Endpoint = "endPoint";
        public const string Tick = "tick";
        public const string Stamp = "stamp";
        public const string Origin = "origin";
        public const string Entries = "entries";
        public const string ConflictPriority = "conflictPriority";
        public const string SyncState = "syncState";
      };
      
      /// <summary>
      /// Provides header constants via the HTTP protocol
      /// </summary>
      public static class HTTP
      {
        /// <summary>
        /// PersistentObject writes its etag element in this namespace rather than in the Atom one.
        /// </summary>
        public const string Namespace = "http://schemas.sage.com/sdata/http/2008/1";
        public const string Prefix = "http";
      };
      
      /// <summary>
      /// Provides constants for the JSON representation of SData
      /// </summary>
      public static class JSON
      {
        /// <summary>
        /// Every name here starts with $, and most pair with an ATOM name of the same word, for
        /// example url in XML becomes $url in JSON.
        /// </summary>
        public const string UrlName = "$url";
        public const string TitleName = "$title";
        public const string LinksName = "$links";
        public const string DiagnosesName = "$diagnoses";
        public const string ResourcesName = "$resources";
        public const string DeleteMissingName = "$deleteMissing";
        public const string Digest = "$digest";
        /// <summary>
        /// FeedUpdatedName and UpdatedName share the value $updated, so feeds and entries use one
        /// member name for their update time.
        /// </summary>
        public const string FeedUpdatedName = "$updated";
        public const string ETagName = "$etag";
        public const string UpdatedName = "$updated";
        public const string PublishedName = "$published";
        public const string KeyName = "$key";
        public const string UUIDName = "$uuid";
        public const string LookupName = "$lookup";
        public const string DescriptorName = "$title"; //using JSON.TitleName for now instead of $descriptor
        public const string IsDeletedName = "$isDeleted";
        public const string IndexName = "$index";
        public const string PropertiesName = "$properties";

        public const string SyncState = "$syncState";
        
        public const string HttpMethodName = "$httpMethod";
        public const string HttpStatusCodeName = "$httpStatus";
        public const string HttpMessageName = "$httpMessage";
        public const string HttpLocationName = "$location";
        public const string IfMatchName = "$ifMatch";

        public const string EndPoint = "$endPoint";
        public const string Tick = "$tick";
        public const string Stamp = "$stamp";
        public const string Origin = "$origin";
        public const string Entries = "$entries";
        public const string ConflictPriority = "$conflictPriority";

      }

      /// <summary>
      /// Provides constants for OpenSearch
      /// </summary>
      public static class OpenSearch
      {
        public const string Namespace = "http://a9.com/-/spec/opensearch/1.1/";
        public const string Prefix = "opensearch";
      }
      
      /// <summary>
      /// Provides constants for general SData XML	
      /// </summary>
      public static class SData
      {
        /// <summary>
        /// Namespace of the payload element and uuid attribute on PersistentObject entries, and of
        /// the Diagnoses root element.
        /// </summary>
        public const string Namespace = "http://schemas.sage.com/sdata/2008/1";
        public const string Prefix = "sdata";
        public const string PayloadName = "payload";
      }
  }
}
