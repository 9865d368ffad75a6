using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.BizVoucher
{
    /// <summary>
    /// 合并生成凭证-方案信息
    /// </summary>
    [Serializable]
    public class MergeBuildVchSchemeInfo
    {
        public MergeBuildVchSchemeInfo()
        {
            // Created here so callers can add source bills without a null check.
            MergeSchemeSourceBills = new List<MergeSchemeSourceBill>();
        }

        /// <summary>
        /// 方案Id
        /// </summary>
        public long SchemeId { get; set; }

        /// <summary>
        /// 合并生成凭证-方案-单据源配置
        /// </summary>
        public List<MergeSchemeSourceBill> MergeSchemeSourceBills { get; set; }
    }

    /// <summary>
    /// 合并生成凭证-方案-单据源配置
    /// </summary>
    [Serializable]
    public class MergeSchemeSourceBill
    {
        /// <summary>
        ///  构造函数
        /// </summary>
        public MergeSchemeSourceBill()
        {
            // Created here so rules can be added without a null check.
            CustomRules = new List<MergeSchemeCustomRule>();
            // Keys compare case-insensitively, so slave bill ids that differ only in case share
            // one entry.
            DctBillAndString = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 主单据
        /// </summary>
        public string MainBill { get; set; }

        /// <summary>
        /// 从单据
        /// </summary>
        public string SlaveBill { get; set; }

        /// <summary>
        /// 合并模式
        /// </summary>
        public DiffBillMergeMode MergeMode { get; set; }

        /// <summary>
        /// 生成失败不生成后续凭证
        /// </summary>
        public bool IsFailNotBuildVch { get; set; }

        /// <summary>
        /// 自定义规则
        /// </summary>
        public List<MergeSchemeCustomRule> CustomRules { get; set; }

        /// <summary>
        /// Key:从单据；Value：单据下所有相同值的组合以";"拼接的字符串；用于计算是否可合并
        /// </summary>
        public Dictionary<string, List<string>> DctBillAndString { get; set; }
    }

    /// <summary>
    /// 合并生成凭证-方案-自定义配置
    /// </summary>
    [Serializable]
    public class MergeSchemeCustomRule
    {
        /// <summary>
        /// 主单据字段
        /// </summary>
        public string MBField { get; set; }

        /// <summary>
        /// 从单据字段
        /// </summary>
        public string SBField { get; set; }
    }
}
