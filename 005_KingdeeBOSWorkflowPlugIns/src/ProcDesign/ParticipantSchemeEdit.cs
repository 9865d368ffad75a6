/*
 * Closes the dialog on any button click, but only the FOk button first hands the FName value back
 * to the parent window before closing.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    public class ParticipantSchemeEdit : AbstractDynamicFormPlugIn
    {
        public override void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FOk"))
            {
                View.ReturnToParentWindow(Model.GetValue("FName"));
                View.Close();
            }
            else
                View.Close();
        }
    }
}
