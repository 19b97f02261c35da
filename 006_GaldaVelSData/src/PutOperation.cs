/*
 * Defines PUT operations. The base fixes the verb and counts 200 and 204 as success, and the
 * object variant sends an SDataObjectT<TPayload>. It serializes Request in the request content
 * type once the base has set the method and headers. After the base stores the server's content
 * type and headers, it deserializes the reply into Response, leaving Response null when the server
 * reports MediaType.None.
 */
using System.Net;
using System.Threading;

namespace GaldaVel.SData
{
    /// <summary>
    /// The SData base PUT operation.
    /// </summary>
    public abstract class PutOperation : Operation
    {
        protected PutOperation()
            : this(DefaultMediaType)
        {
        }

        protected PutOperation(MediaType? requestContentType)
            : base(RequestVerb.PUT, requestContentType)
        {
        }

        protected override bool OnIsStatusSuccessful()
        {
            return (StatusCode == HttpStatusCode.OK || StatusCode == HttpStatusCode.NoContent);
        }
    }

    /// <summary>
    /// The SData PUT operation for objects.
    /// </summary>
    /// <typeparam name="TPayload">The type of the payload.</typeparam>
    public class PutObjectOperation<TPayload> : PutOperation where TPayload : class, new()
    {
        /// <summary>
        /// Passes null, which Operation turns into JSON.
        /// </summary>
        public PutObjectOperation(SDataObjectT<TPayload> request)
            : this(request, null)
        {
        }

        public PutObjectOperation(SDataObjectT<TPayload> request, MediaType? requestContentType)
            :base(requestContentType)
        {
            Request = request;
        }

        public SDataObjectT<TPayload> Request { get; private set; }

        public SDataObjectT<TPayload> Response { get; private set; }

        protected override void OnBuildRequest(IOperationBuilder builder, CancellationToken token)
        {
            base.OnBuildRequest(builder, token);

            System.IO.Stream stream = builder.GetRequestStream();

            Serialize(stream, Request);
        }

        protected override void OnProcessResponse(IOperationResponse response, CancellationToken token)
        {
            base.OnProcessResponse(response, token);

            // Only the content type is checked here, so a 204 reply still goes on to
            // deserialization unless its reported type is MediaType.None.
            if (ResponseContentType == MediaType.None && ResponseContentType != null)
            {
                Response = null;
                return;
            }

            Response = Deserialize<SDataObjectT<TPayload>>(response.GetResponseStream());
        }
    }
}
