using System.IO;
using System.Threading;

namespace GaldaVel.SData
{
    /// <summary>
    /// Performs a GET operation that returns a digest.
    /// </summary>
    public class GetDigestOperation : GetOperation
    {
        public GetDigestOperation()
        {
        }

        public GetDigestOperation(MediaType? responseContentType)
            : base(responseContentType)
        {
        }

        /// <summary>
        /// Gets the response digest.
        /// </summary>
        /// <value>The response.</value>
        public Digest Response { get; private set; }

        /// <summary>
        /// Called when process the response.
        /// </summary>
        /// <param name="response"></param>
        /// <param name="token"></param>
        protected override void OnProcessResponse(IOperationResponse response, CancellationToken token)
        {
            base.OnProcessResponse(response, token);

            // Deserialization is skipped only when the content type is explicitly None; a null
            // content type still deserializes.
            if (ResponseContentType == MediaType.None && ResponseContentType != null)
            {
                Response = null;
            }
            else
            {
                Response = Deserialize<Digest>(response.GetResponseStream());
            }
        }
    }

    /// <summary>
    /// Performs a GET operation that returns the response as text.
    /// </summary>
    public class GetTextOperation : GetOperation
    {
        /// <summary>
        /// A null content type is passed on to GetOperation.
        /// </summary>
        public GetTextOperation()
            : base(null)
        {
        }

        /// <summary>
        /// Gets the response text.
        /// </summary>
        /// <value>The response.</value>
        public string Response { get; private set; }

        /// <summary>
        /// Called when process the response.
        /// </summary>
        /// <param name="response"></param>
        /// <param name="token"></param>
        protected override void OnProcessResponse(IOperationResponse response, CancellationToken token)
        {
            base.OnProcessResponse(response, token);

            // Disposing the reader also disposes the shared response stream that Request caches.
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                Response = reader.ReadToEnd();
            }
        }
    }
}
