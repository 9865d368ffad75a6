/*
 * Edits the control descriptions that the H5 approval form sends to the client, after the base
 * builder has created each one. FPanelWay gets the "workflowapprove" xtype, and FAttachList's
 * nested item turns on auto-fill mode.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("新版H5任务审批构建插件")]
    public class AssignApprovalH5BuilderPlugIn : AbstractDynamicWebFormBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            // The base builds the default description first, so the key assignments below
            // overwrite its values.
            base.CreateControl(e);
            //审批内容使用 千人千面 审批界面
            if (StringUtils.EqualsIgnoreCase(e.ControlAppearance.Key, "FPanelWay"))
            {
                ((Dictionary<string, object>)e.Control)["xtype"] = "workflowapprove";
            }
            else if (StringUtils.EqualsIgnoreCase(e.ControlAppearance.Key, "FAttachList"))
            {
                // The as-cast yields null when "item" holds something other than a JSONObject, and
                // the check below then leaves it unchanged.
                var item = ((Dictionary<string, object>)e.Control)["item"] as JSONObject;
                if(item != null)
                {
                    item["enableAutoFillMode"] = true;
                }
            }
        }
    }
}
