/*
 * Makes the isolation organization list and select-all-organizations controls visible on a list
 * filter form whenever a tree node is clicked.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.ListFilter;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 列表过滤要求有所有组织显示过滤界面插件
    /// </summary>
    [Description("列表过滤要求有所有组织显示过滤界面插件")]
    public class HSOrgIsolationFilter : AbstractListFilterPlugIn
    {
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            //点击节点后
            var isolationOrgChk = this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.FieldEditor>(CommonFilterConst.IsolationOrgList);
            var selectAllOrgChk = this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.FieldEditor>(CommonFilterConst.IsSelectAllOrgList);
            // Both are set visible after the base handler runs, so whatever the base handling set
            // for them is overridden on every click.
            isolationOrgChk.Visible = true;
            selectAllOrgChk.Visible = true;
        }
    }
}
