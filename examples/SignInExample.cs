using System;

namespace Examples
{
    /// <summary>
    /// signin: signs in through the integration's provider (client id from appSettings where set) and prints whether it
    /// is authorised before and after.
    /// </summary>
    public static class SignInExample
    {
        public static void Run(string[] args)
        {
            var provider = new SIPSAuthenticationProvider();
            Console.WriteLine("authorised: " + provider.IsAuthorised);
            Console.WriteLine("token: " + provider.GetAuthoirsationToken());
            Console.WriteLine("authorised: " + provider.IsAuthorised);
            provider.Cleanup();
        }
    }
}
