/*
 * Holds one source-side row for tracking. It carries the row's original and current row numbers,
 * its own form, entry and bill date, and the form and entry of its source and order documents. It
 * also holds the inventory id, base and used quantities, and the material master id. It has no
 * behaviour.
 */
namespace IxbeNo.SCM.App.Core.InvAge
{
    internal class TrackMatchSrcData1
    {
        public long ID { get; set; }

        public long OriginSrcRowNo { get; set; }

        public long SrcRowNo { get; set; }

        /// <summary>
        /// 单据标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 分录ID
        /// </summary>
        public long EntryId { get; set; }

        public System.DateTime BillDate { get; set; }

        /// <summary>
        /// 单据标识
        /// </summary>
        public string SrcFormId { get; set; }

        /// <summary>
        /// 分录ID
        /// </summary>
        public long SrcEntryId { get; set; }


        /// <summary>
        /// 单据标识
        /// </summary>
        public string OrderFormId { get; set; }

        /// <summary>
        /// 分录ID
        /// </summary>
        public long OrderEntryId { get; set; }

        public long InvId { get; set; }

        public decimal BaseQty { get; set; }

        public decimal UsedQty { get; set; }

        public long MatMasterId { get; set; }
    }
}
