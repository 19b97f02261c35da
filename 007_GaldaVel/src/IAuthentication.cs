/*
 * Credential input for Authenticate: grant type, user id and secret, all strings.
 */
namespace GaldaVel
{
    public interface IAuthentication
    {
        string grantType { get; set; }

        string userId { get; set; }

        string userSecret { get; set; }
    }
}
