using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.Core.Mobile.Objects.RiskMonitor
{
    /// <summary>
    /// 待领款数据卡片
    /// </summary>
    public class LoanReceivedDataCard
    {
        /// <summary>
        /// 单据币种ID
        /// </summary>
        public int CurrencyId;

        /// <summary>
        /// 待收领单据数量
        /// </summary>
        public int ToBeReceivedCount { get; set; }

        /// <summary>
        /// 待领款余额（原币）
        /// </summary>
        public decimal LoanBalance { get; set; }

        /// <summary>
        /// 本次收领（原币）
        /// </summary>
        public decimal CurrentReceivedAmount { get; set; }

        /// <summary>
        /// 源单可用余额币种引用（原币）
        /// </summary>
        public decimal SrcBillCanUseAmount { get; set; }

        /// <summary>
        /// 本次用款金额（原币）
        /// </summary>
        public decimal CurrentUseAmount { get; set; }
    }
}
