/*
 * List plug-in for execution-plan messages. It renders the FMs22gType column as the description of
 * the matching ScheduleMsgType key, and it keeps bill-header merging switched off. After binding,
 * and after the refresh or delete toolbar buttons, it turns merging off again. It then rebuilds
 * FTreeView in the parent view and sends the parent's actions.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.PlugIns.Worklist;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("信息中心执行计划消息插件")]
    public class ScheduleCenterMsgPlugIn : AbstractListPlugIn
    {
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            if (args.Header.Key.Equals(
                    "FMs22gType", StringComparison.OrdinalIgnoreCase))
            {
                // A null cell is left unformatted; a non-numeric value parses as 0 and shows the
                // description for key 0.
                if (args.Value == null) return;

                int value = 0;
                int.TryParse(args.Value.ToString(), out value);
                args.FormateValue = EnumHelper.GetEnumDescByKey<ScheduleMsgType>(value);
            }
        }
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            if (e.BarItemKey.ToLower() == "btnrefresh")
            {
                // Merging is turned off both in ParameterData and on the open parameter before the
                // tree is rebuilt.
                this.View.Model.ParameterData["FMegerHeader"] = false;
                ((ListOpenParameter)this.View.OpenParameter).AllowMergeBillHeader = false;
                RefreshLeftTree();
            }
            if (e.BarItemKey.ToLower() == "btndelete")
            {
                this.View.Model.ParameterData["FMegerHeader"] = false;
                ((ListOpenParameter)this.View.OpenParameter).AllowMergeBillHeader = false;
                RefreshLeftTree();
            }
        }
        public override void AfterBindData(EventArgs e)
        {
            // Set before the base call runs, so the bound list starts without merged headers.
            this.View.Model.ParameterData["FMegerHeader"] = false;
            ((ListOpenParameter)this.View.OpenParameter).AllowMergeBillHeader = false;
            base.AfterBindData(e);
            RefreshLeftTree();
        }
        private void RefreshLeftTree()
        {
            // Only when hosted in a parent form; a standalone list skips the tree rebuild.
            if (this.View.ParentFormView != null)
            {
                IDynamicFormView parentView = this.View.ParentFormView;
                WorkListInfo.RefreshLeftTree62(parentView.Context, parentView, "FTreeView");
                this.View.SendDynamicFormAction(parentView);
            }
        }
    }
}
