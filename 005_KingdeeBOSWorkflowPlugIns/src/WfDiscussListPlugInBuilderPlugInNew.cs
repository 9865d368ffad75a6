/*
 * Changes how the builder creates the feedback list control. When the control keyed FDiscussList
 * is created (compared ignoring case), its client-side xtype is set to kdfeedback. Every other
 * control keeps the base behaviour.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("反馈列表构建插件（新控件）")]
    public class WfDiscussListPlugInBuilderPlugInNew : AbstractDynamicWebFormBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            base.CreateControl(e);
            if (StringUtils.EqualsIgnoreCase(e.ControlAppearance.Key, "FDiscussList"))
            {
                e.Control["xtype"] = "kdfeedback";
            }
        }
    }
}
