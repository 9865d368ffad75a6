using System;

namespace Kingdee.BOS.Core.Metadata.StatusElement
{
    /// <summary>
    /// 审批意见对象
    /// </summary>
    [Serializable]
    public class StatusAuditIdea
    {
        /// <summary>
        /// 审批类型
        /// </summary>
        public string AuditType { get; set; }

        /// <summary>
        /// 审批意见
        /// </summary>
        public string AuditIdea { get; set; }
    }
}
