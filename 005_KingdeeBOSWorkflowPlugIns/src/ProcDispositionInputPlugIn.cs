/*
 * Dialog that hands a chosen disposition back to the form that opened it. The OK toolbar item
 * returns the FDisposition field value to the parent and closes. Cancel closes without returning
 * anything.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class ProcDispositionInputPlugIn : AbstractDynamicFormPlugIn
    {
        const string BTNKEY_OK = "tbOK";
        const string BTNKEY_CANCEL = "tbCancel";

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // Toolbar keys are compared ignoring case, so "TBOK" also matches.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BTNKEY_OK))
            {
                var disposition = View.Model.GetValue("FDisposition");
                View.ReturnToParentWindow(disposition);
                View.Close();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BTNKEY_CANCEL))
            {
                View.Close();
            }
        }
    }
}
