/*
 * After data binding, disables the FLstInOut control when this parameter form's parent has a data
 * object Id equal to one of two fixed ids. With no parent view, or a null Id, nothing is changed.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Parameters
{
    /// <summary>
    /// 成本调整单单据类型参数控制
    /// </summary>
    [Description("成本调整单单据类型参数控制")]
    public class AdjustBillTypeParaEdit : AbstractDynamicFormPlugIn
    {
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.SetEnable();
        }

        private void SetEnable()
        {
            if (this.View.ParentFormView == null)
                return;
            // The parent's Id is compared as an exact, case-sensitive string.
            var formId = this.View.ParentFormView.Model.DataObject["Id"];
            if (formId != null)
            {
                string parentId = formId.ToString();
                if (parentId == "4d20243e32b14834aae8a96525354bcd"
                    || parentId == "d040f688e69b406186aecfb5d9a86101")
                {
                    this.View.GetControl("FLstInOut").Enabled = false;
                }
            }
        }
    }
}
