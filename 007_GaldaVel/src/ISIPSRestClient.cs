/*
 * Settable REST request description (method, bearer token, endpoint, body, media type, RestSharp
 * format, parameters, retry policy), with Request returning an IResponseWrapper and Authenticate
 * returning a token.
 */
using System.Collections.Generic;
using Microsoft.Practices.TransientFaultHandling;
using RestSharp;

namespace GaldaVel
{
    public interface ISIPSRestClient
    {
        Method HTTPMethod { get; set; }

        string BearerToken { get; set; }

        string Endpoint { get; set; }

        string Content { get; set; }

        string MediaType { get; set; }

        DataFormat DataFormat { get; set; }

        List<Parameter> Parameters { get; set; }

        RetryPolicy Policy { get; set; }


        IAccessToken Authenticate(IAuthentication auth);

        IResponseWrapper Request();
    }
}
