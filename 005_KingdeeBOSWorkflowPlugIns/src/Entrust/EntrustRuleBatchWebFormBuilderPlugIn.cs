/*
 * Turns on the filter row for the batch form's FTemplateList grid while its web controls are
 * built, putting showFilterRow on that control before the base handler runs; other controls are
 * unchanged.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Workflow.PlugIns.Entrust
{
    [System.ComponentModel.Description("流程委托批量设置表单构建插件")]
    public class EntrustRuleBatchWebFormBuilderPlugIn : AbstractDynamicWebFormBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            if (e.ControlAppearance.Key == "FTemplateList")
            {
                e.Control.Put("showFilterRow", true);
            }
            base.CreateControl(e);
        }
    }
}
