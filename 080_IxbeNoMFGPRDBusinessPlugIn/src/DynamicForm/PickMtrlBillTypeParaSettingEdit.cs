/*
 * Bill-type parameter form for production pick orders that can disable FCanBeBackFlushPick. It
 * only acts when opened from a parent bill-type view whose record has an Id and is neither in
 * document status "C" nor forbid status "B". It then disables the field when the current
 * organization's "ReceiveType" system profile in "MFG_ProducutonParameter" equals that parent Id.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.ComponentModel;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产领料单单据类型参数化插件
    /// </summary>
    [Description("生产领料单单据类型特性参数")]
    public class PickMtrlBillTypeParaSettingEdit : AbstractDynamicFormPlugIn
    {
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Runs after binding so the parent view's data is available to read.
            this.LockFCanBeBackFlushPick();
        }
        private void LockFCanBeBackFlushPick()
        {
            // 不是由单据类型进入
            if (this.View.ParentFormView == null)
            {
                return;
            }
            string viewId = this.View.ParentFormView.Model.DataObject.GetDynamicObjectItemValue<string>("Id", null);
            string documentStatus = this.View.ParentFormView.Model.DataObject.GetDynamicObjectItemValue<string>("DocumentStatus", null);
            string forbidStatus = this.View.ParentFormView.Model.DataObject.GetDynamicObjectItemValue<string>("ForbidStatus", null);
            // A parent with no Id, or one in either listed status, leaves the field as bound.
            if (string.IsNullOrWhiteSpace(viewId) || documentStatus == "C" || forbidStatus == "B")
            {
                return;
            }
            string receiptTypeSys = MFGServiceHelper.GetSystemProfile<string>(this.View.Context, this.Model.Context.CurrentOrganizationInfo.ID,
                "MFG_ProducutonParameter", "ReceiveType", null);
            // Disables the field only when the parent bill type is the one set in the
            // organization's profile.
            if (receiptTypeSys == viewId)
            {
                this.View.StyleManager.SetEnabled("FCanBeBackFlushPick", null, false);
            }
        }
    }
}
