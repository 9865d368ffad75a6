/*
 * Turns on the filter row for the FEntrustPermit grid while the web form's controls are built, by
 * putting showFilterRow on that control before the base handler runs; every other control passes
 * through unchanged.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Workflow.PlugIns.Entrust
{
    [System.ComponentModel.Description("流程委托设置表单构建插件")]
    public class EntrustPermitWebFormBuilderPlugIn : AbstractDynamicWebFormBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            if (e.ControlAppearance.Key == "FEntrustPermit")
            {
                e.Control.Put("showFilterRow", true);
            }
            base.CreateControl(e);
        }
    }
}
