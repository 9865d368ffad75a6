using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.ClearAndInitData
{
    // 校验参数
    public class CheckArgs
    {
        /// <summary>
        /// 方案ID
        /// </summary>
        public long CheckSolutionID { get; set; }

        /// <summary>
        /// 截止日期
        /// </summary>
        public DateTime Deadline { get; set; } 	

        /// <summary>
        /// 重新开始校验
        /// </summary>
        public bool ReStart { get; set; }

        /// <summary>
        ///  报告器
        /// </summary>
        public List<ReportInfo>  CheckReportInfos { get; set; }
    }
}
