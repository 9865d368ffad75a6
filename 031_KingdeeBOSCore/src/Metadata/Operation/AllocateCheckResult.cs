using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    /// <summary>
    /// 分配性检查的结果
    /// </summary>
    public class AllocateCheckResult
    {
        /// <summary>
        /// 单据的显示
        /// </summary>
        public string FormName { get; set; }

        /// <summary>
        /// 单据的标识(基础资料以表名称、单据以单据标识为前缀)
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 低层组织
        /// </summary>
        public long FOrgId { get; set; }

        /// <summary>
        /// 不符合分配性要求的记录数
        /// </summary>
        public int FCount { get; set; }

        /// <summary>
        /// 不符合分配性要求的主键集合
        /// </summary>
        public List<object> PKIDS { get; set; }
    }
}
