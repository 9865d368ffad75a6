using System;

namespace Kingdee.BOS.Core.Objects.BillCodeRule
{
    /// <summary>
    /// 单据编码最大流水号
    /// </summary>
    [Serializable]
    public class BillCodeMaxNo
    {
        /// <summary>
        /// 编码对象标识
        /// </summary>
        public string RuleId { get; set; }

        /// <summary>
        /// 当前最大值
        /// </summary>
        public decimal CurrentMaxNo { get; set; }

        /// <summary>
        /// 更新后的最大值
        /// </summary>
        public decimal UpdatedMaxNo { get; set; }

        /// <summary>
        /// 种子编码值
        /// </summary>
        public string CodeByValue { get; set; }

        /// <summary>
        /// 已生成的编码Id
        /// </summary>
        public int CodeId { get; set; }
    }
}
