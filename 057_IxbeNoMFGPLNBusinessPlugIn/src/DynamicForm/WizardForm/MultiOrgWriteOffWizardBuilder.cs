/*
 * Turns on the filter row for the FFoEntity and FSrcEntity grid controls, matching names ignoring
 * case, while the form builds its controls, then passes every control to the base builder.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    [Description("多组织冲销向导构建插件")]
    public class MultiOrgWriteOffWizardBuilder : AbstractMFGBillBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            if(e.ControlAppearance.Key.EqualsIgnoreCase("FFoEntity") || e.ControlAppearance.Key.EqualsIgnoreCase("FSrcEntity"))
            {
                e.Control.Put("showFilterRow", true);
            }
            base.CreateControl(e);
        }
    }
}
