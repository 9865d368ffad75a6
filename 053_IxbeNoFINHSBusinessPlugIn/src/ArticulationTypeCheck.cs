/*
 * Dialog plug-in whose OK button opens the HS_Hook_StockArticulation form in default style, then
 * refreshes the calling parent view and this dialog.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
namespace IxbeNo.FIN.HS.Business.PlugIn
{
    public class ArticulationTypeCheck : AbstractDynamicFormPlugIn
    {
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // The ordinal, case-sensitive comparison means only the exact key FCMDOK acts; other
            // buttons do nothing.
            if (e.Key.Equals("FCMDOK"))
            {
                DynamicFormShowParameter param = new DynamicFormShowParameter();
                param.FormId = "HS_Hook_StockArticulation";
                param.OpenStyle.ShowType = ShowType.Default;
                this.View.ShowForm(param);
                // Both refreshes follow ShowForm, parent view first, then this dialog.
                this.View.ParentFormView.InvokeFormOperation(FormOperationEnum.Refresh);
                this.View.InvokeFormOperation(FormOperationEnum.Refresh);
            }
        }
    }
}
