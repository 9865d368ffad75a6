/*
 * Handles this form's buttons: confirm hands the form's entire data object back to the parent
 * window and then closes, while cancel closes without returning anything.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    [Description("预测单分录拆分插件")]
    public class ForecastEntrySplit : AbstractDynamicFormPlugIn
    {
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Upper-casing the key makes matching case-insensitive, so "FConfirm" and "fconfirm"
            // both take the confirm branch.
            switch (e.Key.ToUpper())
            {
                case "FCONFIRM":
                    FormResult fr = new FormResult(View.Model.DataObject);
                    View.ReturnToParentWindow(fr);
                    View.Close();
                    break;
                case "FCANCEL":
                    View.Close();
                    break;
                default:
                    break;
            }
        }
    }
}
