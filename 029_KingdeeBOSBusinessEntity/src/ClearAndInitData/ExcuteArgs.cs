using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.ClearAndInitData
{
    /// <summary>
    /// 清理参数
    /// </summary>
    public class ExcuteArgs
    {
        /// <summary>
        /// 方案ID
        /// </summary>
        public long ClearSolutionID { get; set; }

        /// <summary>
        /// 截至时间
        /// </summary>
        public DateTime Deadline { get; set; }

        /// <summary>
        /// 过滤组织
        /// </summary>
        public List<int> FiltOrgs { get; set; }

        /// <summary>
        /// 过滤账簿
        /// </summary>
        public List<int> FiltAccount { get; set; }

        /// <summary>
        /// 重新执行
        /// </summary>
        public bool ReStart { get; set; }

        /// <summary>
        /// 报告器
        /// </summary>
        public List<ReportInfo> ExcuteReportInfos { get; set; }
    }
}
