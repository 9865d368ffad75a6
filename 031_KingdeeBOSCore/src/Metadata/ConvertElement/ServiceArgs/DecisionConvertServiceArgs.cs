/*
 * A serializable request and result pair used to ask which target organizations a conversion may
 * choose. The request carries the convert rule and the selected list rows, and may also carry
 * source and target business info. The result carries two flags and a list of organization IDs.
 * The request constructor sets only the rule and rows, so the business info stays null until
 * assigned.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.List;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs
{
    /// <summary>
    /// 获取可选目标组织参数
    /// </summary>
    [Serializable]
    public class GetTargetOptionalOrgsArgs
    {
        /// <summary>
        /// 转换规则
        /// </summary>
        public ConvertRuleElement Rule
        {
            get; set;
        }

        /// <summary>
        /// 选中行
        /// </summary>
        public ListSelectedRowCollection SelectedRows
        {
            get; set;
        }

        public GetTargetOptionalOrgsArgs(ConvertRuleElement rule, ListSelectedRowCollection selectedRows)
        {
            Rule = rule;
            SelectedRows = selectedRows;
        }

        /// <summary>
        /// 源单业务对象
        /// </summary>
        public BusinessInfo SrcBusinessInfo
        {
            get; set;
        }

        /// <summary>
        /// 目标单业务对象
        /// </summary>
        public BusinessInfo TrgBusinessInfo
        {
            get; set;
        }
    }

    /// <summary>
    /// 获取可选目标组织结果
    /// </summary>
    [Serializable]
    public class GetTargetOptionalOrgsResult
    {
        /// <summary>
        /// Defaults to false; no constructor here sets it.
        /// </summary>
        public bool WithMainOrg
        {
            get; set;
        }

        /// <summary>
        /// 是否显示目标组织控件
        /// </summary>
        public bool ShowTargetOrgControl
        {
            get; set;
        }

        /// <summary>
        /// 业务组织Id列表
        /// </summary>
        public List<long> OrgIds
        {
            get; set;
        }

        public GetTargetOptionalOrgsResult()
        {
            // OrgIds starts as an empty list, so callers can add to it without a null check; both
            // flags stay false until set.
            OrgIds = new List<long>();
        }
    }
}
