/*
 * Defines PATCH operations. The base fixes the verb and counts 202 and 200 as success. The object
 * variant sends a dictionary of field values rather than a whole SDataObjectT, writing it in the
 * request content type after the base has set the headers. It reads the reply as an
 * SDataObjectT<TPayload> in the content type the server reported, or leaves Response null when
 * that type is MediaType.None.
 */
using System.Net;
using System.Threading;

namespace GaldaVel.SData
{
    /// <summary>
    /// The SData base PATCH operation.
    /// </summary>
    public abstract class PatchOperation : Operation
    {
        protected PatchOperation()
            : this(DefaultMediaType)
        {
        }

        protected PatchOperation(MediaType? requestContentType)
            : base(RequestVerb.PATCH, requestContentType)
        {
        }

        protected override bool OnIsStatusSuccessful()
        {
            return (StatusCode == HttpStatusCode.Accepted || StatusCode == HttpStatusCode.OK);
        }
    }

    /// <summary>
    /// The SData PATCH operation for objects.
    /// </summary>
    /// <typeparam name="TPayload">The type of the payload.</typeparam>
    public class PatchObjectOperation<TPayload> : PatchOperation where TPayload : class, new()
    {
        /// <summary>
        /// A null media type falls through to Operation, which uses JSON.
        /// </summary>
        public PatchObjectOperation(System.Collections.Generic.IDictionary<string, object> requestValues)
            : this(requestValues, null)
        {
        }

        public PatchObjectOperation(System.Collections.Generic.IDictionary<string, object> requestValues, MediaType? requestContentType)
            : base(requestContentType)
        {
            RequestValues = requestValues;
        }

        public System.Collections.Generic.IDictionary<string, object> RequestValues { get; private set; }

        public SDataObjectT<TPayload> Response { get; private set; }

        protected override void OnBuildRequest(IOperationBuilder builder, CancellationToken token)
        {
            // Runs first so cancellation is checked, and the method and headers are set, before
            // the body stream is opened and written.
            base.OnBuildRequest(builder, token);

            System.IO.Stream stream = builder.GetRequestStream();

            Serialize(stream, RequestValues);
        }

        protected override void OnProcessResponse(IOperationResponse response, CancellationToken token)
        {
            base.OnProcessResponse(response, token);

            if (ResponseContentType == MediaType.None && ResponseContentType != null)
            {
                Response = null;
                return;
            }

            Response = Deserialize<SDataObjectT<TPayload>>(response.GetResponseStream());
        }
    }
}
