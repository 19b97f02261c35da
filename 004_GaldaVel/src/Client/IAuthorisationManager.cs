using Sage.Authorisation.Client;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GaldaVel.Client
{
    /// <summary>
    /// The fixed Guid is the identity COM clients bind to. Changing it, or reordering members,
    /// breaks callers already built against this interface.
    /// </summary>
    [Guid("7A725CD6-3BF1-4A1A-AA16-9EF3A9A7365A")]
    [ComVisible(true)]
    public interface IAuthorisationManager
    {
        /// <summary> The AuthorisationResult from the 
        /// manager's BeginAuthorisation </summary>
        IAuthorisationResult AuthorisationResult { get; }

        /// <summary> Authorisation exception if any</summary>
        System.Exception AuthorisationException { get; }

        /// <summary> Get if the authorisation is authorised or not </summary>
        bool IsAuthorised { get; }

        /// <summary> Get or Set if the auth UI should be suppressed </summary>
        bool SuppressInteractive { get; set; }

        /// <summary> Call to begin the authorisation process
        /// This will block until the authorisation process is complete </summary>
        IAuthorisationResult BeginAuthorisation();
    }
}
