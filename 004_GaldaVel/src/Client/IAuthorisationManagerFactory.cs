using System.Runtime.InteropServices;

namespace GaldaVel.Client
{
    /// <summary>
    /// Exposed to COM under this fixed Guid. Changing the Guid or this signature breaks existing
    /// COM clients.
    /// </summary>
    [Guid("872DBC4C-523E-4FDF-92B3-A340D0553832")]
    [ComVisible(true)]
    public interface IAuthorisationManagerFactory
    {
        /// <summary> Get an Authorisation Manager with the provided settings each
        ///           manager must have a unique client ID so that users can revoke
        ///           access for a client when they suspect abuse </summary>
        /// <param name='clientId'>Unique identifier for the authorisation manager instance</param>
        /// <param name='scope'>Space seperated authorisation scopes that will be requested from the user</param>
        IAuthorisationManager GetAuthorisationManager(string clientId, string scope);
    }
}
