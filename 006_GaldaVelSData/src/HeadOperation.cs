/*
 * Base for HEAD operations: fixes the verb to HEAD and counts only 202 and 200 as success,
 * replacing the verb-based check in ResponseStatus.
 */
using System.Net;

namespace GaldaVel.SData
{
    /// <summary>
    /// The SData base HEAD operation.
    /// </summary>
    public abstract class HeadOperation : Operation
    {
        protected HeadOperation()
            : this(DefaultMediaType)
        {
        }

        protected HeadOperation(MediaType? requestContentType)
            : base(RequestVerb.HEAD, requestContentType)
        {
        }

        protected override bool OnIsStatusSuccessful()
        {
            return (StatusCode == HttpStatusCode.Accepted || StatusCode == HttpStatusCode.OK);
        }
    }
}
