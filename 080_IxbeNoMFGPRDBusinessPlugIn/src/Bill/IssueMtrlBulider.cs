/*
 * Sets showFilterRow to true on the control whose appearance key equals FSUMEntity, ignoring case,
 * as form controls are created, then passes every control to the base builder.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using System.ComponentModel;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    [Description("生产发料动态表单构建插件")]
    public class IssueMtrlBulider : AbstractMFGBillBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.ControlAppearance.Key, "FSUMEntity"))
            {
                e.Control.Put("showFilterRow", true);
            }
            // Runs after the flag is set, so the base builder sees it.
            base.CreateControl(e);
        }
    }
}
