using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.List;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs
{
    /// <summary>
    /// 通过规则Id拉式转换时的参数对象
    /// </summary>
    [Serializable]
    public class PushByRuleKeyArgs
    {
        /// <summary>
        /// 通过规则Id拉式转换
        /// </summary>
        /// <param name="sourceFormId">源单单据Id</param>
        /// <param name="targetFormId">下游单据Id</param>
        /// <param name="ruleKey">转换规则Id</param>
        /// <param name="selectedRows">已选单据行</param>
        public PushByRuleKeyArgs(string sourceFormId, string targetFormId, string ruleKey, ListSelectedRow[] selectedRows)
        {
            // The form ids and rule key are stored unchecked and can be null.
            this.SourceFormId = sourceFormId;
            this.TargetFormId = targetFormId;
            this.RuleKey = ruleKey;
            this.SelectedRows = selectedRows;
            // The target bill type defaults to empty and the org to 0, the same as PushArgs.
            this.TargetBillTypeId = string.Empty;
            this.TargetOrgId = 0;
            this.CustomParams = new Dictionary<string, object>();
        }
        /// <summary>
        /// 源单单据Id
        /// </summary>
        public string SourceFormId { get; set; }

        /// <summary>
        /// 下游单据Id
        /// </summary>
        public string TargetFormId { get; set; }

        /// <summary>
        /// 转换规则Id
        /// </summary>
        public string RuleKey { get; set; }

        /// <summary>
        /// 下游单据的单据类型Id
        /// </summary>
        public string TargetBillTypeId { get; set; }

        /// <summary>
        /// 下游单据的主业务组织Id
        /// </summary>
        public long TargetOrgId { get; set; }

        /// <summary>
        /// 已选单据行
        /// </summary>
        public ListSelectedRow[] SelectedRows { get; set; }

        /// <summary>
        /// 自定义参数
        /// </summary>
        public Dictionary<string, object> CustomParams { get; set; }
    }
}
