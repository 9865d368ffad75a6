namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 销售额绩效参数
    /// </summary>
    public class SalPerformanceArgs
    {
        /// <summary>
        /// 明细组织名称
        /// </summary>
        public string OrgName { get; set; }
        /// <summary>
        /// 币别符号
        /// </summary>
        public string CurSysmbol { get; set; }
        /// <summary>
        /// 本周期销售额
        /// </summary>
        public decimal CurrentAmount { get; set; }
        /// <summary>
        /// 去年同期
        /// </summary>
        public decimal PriorAmount { get; set; }
        /// <summary>
        /// 上个周期余额
        /// </summary>
        public decimal BalanceAmount { get; set; }
    }
}
