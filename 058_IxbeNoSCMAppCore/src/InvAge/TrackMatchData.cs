/*
 * Holds one matching record that pairs a destination row with a source row. It carries each side's
 * row numbers, inventory id, form id, entry id and bill date, plus the allotted and matched
 * quantities, the track level and flags. It has no behaviour.
 */
namespace IxbeNo.SCM.App.Core.InvAge
{
    internal class TrackMatchData
    {
        public long ID { get; set; }

        public long ParID { get; set; }

        /// <summary>
        /// TrackResultData's comments use original row numbers like this one to exclude records
        /// already matched from the next matching round.
        /// </summary>
        public long OriginDestRowNo { get; set; }

        public long DestRowNo { get; set; }

        public long DestInvId { get; set; }

        /// <summary>
        /// 单据标识
        /// </summary>
        public string DestFormId { get; set; }

        /// <summary>
        /// 分录ID
        /// </summary>
        public long DestEntryId { get; set; }

        public System.DateTime DestBillDate { get; set; }

        public decimal AllotQty { get; set; }

        public long OriginSrcRowNo { get; set; }

        public long SrcRowNo { get; set; }

        public long SrcInvId { get; set; }

        /// <summary>
        /// 单据标识
        /// </summary>
        public string SrcFormId { get; set; }

        /// <summary>
        /// 分录ID
        /// </summary>
        public long SrcEntryId { get; set; }

        public System.DateTime SrcBillDate { get; set; }

        public decimal SrcCanMatchQty { get; set; }

        public decimal AllMatchedQty { get; set; }

        public int TrackLevel { get; set; }

        public int JoinMatch { get; set; }

        public bool Done { get; set; }

        public string Source { get; set; }
    }
}
