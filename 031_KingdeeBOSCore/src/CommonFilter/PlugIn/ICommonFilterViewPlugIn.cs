/*
 * Plug-in hooks for the filter view: one before filter metadata is bound, one before a scheme tree
 * node is selected, and one that sets the isolation-organization id list.
 */
namespace Kingdee.BOS.Core.CommonFilter.PlugIn
{
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using System;

    public interface ICommonFilterViewPlugIn
    {
        void FireBeforeBindFilterMetadata(EventArgs e);
        void FireBeforeSelectTreeNodeScheme(TreeNodeArgs e);
        /// <summary>
        /// 设置隔离组织Ids
        /// </summary>
        /// <param name="e"></param>
        void SetFilterMulSelOrgListIds(Args.OrgListEventArgs e);
    }
}
