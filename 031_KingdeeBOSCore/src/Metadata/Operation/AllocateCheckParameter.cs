using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    /// <summary>
    /// 分配性检查参数
    /// </summary>
    public class AllocateCheckParameter
    {
        /// <summary>
        /// 来源单据的ID
        /// </summary>
        public List<object> SourceIds { get; set; }

        /// <summary>
        /// 被分配的组织
        /// </summary>
        public List<long> DestOrgIds { get; set; }

        /// <summary>
        /// 业务实体
        /// </summary>
        public BusinessInfo CurBusinessInfo { get; set; }

        /// <summary>
        /// 单据创建组织ID
        /// </summary>
        public long CreateOrgId { get; set; }

        /// <summary>
        /// 待检查的字段
        /// </summary>
        public string CheckFields { get; set; }

        /// <summary>
        /// 临时用的IN表名称
        /// </summary>
        public string TempIntTable { get; set; }

        /// <summary>
        /// 指令用的临时表
        /// </summary>
        public string TempStrTable { get; set; }
    }
}
