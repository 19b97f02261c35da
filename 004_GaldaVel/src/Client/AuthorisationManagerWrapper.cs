using System;
using Sage.Authorisation;
using Sage.Authorisation.Client;

namespace GaldaVel.Client {
    /// <summary>
    /// Provides a serializable version of the authorisation manager for use with the client
    /// </summary>
    [Serializable]
    internal class AuthorisationManagerWrapper : IDisposable {

        /// <summary>
        /// A wrapper around the authorisation result that can be used with app domains
        /// </summary>
        [Serializable]
        public class AuthorisationResultWrapper : IAuthorisationResult {

            /// <summary>
            /// The access token
            /// </summary>
            public string AccessToken { get; set; }

            /// <summary>
            /// The async correlation id
            /// </summary>
            public string AsyncCallId { get; set; }

            /// <summary>
            /// The error if unsuccessful
            /// </summary>
            public string Error { get; set; }

            /// <summary>
            /// The token expiration date
            /// </summary>
            public DateTime Expiry { get; set; }

            /// <summary>
            /// The state
            /// </summary>
            public string State { get; set; }

            /// <summary>
            /// A value indicating whether the request was successful
            /// </summary>
            public bool Success { get; set; }
        }

        /// <summary>
        /// A constant string name for a stored result
        /// </summary>
        public const string ResultAppDomainDataName = "AuthorisationResult";

        /// <summary>
        /// The default response type
        /// </summary>
        private const string DefaultResponseType = "code";

        /// <summary>
        /// The client
        /// </summary>
        [NonSerialized]
        private OAuthClient _client;

        /// <summary>
        /// Gets or sets the client id.
        /// </summary>
        /// <value>
        /// The client id.
        /// </value>
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the scope.
        /// </summary>
        /// <value>
        /// The scope.
        /// </value>
        public string Scope { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [suppress interactive].
        /// </summary>
        /// <value>
        /// <c>true</c> if [suppress interactive]; otherwise, <c>false</c>.
        /// </value>
        public bool SuppressInteractive { get; set; }

        /// <summary>
        /// Called when the wrapper is being unpacked on the other side of the app domain.
        /// Begins authorisation.
        /// </summary>
        public void BeginAuthorisation() {
            // _client is [NonSerialized], so it is always null after the wrapper crosses into this
            // domain. It must be created here.
            if (null == _client) {
                _client = new OAuthClient(ClientId);
            }
            // The client does not persist a refresh token from this run.
            _client.SuppressRefreshTokenPersistence = true;
            // Copied from the serialized property because the client was built on this side.
            _client.SuppressInteractive = SuppressInteractive;

            var info = new AuthorisationInfo {Scope = Scope, ResponseType = DefaultResponseType};
            // The returned result cannot cross domains, so its fields are copied into
            // AuthorisationResultWrapper below.
            var result = _client.Authorise(info);

            //serialize data to main app domain
            IAuthorisationResult resultToSerialize = new AuthorisationResultWrapper {
                AccessToken = result.AccessToken,
                AsyncCallId = result.AsyncCallId,
                Error = result.Error,
                Expiry = result.Expiry,
                State = result.State,
                Success = result.Success
            };
            // The wrapper type is [Serializable], so the main domain can read it by value with
            // GetData under the same ResultAppDomainDataName. This call replaces any result stored
            // earlier in this domain.
            AppDomain.CurrentDomain.SetData(ResultAppDomainDataName, resultToSerialize);
        }

        /// <summary>
        /// Implementation of IDisposable
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Releases unmanaged and - optionally - managed resources</summary>
        /// <param name="disposing">
        /// Whether explicitly being disposed. False if inside the finaliser. Implementors
        /// should ensure managed references are released if <paramref name="disposing"/> is <c>true</c>.
        /// Clients are recommended to call <see cref="Dispose()"/> instead of calling this method directly.
        /// </param>
        protected virtual void Dispose(bool disposing) {
            // When called from a finaliser (disposing false), the client is left alone. Nulling it
            // makes a second Dispose a no-op.
            if (disposing && _client != null) {
                _client.Dispose();
                _client = null;
            }
        }
    }
}
