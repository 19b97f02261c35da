/*
 * Defines POST operations; the base fixes the verb and counts 201 and 200 as success. The
 * single-object variant sends and receives SDataObjectT<TPayload>. The collection variant sends a
 * TCollection and reads the reply back as the same TCollection type. Both write the request body
 * in the request content type after the base has set the method and headers. After the base
 * response step, both deserialize the body in the server-reported type, leaving Response null when
 * that type is MediaType.None.
 */
using System.Net;
using System.Threading;

namespace GaldaVel.SData
{
    /// <summary>
    /// The SData base POST operation.
    /// </summary>
    public abstract class PostOperation : Operation
    {
        protected PostOperation()
            : this(DefaultMediaType)
        {
        }

        protected PostOperation(MediaType? requestContentType)
            : base(RequestVerb.POST, requestContentType)
        {
        }

        protected override bool OnIsStatusSuccessful()
        {
            return (StatusCode == HttpStatusCode.Created || StatusCode == HttpStatusCode.OK);
        }
    }

    /// <summary>
    /// The SData POST operation for objects.
    /// </summary>
    /// <typeparam name="TPayload">The type of the payload.</typeparam>
    public class PostObjectOperation<TPayload> : PostOperation where TPayload : class, new()
    {
        /// <summary>
        /// A null media type means JSON, through Operation's constructor.
        /// </summary>
        public PostObjectOperation(SDataObjectT<TPayload> request)
            : this(request, null)
        {
        }

        public PostObjectOperation(SDataObjectT<TPayload> request, MediaType? requestContentType)
            : base(requestContentType)
        {
            Request = request;
        }

        public SDataObjectT<TPayload> Request { get; private set; }

        public SDataObjectT<TPayload> Response { get; private set; }

        protected override void OnBuildRequest(IOperationBuilder builder, CancellationToken token)
        {
            // Must precede GetRequestStream so cancellation is checked and the headers are set
            // before the body is written.
            base.OnBuildRequest(builder, token);

            System.IO.Stream stream = builder.GetRequestStream();

            Serialize(stream, Request);
        }

        protected override void OnProcessResponse(IOperationResponse response, CancellationToken token)
        {
            base.OnProcessResponse(response, token);

            // Tests the type taken from the response in base.OnProcessResponse; in this case the
            // response stream is not read.
            if (ResponseContentType == MediaType.None && ResponseContentType != null)
            {
                Response = null;
                return;
            }

            Response = Deserialize<SDataObjectT<TPayload>>(response.GetResponseStream());
        }
    }

    /// <summary>
    /// The SData POST operation for objects.
    /// </summary>
    /// <typeparam name="TCollection">The collection type.</typeparam>
    /// <typeparam name="TPayload">The type of the payload.</typeparam>
    public class PostObjectsOperation<TCollection, TPayload> : PostOperation
        where TCollection : SDataObjectCollection<TPayload> 
        where TPayload : class, new()
    {
        /// <summary>
        /// There is no media-type overload here, so this operation uses JSON unless
        /// RequestContentType is changed afterwards through its public setter.
        /// </summary>
        public PostObjectsOperation(TCollection request)
        {
            Request = request;
        }

        public TCollection Request { get; private set; }

        public TCollection Response { get; private set; }

        protected override void OnBuildRequest(IOperationBuilder builder, CancellationToken token)
        {
            base.OnBuildRequest(builder, token);

            System.IO.Stream stream = builder.GetRequestStream();

            Serialize(stream, Request);
        }

        protected override void OnProcessResponse(IOperationResponse response, CancellationToken token)
        {
            base.OnProcessResponse(response, token);

            if (ResponseContentType == MediaType.None && ResponseContentType != null)
            {
                Response = null;
                return;
            }

            Response = Deserialize<TCollection>(response.GetResponseStream());
        }
    }
}
