// Stand-in for AuthLib's authentication provider: a plain stand-in of a sign-in service, which lets 011's
// provider run. It calls no network and asks no user: it hands out a new token and keeps it until Clear.
using System;

namespace AuthLib
{
    /// <summary>
    /// Signs in with the client id and scope that a subclass supplies, and keeps the token of the session.
    /// </summary>
    public abstract class BaseAuthenticationProvider
    {
        private string _token;

        protected BaseAuthenticationProvider()
        {
        }

        protected abstract string ClientID { get; }

        protected abstract string Scope { get; }

        protected abstract string SageIDStorage { get; }

        protected abstract StorageOverrideType RefreshTokenStorageOverrideType { get; }

        protected abstract StorageOverrideType ClientCredentialStorageOverrideType { get; }

        /// <summary>
        /// The session's token: a new one on the first call, the same one on later calls until <see cref="Clear"/>.
        /// </summary>
        public string Authorise()
        {
            if (_token == null)
                _token = Guid.NewGuid().ToString("N");
            return _token;
        }

        /// <summary>
        /// Forgets the session's token.
        /// </summary>
        public void Clear()
        {
            _token = null;
        }
    }
}
