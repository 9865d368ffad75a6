/*
 * Holds the inputs of a push conversion: the rule, the selected rows, an optional target bill type
 * and organization, a CustomParams dictionary, and an entry limit value that a plug-in may supply.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs
{
    /// <summary>
    /// 转换拉式时的参数对象
    /// </summary>
    [Serializable]
    public class PushArgs
    {
        /// <summary>
        /// 转换拉式时的参数对象
        /// </summary>
        /// <param name="rule">规则</param>
        /// <param name="selectedRows">已选单据行</param>
        public PushArgs(ConvertRuleElement rule, ListSelectedRow[] selectedRows)
        {
            this.ConvertRule = rule;
            this.SelectedRows = selectedRows;
            // The target bill type and organization start as an empty string and zero rather than
            // null, and CustomParams starts as an empty dictionary. EntryUpperLimitValue is not
            // set here and so starts at zero.
            this.TargetBillTypeId = string.Empty;
            this.TargetOrgId = 0;
            this.CustomParams = new Dictionary<string, object>();
        }

        /// <summary>
        /// 规则
        /// </summary>
        public ConvertRuleElement ConvertRule { get; set; }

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

        /// <summary>
        /// 转换弹窗界面下面单据体最大限制数,这里接收插件扩展的值
        /// </summary>
        public Int32 EntryUpperLimitValue { get; set; }
    }
}
