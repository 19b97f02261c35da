// Stand-in for AuthLib's authentication provider: a plain stand-in of a sign-in service, which lets 011's
// provider run. It calls no network and asks no user: it reads the client id and scope, refuses a blank one,
// and hands out a new token that it keeps until Clear.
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
        /// The subclass's client id and scope are read on every call; a blank one is refused.
        /// </summary>
        public string Authorise()
        {
            if (string.IsNullOrWhiteSpace(ClientID) || string.IsNullOrWhiteSpace(Scope))
                throw new InvalidOperationException("A client id and a scope are needed to sign in.");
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
