using System.Collections.Generic;

namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// 被核销付款单实体类
    /// </summary>
    [System.Serializable]
    public class PayBillInfo
    {
        /// <summary>
        /// 付款单ID
        /// </summary>
        public long PayBillId { get; set; }

        /// <summary>
        /// Write-off detail rows of this payment bill; not initialized here, so it stays null until
        /// a caller assigns it.
        /// </summary>
        public IList<PaybillEntityRow> PaybillEntityRows { get; set; }
    }

    /// <summary>
    /// 被核销付款单核销明细行实体类
    /// 该实体类新增用于：付款单保存前进行前置操作
    /// </summary>
    [System.Serializable]
    public class PaybillEntityRow
    {
        /// <summary>
        /// 付款单核销明细ID
        /// </summary>
        public int PaybillEntityId { get; set; }

        /// <summary>
        /// 核销金额
        /// </summary>
        public decimal Amount { get; set; }
    }
}
