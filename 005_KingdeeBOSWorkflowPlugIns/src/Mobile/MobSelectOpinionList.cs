/*
 * Opinion selection list on mobile whose manage button opens the MOB_OpinionManage list. It passes
 * on this list's own filter string when it has one. Once that list returns, this list refreshes
 * itself so edited or deleted templates show.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 移动选择意见
    /// </summary>
    [Description("移动选择审批意见")]
    public class MobSelectOpinionList : AbstractMobileListPlugin
    {
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key)
            {
                case "FTabManage": // 意见管理
                    ShowOpinionManage();
                    break;
            }
        }

        protected virtual void ShowOpinionManage()
        {
            MobileListShowParameter parameter = new MobileListShowParameter
            {
                FormId = "MOB_OpinionManage",
                SyncCallBackAction = false 
            };

            // Each link in the chain is null-checked. A blank or whitespace filter string is not
            // passed, leaving the manage list with its own filtering.
            if (this.View != null 
                && this.View.OpenParameter != null 
                && this.View.OpenParameter.FilterParameter != null 
                && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.OpenParameter.FilterParameter.FilterString))
            {
                parameter.ListFilterParameter.Filter = this.View.OpenParameter.FilterParameter.FilterString;
            }

            ((IDynamicFormView)this.ListView).ShowForm(parameter, OpinionManageCallBack);
        }

        /// <summary>
        /// Refreshes whatever the result holds, including when the user just backs out.
        /// </summary>
        protected virtual void OpinionManageCallBack(FormResult result)
        {
            ((IDynamicFormView)this.ListView).Refresh();
        }
    }
}
