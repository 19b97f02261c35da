/*
 * Result of a request: response body text, HTTP status, and any exception or error message.
 */
using System.Net;

namespace GaldaVel
{
    public interface IResponseWrapper
    {
        string ResponseData { get; }

        HttpStatusCode Status { get; }

        System.Exception Exception { get; }

        string ErrorMessage { get; }
    }
}
