using System;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// Describes one target document: table and id, form and entity key, display name and data
    /// status.
    /// </summary>
    public class TargetEntityInfo
    {
        /// <summary>
        /// 目标单据表名
        /// </summary>
        public String TargetTableName { get; set; }
        /// <summary>
        /// 目标单据Id
        /// </summary>
        public Int64 TargetId { get; set; }
        /// <summary>
        /// 目标单据表单Id
        /// </summary>
        public String FormId { get; set; }
        /// <summary>
        /// 目标单据实体Key
        /// </summary>
        public String EntityKey { get; set; }
        /// <summary>
        /// 目标单据表单名称
        /// </summary>
        public LocaleValue FormName { get; set; }
        /// <summary>
        /// 目标单据数据状态
        /// </summary>
        public EnumDataStatus DataStatus { get; set; }
    }
}
