// Stand-in for the data virtualization library's filter (Druid.DataVirtualization): passed through, never read.
namespace Druid.DataVirtualization
{
    /// <summary>
    /// A filter on the items of a virtualized list.
    /// </summary>
    public class FilterDescriptor
    {
    }
}
