/*
 * Holds the state every SData operation shares and the two-phase flow the client drives.
 * BuildRequest sets the verb and media-type headers. ProcessResponse records the status code, then
 * hands off to the override, which replaces ResponseContentType with the server's type and stores
 * the headers. Subclasses extend the two On hooks and decide success in OnIsStatusSuccessful.
 * Serialize and Deserialize pick the wire format from the content-type properties, so the values
 * these hold at each phase decide how bodies are written and read.
 */
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Threading;
using GaldaVel.SData.Properties;

namespace GaldaVel.SData
{
    public abstract class Operation
    {
        public const MediaType DefaultMediaType = MediaType.JSON;

        protected Operation(RequestVerb verb)
            : this(verb, DefaultMediaType)
        {
        }

        protected Operation(RequestVerb verb, MediaType? requestContentType)
        {
            Verb = verb;
            // Null becomes JSON, and the response type starts equal to it, so Deserialize has a
            // format even before a response has set one.
            RequestContentType = requestContentType ?? DefaultMediaType;
            ResponseContentType = RequestContentType;
        }

        public RequestVerb Verb { get; private set; }

        public MediaType? RequestContentType { get; set; }

        public MediaType? ResponseContentType { get; set; }

        public NameValueCollection ResponseHeaders { get; set; }

        public HttpStatusCode StatusCode { get; set; }

        internal void BuildRequest(IOperationBuilder builder, CancellationToken token)
        {
            OnBuildRequest(builder, token);
        }

        protected virtual void OnBuildRequest(IOperationBuilder builder, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
			
            builder.SetMethod(Verb);
            // RequestContentType has a public setter, so it can be null here, and then neither
            // Accept nor Content-Type is set; otherwise the same value feeds both headers.
            if (null != RequestContentType)
            {
                builder.SetAccept(MediaTypeNames.GetMediaType(RequestContentType.Value));
                builder.SetContentType(RequestContentType.Value);
            }
        }

        internal void ProcessResponse(IOperationResponse response, CancellationToken token)
        {
            // Stored before the hook so overrides and IsStatusSuccessful see the current status.
            StatusCode = response.StatusCode;
            OnProcessResponse(response, token);
        }

        protected virtual void OnProcessResponse(IOperationResponse response, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            ResponseContentType = new MediaType?(response.GetContentType());
            ResponseHeaders = response.GetResponseHeaders();
        }

        public bool IsStatusSuccessful()
        {
            return OnIsStatusSuccessful();
        }

        protected virtual bool OnIsStatusSuccessful()
        {
            return ResponseStatus.IsStatusSuccessful(Verb, StatusCode);
        }

        protected void Serialize(Stream stream, object value)
        {
            // Serialization uses RequestContentType so the body matches the Content-Type header;
            // ResponseContentType is used only when no request type is set.
            MediaSerializer.Serialize(stream, value, RequestContentType ?? ResponseContentType ?? DefaultMediaType);
        }

        protected T Deserialize<T>(Stream stream)
        {
            return MediaSerializer.Deserialize<T>(stream, ResponseContentType ?? DefaultMediaType);
        }
    }
}
