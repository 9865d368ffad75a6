/*
 * Enables or disables the FMfgPolicyId field once data is bound, based on the Number of the parent
 * form's data object: the two listed system numbers disable it, and any other number enables it.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    [Description("预测单单据类型特性参数")]
    public class FoBillTypeParaSettingEdit : AbstractDynamicFormPlugIn
    {
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            IDynamicFormView parentView = View.ParentFormView;
            if (parentView != null)
            {
                DynamicObject obj = parentView.Model.DataObject;
                // Equals is called on the literal, so a null Number goes to the else branch and
                // enables the field.
                if ("YCD01_SYS".Equals(obj["Number"]) || "YCD02_SYS".Equals(obj["Number"]))
                {
                    View.StyleManager.SetEnabled("FMfgPolicyId", "locked", false);
                }
                else
                {
                    View.StyleManager.SetEnabled("FMfgPolicyId", "locked", true);
                }
            }
        }
    }
}
