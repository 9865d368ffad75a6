namespace IxbeNo.FIN.Core.GY
{
    /// <summary>
    /// A refund query result. Total is the overall record count; tradeRefunds holds only the
    /// current page.
    /// </summary>
    public class GYRefundInfoResult : GYResultInfo
    {
        /// <summary>
        /// 管易订单信息
        /// </summary>
        public TradeRefunds[] tradeRefunds { get; set; }
        /// <summary>
        /// 管易订单单据总数
        /// </summary>
        public long Total { get; set; }
    }
}
