/*
 * One page of typed SData resources for data-contract serialization. The resources go under
 * Common.JSON.ResourcesName, and the feed's total count, start index and page size go under the
 * $totalResults, $startIndex and $itemsPerPage keys.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GaldaVel.SData
{
    /// <summary>
    /// A page of SData resources, with the paging of the feed it comes from.
    /// </summary>
    [DataContract]
    public class SDataObjectCollection<TPayload> where TPayload : class, new()
    {
        public SDataObjectCollection()
        {
            this.Resources = new List<SDataObjectT<TPayload>>();
        }

        public SDataObjectCollection(IEnumerable<SDataObjectT<TPayload>> resources)
        {
            // The given sequence is copied into a new list, so later changes to the source do not
            // affect Resources; a null sequence makes the List constructor throw.
            this.Resources = new List<SDataObjectT<TPayload>>(resources);
        }

        [DataMember(Name = Common.JSON.ResourcesName)]
        public List<SDataObjectT<TPayload>> Resources { get; set; }

        [DataMember(Name = "$totalResults")]
        public int TotalResults { get; set; }

        [DataMember(Name = "$startIndex")]
        public int StartIndex { get; set; }

        [DataMember(Name = "$itemsPerPage")]
        public int ItemsPerPage { get; set; }
    }
}
