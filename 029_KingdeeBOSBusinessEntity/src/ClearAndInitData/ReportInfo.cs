namespace Kingdee.BOS.BusinessEntity.ClearAndInitData
{
    /// <summary>
    /// 报告器
    /// </summary>
    public class ReportInfo
    {
        /// <summary>
        /// 规则ID
        /// </summary>
        public long RuleID { get; set; }

        /// <summary>
        /// 报告器ID
        /// </summary>
        public long ReporterId { get; set; }
    }
}
