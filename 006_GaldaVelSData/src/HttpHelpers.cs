/*
 * Holds constants and small formatters for building HTTP requests: multipart content types, part
 * header lines, verb names and header names. Each Format method fills the single {0} placeholder
 * of its matching constant through string.Format. Verbs also maps RequestVerb values to their
 * method strings through a table filled once in its static constructor.
 */
using System;

namespace GaldaVel.SData
{
  /// <summary>
  /// Useful constants for forming or parsing HTTP request messages
  /// </summary>
  public static class HttpHelpers
  {
    /// <summary>
    /// Evaluates to 600000 at compile time.
    /// </summary>
    public const int DefaultTimeout = 10 * 60 * 1000;

    public static class MultiPart
    {
      /// <summary>
      /// The boundary goes in unquoted here, so FormatMultiPartMixed("b1") gives multipart/mixed;
      /// boundary=b1, while ContentTypeMixed puts it in quotes.
      /// </summary>
      public const string MultiPartFormData = "multipart/form-data; boundary={0}";
      public const string MultiPartMixed = "multipart/mixed; boundary={0}";

      public static string FormatMultiPartFormData(string boundary)
      {
        return string.Format(MultiPartFormData, boundary);
      }

      public static string FormatMultiPartMixed(string boundary)
      {
        return string.Format(MultiPartMixed, boundary);
      }
    }
    
    public static class Content
    {
      public const string ContentDispositionFormData = "Content-Disposition: form-data; name=\"{0}\"";
      public const string ContentTypeMixed = "Content-Type: multipart/mixed; boundary=\"{0}\"";
      public const string ContentType = "Content-Type: {0}";
      /// <summary>
      /// FormatContentLength(512) gives Content-Length: 512; none of these header strings include a
      /// line ending.
      /// </summary>
      public const string ContentLength = "Content-Length: {0}";

      public static string FormatContentDispositionFormData(string name)
      {
        return string.Format(ContentDispositionFormData, name);
      }

      public static string FormatContentTypeMixed(string boundary)
      {
        return string.Format(ContentTypeMixed, boundary);
      }

      public static string FormatContentType(string type)
      {
        return string.Format(ContentType, type);
      }

      public static string FormatContentLength(long length)
      {
        return string.Format(ContentLength, length);
      }

    }

    public static class Verbs
    {

      public const string GET     = "GET";
      public const string PUT     = "PUT";
      public const string POST    = "POST";
      public const string DELETE  = "DELETE";
      public const string HEAD    = "HEAD";
      public const string PATCH = "PATCH";
      
      private static System.Collections.Generic.IDictionary<RequestVerb, string> _oVerbToName;

      static Verbs()
      {
        _oVerbToName = new System.Collections.Generic.Dictionary<RequestVerb, string>();

        _oVerbToName[RequestVerb.POST] = POST;
        _oVerbToName[RequestVerb.GET] = GET;
        _oVerbToName[RequestVerb.PUT] = PUT;
        _oVerbToName[RequestVerb.DELETE] = DELETE;
        _oVerbToName[RequestVerb.HEAD] = HEAD;
        _oVerbToName[RequestVerb.PATCH] = PATCH;
      }
      
      /// <summary>
      /// Converts the <see cref="RequestVerb"/> to its http verb form
      /// </summary>
      public static string GetVerbName(RequestVerb verb)
      {
        // A RequestVerb value not added in the static constructor makes the dictionary indexer
        // throw KeyNotFoundException.
        return _oVerbToName[verb];
      }
    }
    
    public static class Headers
    {
      public const string HttpRequestHeaderETag = "ETag";
      public const string HttpRequestHeaderLocation = "Location";
    }
  }
}
