/*
 * Defines DELETE operations. The abstract base fixes the verb to DELETE and counts 200 and 204 as
 * success. The object variant keeps an SDataObjectT as Request, but builds the request through the
 * base Operation logic alone, so only the method and media-type headers are set and no body is
 * written.
 */
using System.Net;
using System.Threading;

namespace GaldaVel.SData
{
    /// <summary>
    /// The SData base DELETE operation.
    /// </summary>
    public abstract class DeleteOperation : Operation
    {
        /// <summary>
        /// Passing DefaultMediaType here gives the same result as passing null, since Operation
        /// falls back to JSON either way.
        /// </summary>
        protected DeleteOperation()
            : this(DefaultMediaType)
        {
        }

        protected DeleteOperation(MediaType? requestContentType)
            : base(RequestVerb.DELETE, requestContentType)
        {
        }

        protected override bool OnIsStatusSuccessful()
        {
			return (StatusCode == HttpStatusCode.OK || StatusCode == HttpStatusCode.NoContent);
        }
    }

    /// <summary>
    /// The SData DELETE operation for objects.
    /// </summary>
    /// <typeparam name="TPayload">The type of the payload.</typeparam>
    public class DeleteObjectOperation<TPayload> : DeleteOperation where TPayload : class, new()
    {
        public DeleteObjectOperation(SDataObjectT<TPayload> request)
        {
            Request = request;
        }

        public DeleteObjectOperation()
        {
        }

        public SDataObjectT<TPayload> Request { get; private set; }

        protected override void OnBuildRequest(IOperationBuilder builder, CancellationToken token)
        {
            base.OnBuildRequest(builder, token);
        }
    }
}
