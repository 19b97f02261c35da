/*
 * Defines GET operations that fetch a single SData object or a collection. The base class fixes
 * the verb and counts 202, 200 and 304 as success. Operation.ProcessResponse records the status
 * first. Each subclass then lets the base adopt the response's own content type and headers, and
 * deserializes the body in that type into Response. Response stays null when the server reports
 * MediaType.None.
 */
using System.Net;
using System.Threading;

namespace GaldaVel.SData
{
    public abstract class GetOperation : Operation
    {
        protected GetOperation()
            : this(DefaultMediaType)
        {
        }

        /// <summary>
        /// The value is named for the response, but it lands in Operation's request-content-type
        /// slot. So it also drives the Accept and Content-Type headers and seeds
        /// ResponseContentType until a response arrives; null becomes JSON.
        /// </summary>
        protected GetOperation(MediaType? responseContentType)
            : base(RequestVerb.GET, responseContentType)
        {
        }

        protected override bool OnIsStatusSuccessful()
        {
            return (StatusCode == HttpStatusCode.Accepted || StatusCode == HttpStatusCode.OK || StatusCode == HttpStatusCode.NotModified);
        }
    }

    public class GetObjectOperation<TPayload> : GetOperation where TPayload : class, new()
    {
        public GetObjectOperation()
            : this(null)
        {
        }

        public GetObjectOperation(MediaType? responseContentType)
            : base(responseContentType)
        {
        }

        public SDataObjectT<TPayload> Response { get; private set; }

        protected override void OnProcessResponse(IOperationResponse response, CancellationToken token)
        {
            base.OnProcessResponse(response, token);

            // Runs after the base call, so it tests the type the server reported, not the one
            // requested; the response stream is not read in this case.
            if (ResponseContentType == MediaType.None && ResponseContentType != null)
            {
                Response = null;
                return;
            }

            Response = Deserialize<SDataObjectT<TPayload>>(response.GetResponseStream());
        }
    }

    public class GetObjectsOperation<TPayload> : GetOperation where TPayload : class, new()
    {
        public GetObjectsOperation()
            : this(null)
        {
        }

        public GetObjectsOperation(MediaType? responseContentType)
            : base(responseContentType)
        {
        }

        public SDataObjectCollection<TPayload> Response { get; private set; }

        protected override void OnProcessResponse(IOperationResponse response, CancellationToken token)
        {
            base.OnProcessResponse(response, token);

            if (ResponseContentType == MediaType.None && ResponseContentType != null)
            {
                Response = null;
                return;
            }

            Response = Deserialize<SDataObjectCollection<TPayload>>(response.GetResponseStream());
        }
    }
}
