/*
 * Holds the outcome of the cost check for one outbound entry; the constructor fills every property
 * at once, and each stays publicly settable afterward.
 */
namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    public class GetCostResult
    {
        /// <summary>
        /// The parameter order differs from the property order: hsBillno comes fifth and msgType
        /// last, so positional callers must pass them in that order.
        /// </summary>
        public GetCostResult(string billNo, long entryId, long seq, bool success, string hsBillno, int msgType)
        {
            this.BillNo = billNo;
            this.FEntryID = entryId;
            this.FSeq = seq;
            this.IsSuccess = success;
            this.HsBillNo = hsBillno;
            this.MsgType = msgType;
        }

        /// <summary>
        /// 销售出库单单据编码
        /// </summary>
        public string BillNo { get; set; }

        public long FEntryID { get; set; }

        /// <summary>
        /// 分录序号
        /// </summary>
        public long FSeq { get; set; }

        /// <summary>
        /// 是否可以分配，对成本数据的基础校验
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 如果取数失败，不成功的原因类型：0：成本计算关闭；1：报告期不合法；2：单据无关账状态
        /// </summary>
        public int MsgType { get; set; }

        public string HsBillNo { get; set; }
    }
}
