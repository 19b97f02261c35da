/*
 * Single call that obtains an IAccessToken; how it is obtained is implementation-defined.
 */
namespace GaldaVel
{
    public interface IOAuthTokenHelper
    {
        IAccessToken RequestToken();
    }
}
