/*
 * Holds the state of one bill numbering rule for a form: rule and version, a specific key, the
 * current maximum serial number and its length, grouping values, the number template, and whether
 * a skipped number may be reused through RepairSeed.
 */
using System;

namespace Kingdee.BOS.Core.Objects.BillCodeRule
{
    /// <summary>
    /// MaxNum and RepairSeed are decimal while CodeId is int. CodeByData is held here as a plain
    /// string, separate from the CodeByData class.
    /// </summary>
    [Serializable]
    public class BillCode
    {
        /// <summary>
        /// 单据ID
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 单据编码规则配置编码
        /// </summary>
        public string RuleId { get; set; }

        /// <summary>
        /// 流水库版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 特征码
        /// </summary>
        public string SpecificKey { get; set; }

        /// <summary>
        /// 单据规则表ID主键
        /// </summary>
        public int CodeId { get; set; }

        /// <summary>
        /// 最大流水号
        /// </summary>
        public decimal MaxNum { get; set; }

        /// <summary>
        /// 流水号总长度
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 按组织流水
        /// </summary>
        public string ByValue { get; set; }

        /// <summary>
        /// 单据编码规则
        /// </summary>
        public string BillNoTemplate { get; set; }

        /// <summary>
        /// 按字段执行字段
        /// </summary>
        public string CodeByData { get; set; }

        /// <summary>
        /// 是否补号
        /// </summary>
        public bool IsAllowRepairSeed { get; set; }

        /// <summary>
        /// 补号
        /// </summary>
        public decimal RepairSeed { get; set; }
    }
}
