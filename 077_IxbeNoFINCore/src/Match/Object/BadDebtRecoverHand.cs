using System;

namespace IxbeNo.FIN.Core.Match.Object
{
    /// <summary>
    /// 当源单数据从报损单转换而来的时候，该类记录源单表头单据编号、表体分录行内码
    /// </summary>
    public class BadDebtRecoverHand
    {
        /// <summary>
        /// 坏账行内码
        /// </summary>
        public long bdLossEntryid { get; set; }

        /// <summary>
        /// 对方收款行内码
        /// </summary>
        public long recBillEntryid { get; set; }

        /// <summary>
        /// 对方收款单金额（坏账恢复金额）
        /// </summary>
        public decimal recBillAmout { get; set; }
        /// <summary>
        /// 坏账恢复备注
        /// </summary>
        public string remark { get; set; }
    }
}
