// Stand-in for AuthLib's token storage setting (a sign-in service is not rebuilt here).
namespace AuthLib
{
    /// <summary>
    /// Where a provider keeps its tokens instead of the default place.
    /// </summary>
    public enum StorageOverrideType
    {
        None,
    }
}
