using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 多级审批历史单据表
    /// </summary>
    [System.SerializableAttribute()]
    public class MultiApprovalEntityTable : EntityTable
    {
        /// <summary>
        /// 多级审批历史
        /// </summary>
        public Kingdee.BOS.Core.Metadata.EntityElement.Entity Entity { get; set; }

        /// <summary>
        /// 多级审批历史外观
        /// </summary>
        public Kingdee.BOS.Core.Metadata.EntityElement.EntityAppearance EntityAppearance { get; set; }
    }
}
