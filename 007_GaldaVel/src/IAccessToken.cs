/*
 * Token data with read-write string fields, returned by RequestToken and Authenticate.
 */
namespace GaldaVel
{
    public interface IAccessToken
    {
        string access_token { get; set; }

        string expires_in { get; set; }

        string token_type { get; set; }
    }
}
