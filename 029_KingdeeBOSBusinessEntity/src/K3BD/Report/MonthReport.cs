using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.K3BD.Report
{
    /// <summary>
    /// Groups the four report parts; any part left unset stays null, so consumers must check each
    /// one.
    /// </summary>
    public class MonthReport
    {
        /// <summary>
        /// 登录信息
        /// </summary>
        public WorkReport WorkReport { get; set; }
        /// <summary>
        /// 浏览表单
        /// </summary>
        public List<FormReportItem> FormReport { get; set; }
        /// <summary>
        /// 流程统计
        /// </summary>
        public BusinessProcessReport BusinessProcessReport { get; set; }
        /// <summary>
        /// 我的流程统计
        /// </summary>
        public MyProcessReport MyProcessReport { get; set; }
    }
}
