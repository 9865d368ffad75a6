/*
 * Shows or hides the bill form's "tbEdit" toolbar button after data binding and again after each
 * view-state update. The button is visible only when the form was opened with the bill-status
 * option enabled and either the list opened it by bill status or the global configuration opens
 * bills through the view operation. Both open-parameter flags are read once and then cached for
 * this plug-in instance.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using System;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    public class TemplateBaseEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// Null until the property's first read, which fills it.
        /// </summary>
        private bool? _isListOpenBillStatus;
        //列表打开，是否按照单据状态打开

        private bool IsListOpenBillStatus
        {
            get
            {
                if (!_isListOpenBillStatus.HasValue)
                {
                    object o = ((DynamicFormOpenParameter)this.View.OpenParameter).GetCustomParameter("BOS_IsListOpenBillStatus");
                    // Convert.ToBoolean(null) returns false, so a missing parameter counts as
                    // false and is cached that way.
                    _isListOpenBillStatus = Convert.ToBoolean(o);
                    return _isListOpenBillStatus.Value;
                }
                else
                {
                    return _isListOpenBillStatus.Value;
                }
            }
        }
        //是否开启单据状态打开单据

        private bool? _isEnableBillStatus;

        private bool IsEnableBillStatus
        {
            get
            {
                if (!_isEnableBillStatus.HasValue)
                {
                    object o = ((DynamicFormOpenParameter)this.View.OpenParameter).GetCustomParameter("BOS_IsEnableBillStatus");
                    _isEnableBillStatus = Convert.ToBoolean(o);
                    return _isEnableBillStatus.Value;
                }
                else
                {
                    return _isEnableBillStatus.Value;
                }
            }
        }

        //绑定数据后，设置页面数据显示
        public override void AfterBindData(EventArgs e)
        {
            this.SetControlVisible();
        }

        /// <summary>
        /// Applies the same visibility rule after view-state updates, not only after binding.
        /// </summary>
        public override void AfterUpdateViewState(EventArgs e)
        {
            this.SetControlVisible();
        }

        //设置控件显示
        private void SetControlVisible()
        {
            // Example: enabled true, list flag false and configuration true make the button
            // visible; enabled false hides it whatever the other two are.
            bool  bEdit = IsEnableBillStatus && (IsListOpenBillStatus || KDConfiguration.Current.IsOpenBillByViewOperation);
            this.View.GetBarItem("", "tbEdit").Visible = bEdit;
        }
    }
}
