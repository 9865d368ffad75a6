namespace Kingdee.BOS.Core.Report
{
    using System.Collections.Generic;

    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.DynamicForm;
    using System;

    /// <summary>
    /// 树形报表模型
    /// </summary>
    public interface ITreeReportModel : ISysReportModel, IDynamicFormModel, IDisposable
    {
        /// <summary>
        /// 当前组(父节点)
        /// </summary>
        string CurrGroupId { get; set; }

        /// <summary>
        /// 当前组的父组选择选择往上递归(使用体验太差)
        /// </summary>
        object CurrGroupParentId { get; set; }

        /// <summary>
        /// 报表分组
        /// </summary>
        /// <param name="parentId">父组</param>
        /// <returns>返回组值</returns>
        List<TreeNode> GetTreeNodes(object parentId);
    }
}
