// Stand-in for the sign-in SDK's request of a sign-in (a sign-in service is not rebuilt here).
namespace Sage.Authorisation.Client
{
    /// <summary>
    /// What a sign-in asks for: the scope and the kind of response.
    /// </summary>
    public class AuthorisationInfo
    {
        public string Scope { get; set; }

        public string ResponseType { get; set; }
    }
}
