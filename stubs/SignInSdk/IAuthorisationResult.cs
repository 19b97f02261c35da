// Stand-in for the sign-in SDK's authorisation result (a sign-in service is not rebuilt here): the members that
// 004's AuthorisationManager reads.
using System;

namespace Sage.Authorisation.Client
{
    /// <summary>
    /// The outcome of a sign-in: a token and its expiry, or an error.
    /// </summary>
    public interface IAuthorisationResult
    {
        string AccessToken { get; }

        string AsyncCallId { get; }

        string Error { get; }

        DateTime Expiry { get; }

        string State { get; }

        bool Success { get; }
    }
}
