/*
 * Supplies the base authentication provider with a client ID and scope, taking each from app
 * settings and falling back to built-in defaults. GetAuthoirsationToken calls Authorise and caches
 * the result. IsAuthorised reports whether that cached token is non-empty, and Cleanup clears both
 * the base session and the cache. Both settings are read again on every property access.
 */
using System.Configuration;
using AuthLib;


public class SIPSAuthenticationProvider : BaseAuthenticationProvider
{
    // The client ID and scope are read from the config file; these are the
    // defaults used when the settings are missing.
    static readonly string _defaultClientID = "YOUR_CLIENT_ID";
    static readonly string _defaultScope = "akc2wqit();";
    private string _accessToken = string.Empty;

    public SIPSAuthenticationProvider(): base()
    {
    }

    /// <summary>
    /// Each call runs Authorise again instead of reusing the cached token, and an empty result
    /// leaves IsAuthorised false.
    /// </summary>
    public string GetAuthoirsationToken()
    {
        string token = Authorise();
        _accessToken = token;

        return token;
    }

    public bool IsAuthorised
    {
        get
        {
            if (string.IsNullOrEmpty(_accessToken))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// This clears the base session and the cached _accessToken, so IsAuthorised returns false
    /// afterwards.
    /// </summary>
    public void Cleanup()
    {
        Clear();
        _accessToken = string.Empty;
    }

    protected override string ClientID 
    { 
        get 
        {
            string clientIdValue = System.Configuration.ConfigurationManager.AppSettings["SSOClientIdAccountsSIPS"];
            // A missing key and an empty value both fall back to the default, so a blank setting
            // cannot override it.
            if (string.IsNullOrEmpty(clientIdValue))
            {
                return _defaultClientID;
            }
            else
            {
                return clientIdValue;
            }
        } 
    }
    protected override string Scope 
    {
        get
        {
            string scopeValue = System.Configuration.ConfigurationManager.AppSettings["SSOScopeIdAccountsSIPS"];

            // Uses the same fallback rule as ClientID.
            if (string.IsNullOrEmpty(scopeValue))
            {
                return _defaultScope;
            }
            else
            {
                return scopeValue;
            }

        }
    }
    /// <summary>
    /// Returns an empty name and StorageOverrideType.None, leaving storage handling to the base
    /// class.
    /// </summary>
    protected override string SageIDStorage { get { return string.Empty; } }
    protected override StorageOverrideType RefreshTokenStorageOverrideType { get { return StorageOverrideType.None; } }
    protected override StorageOverrideType ClientCredentialStorageOverrideType { get { return StorageOverrideType.None; } }
}
