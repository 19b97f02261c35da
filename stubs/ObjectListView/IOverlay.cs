// Stand-in for the ObjectListView library's overlay interface (BrightIdeasSoftware).
namespace BrightIdeasSoftware
{
    /// <summary>
    /// Something drawn over a list, such as the message of an empty list.
    /// </summary>
    public interface IOverlay
    {
    }
}
