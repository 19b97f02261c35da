/*
 * Plain data holder for the user id, secret and grant type of an OAuth request.
 */
using System;

namespace GaldaVel.OAuth
{
    public class Authentication : IAuthentication
    {
        public String userId { get; set; }
        public String userSecret { get; set; }
        public String grantType { get; set; }
    }
}
