/*
 * Result of generating one number under a rule: the rule row's CodeId, the numeric serial, its
 * formatted text and the finished bill number.
 */
using System;

namespace Kingdee.BOS.Core.Objects.BillCodeRule
{
    [Serializable]
    public class FlowNoInfo
    {
        /// <summary>
        /// 单据规则表ID主键
        /// </summary>
        public int CodeId { get; set; }

        /// <summary>
        /// 即将生成的流水号值
        /// </summary>
        public decimal FlowNo { get; set; }

        /// <summary>
        /// 格式化流水号值
        /// </summary>
        public string FormatFlowNo { get; set; }

        /// <summary>
        /// 生成的单号
        /// </summary>
        public string BillNo { get; set; }
    }
}
