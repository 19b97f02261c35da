using System;
using System.Net;
using System.Text;
using System.Runtime.Serialization;
using GaldaVel.Diagnostics;

namespace GaldaVel.SData
{
  using GaldaVel.SData.Properties;
    
  /// <summary>
  /// Carries the diagnoses and the HTTP status to report. GetObjectData writes both and the
  /// serialization constructor reads them back, so they survive serialization of the exception.
  /// </summary>
  [Serializable]
  public class DiagnosesException : Exception
  {
    private Diagnoses _diagnoses;
    private HttpStatusCode _httpStatusCode;
    /// <summary>
    /// These keys must match in GetObjectData and in the serialization constructor. Renaming one
    /// breaks reading exceptions written under the other name.
    /// </summary>
    private string DiagnosesKey = "Diagnoses";
    private string HttpStatusCodeKey = "HttpStatusCode";

    /// <summary>
    /// Initializes a new instance of the <see cref="DiagnosesException"/> class.
    /// </summary>
    /// <param name="diagnoses">The diagnoses that have been identified with the data</param>
    /// <param name="httpStatusCode">The http statis code that should be reported</param>
    public DiagnosesException(Diagnoses diagnoses, HttpStatusCode httpStatusCode)
        : base(DiagnosesToMessage(diagnoses, httpStatusCode))
    {
      // The message is built from the diagnoses passed in. A null or empty list still gives the
      // resource text with the status code.
      this._diagnoses = diagnoses;
      this._httpStatusCode = httpStatusCode;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DiagnosesException"/> class.
    /// </summary>
    public DiagnosesException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        this._diagnoses = (Diagnoses)info.GetValue(DiagnosesKey, typeof(Diagnoses));
        this._httpStatusCode = (HttpStatusCode)info.GetValue(HttpStatusCodeKey, typeof(HttpStatusCode));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DiagnosesException"/> class
    /// </summary>
    /// <param name="severity">the severity of the issue</param>
    /// <param name="message">the messaage to include in the response</param>
    /// <param name="sdataCode">the unified code that identifies the issue</param>
    /// <param name="applicationCode">any application specific code that may be useful</param>
    /// <param name="stackTrace">the debug stack trace at the point where the issue occured</param>
    /// <param name="payloadPath">the path within the payload</param>
    /// <param name="httpStatusCode">The http statis code that should be reported</param>
    public DiagnosesException(Severity severity, string message, DiagnosisCode sdataCode, string applicationCode, string stackTrace, string payloadPath, HttpStatusCode httpStatusCode)
      : this(GetSingleDiagnoses(severity, message, sdataCode, applicationCode, stackTrace, payloadPath), httpStatusCode)
    {
        
    }

    /// <summary>
    /// The message becomes both the exception message and a single Error diagnosis with code
    /// ApplicationDiagnosis, so Diagnoses is never null here.
    /// </summary>
    public DiagnosesException(string message, HttpStatusCode httpStatusCode)
      : base(message)
    {
      this._diagnoses = GetSingleDiagnoses(Severity.Error, message, DiagnosisCode.ApplicationDiagnosis, null, null, null);
      this._httpStatusCode = httpStatusCode;
    }

    private static Diagnoses GetSingleDiagnoses(Severity severity, string message, DiagnosisCode sdataCode, string applicationCode, string stackTrace, string payloadPath)
    {
      var singleDiagnosis = new Diagnosis(severity, message, sdataCode, applicationCode, stackTrace, payloadPath);
      return new Diagnoses() { singleDiagnosis };
    }

    /// <summary>
    /// The set of diagnoses that have been identified with the data
    /// </summary>
    public Diagnoses Diagnoses
    {
      get { return _diagnoses; }
    }

    /// <summary>
    ///  The http statis code that should be reported
    /// </summary>
    public HttpStatusCode HttpStatusCode
    {
        get { return this._httpStatusCode; }
    }

    /// <summary>
    /// When overridden in a derived class, sets the System.Runtime.Serialization.
    /// SerializationInfo with information about the exception.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Base data is written first, so the message and inner exception are kept along with the
        // two extra values.
        base.GetObjectData(info, context);
        
        info.AddValue(DiagnosesKey, this._diagnoses);
        info.AddValue(HttpStatusCodeKey, this._httpStatusCode);
    }

    /// <summary>
    /// Shows only the first diagnosis's message and falls back to Message when there are none.
    /// </summary>
    public override string ToString()
    {
      if (Diagnoses == null || Diagnoses.Count == 0)
      {
        return string.Format("DiagnosesException: {0}", Message);
      }

      return string.Format("DiagnosesException: {0}", Diagnoses[0].Message);
    }

    /// <summary>
    /// Converts the diagnoses to a reviewable message string
    /// </summary>
    private static string DiagnosesToMessage( Diagnoses diagnoses, HttpStatusCode httpStatusCode )
    {
      // For example, BadRequest with two diagnoses gives "(StatusCode=BadRequest), (0) first" and
      // then "(1) second", each followed by a line break. The status is shown by its enum name.
      if ( diagnoses != null && diagnoses.Count > 0 )
      {
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat( "(StatusCode={0}), ", httpStatusCode );

        int index = 0;
        foreach ( Diagnosis diagnosis in diagnoses )
        {
          builder.AppendFormat( "({0}) {1}", index++, diagnosis.Message );
          builder.AppendLine();
        }

        return builder.ToString();
      }

      return string.Format( Resources.DiagnosesExceptionThrown, httpStatusCode );
    }

    public static void ThrowNotImplementedError()
    {
      // Results in status 501, with the NotImplemented resource text as the only diagnosis.
      throw new DiagnosesException( Resources.NotImplemented, HttpStatusCode.NotImplemented );
    }
  }
}
