using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.Core.Mobile.Objects.RiskMonitor
{
    /// <summary>
    /// 借款申请数据卡片
    /// </summary>
    public class LoanRequestDataCard
    {
        /// <summary>
        /// 单据币种ID
        /// </summary>
        public int CurrencyId;

        /// <summary>
        /// 借款中单据数量
        /// </summary>
        public int ToBeReceivedCount { get; set; }

        /// <summary>
        /// 借款金额合计（原币）
        /// </summary>
        public decimal LoanBalance { get; set; }

        /// <summary>
        /// 本次借款金额（原币）
        /// </summary>
        public decimal CurrentLoanBalance { get; set; }
    }
}
