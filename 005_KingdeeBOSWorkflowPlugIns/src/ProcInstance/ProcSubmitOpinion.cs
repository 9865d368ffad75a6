/*
 * Opinion dialog that focuses the FDisposition field once data is bound. Submit returns that
 * field's text to the parent as a string, with null converted to an empty string, and closes.
 * Cancel closes without returning data, and any other button goes to the base handler.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System;

namespace Kingdee.BOS.Workflow.PlugIns.ProcInstance
{
    public class ProcSubmitOpinion : AbstractDynamicFormPlugIn
    {
        private const string KEY_Disposition = "FDisposition";
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            View.GetControl(KEY_Disposition).SetFocus();
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Only keys that are not handled here reach base.ButtonClick.
            switch (e.Key.ToUpper())
            {
                case "FSUBMIT":
                    this.SetReturnData();
                    break;
                case "FCANCEL":
                    View.Close();
                    break;
                default:
                    base.ButtonClick(e);
                    break;
            }
        }
        private void SetReturnData()
        {
            var strReturn = Convert.ToString(this.View.Model.GetValue(KEY_Disposition));
            View.ReturnToParentWindow(strReturn);
            View.Close();
        }
    }
}
