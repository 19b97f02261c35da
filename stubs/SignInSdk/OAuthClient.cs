// Stand-in for the sign-in SDK's client: a plain stand-in of a sign-in service, which lets 004's
// AuthorisationManager run. It shows no user interface, persists nothing and signs in any non-blank scope.
using System;

namespace Sage.Authorisation.Client
{
    /// <summary>
    /// Signs an application in: a scope with at least one entry gets a new token valid for an hour; a blank scope is
    /// refused with <c>invalid_scope</c>.
    /// </summary>
    public class OAuthClient : IDisposable
    {
        public OAuthClient(string clientId)
        {
        }

        public bool SuppressRefreshTokenPersistence { private get; set; }

        public bool SuppressInteractive { private get; set; }

        public IAuthorisationResult Authorise(AuthorisationInfo info)
        {
            if (info == null || string.IsNullOrWhiteSpace(info.Scope))
                return new Result { Error = "invalid_scope" };

            return new Result { Success = true, AccessToken = Guid.NewGuid().ToString("N"), Expiry = DateTime.UtcNow.AddHours(1) };
        }

        public void Dispose()
        {
        }

        private sealed class Result : IAuthorisationResult
        {
            public string AccessToken { get; set; }

            public string AsyncCallId { get; set; }

            public string Error { get; set; }

            public DateTime Expiry { get; set; }

            public string State { get; set; }

            public bool Success { get; set; }
        }
    }
}
