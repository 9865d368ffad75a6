// Kingdee.BOS.Business.DynamicForm.PlugIn.OrgIsolationFilterEdit: the platform's list-filter editor for forms
// isolated by organization (assembly in no part; 050's Match/MatchFilterItemEdit derives from it). Written from
// its name and its one subclass: the isolation-organization choices of the filter stay shown.
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.ListFilter;
using System;

namespace Kingdee.BOS.Business.DynamicForm.PlugIn
{
    /// <summary>列表过滤（按组织隔离）编辑插件</summary>
    public class OrgIsolationFilterEdit : AbstractListFilterPlugIn
    {
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            ShowIsolationOrg();
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            ShowIsolationOrg();
        }

        /// <summary>The isolation-organization list and its select-all choice are shown.</summary>
        protected void ShowIsolationOrg()
        {
            if (this.View == null)
            {
                return;
            }
            FieldEditor orgList = this.View.GetControl<FieldEditor>(CommonFilterConst.IsolationOrgList);
            FieldEditor selectAll = this.View.GetControl<FieldEditor>(CommonFilterConst.IsSelectAllOrgList);
            if (orgList != null)
            {
                orgList.Visible = true;
            }
            if (selectAll != null)
            {
                selectAll.Visible = true;
            }
        }
    }
}
