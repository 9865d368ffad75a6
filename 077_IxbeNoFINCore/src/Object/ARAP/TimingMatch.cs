using System;

namespace IxbeNo.FIN.Core.Object.ARAP
{
    /// <summary>
    /// 定时匹配临时表字段
    /// </summary>
    public class TimingMatch
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        public long FID { get; set; }

        /// <summary>
        /// 平台任务ID
        /// </summary>
        public string MatchTaskId { get; set; }

        /// <summary>
        /// 结算组织
        /// </summary>
        public long SettleOrgId { get; set; }

        /// <summary>
        /// 往来单位
        /// </summary>
        public string ContactUnitId { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        public string CurrencyId { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public string MatchType { get; set; }

        /// <summary>
        /// 单据表单ID
        /// </summary>
        public string MatchFormId { get; set; }
    }
}
