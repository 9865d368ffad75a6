using System;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 报表关联字段映射    
    /// </summary>
    [Serializable]
    public class RptFieldRalation
    {
        /// <summary>
        /// 报表字段
        /// </summary>
        public string RptField { get; set; }

        /// <summary>
        /// 关联业务单据ID
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 关联业务单据明细列
        /// </summary>
        public string FormEntry { get; set; }

        /// <summary>
        /// 关联业务单据列
        /// </summary>
        public string FormField { get; set; }
    }
}
