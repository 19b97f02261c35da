/*
 * Plain data holder for an OAuth access token, its type and its expiry.
 */
using System;

namespace GaldaVel.OAuth
{
    public class AccessToken : IAccessToken
    {
        public String access_token { get; set; }
        public String token_type { get; set; }
        public String expires_in { get; set; }
    }
}
