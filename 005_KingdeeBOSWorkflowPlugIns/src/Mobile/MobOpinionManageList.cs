/*
 * Lists approval-opinion templates on mobile, limited by PrepareFilterParameter to private ones.
 * The delete button removes the selected row only if it is private and the user answers Yes, then
 * refreshes the list. The back button refreshes the parent view and closes this one.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 移动审批意见模版管理
    /// </summary>
    [Description("移动审批意见模版管理列表")]
    public class MobOpinionManageList : AbstractMobileListPlugin
    {
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key)
            {
                case "FLayDel": // 删除
                    DeleteItem(e);
                    break;
                case "FTabBack": // 返回
                    Back();
                    break;
            }
        }

        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // This is appended to every query of this list, so only templates whose private flag
            // is '1' appear.
            e.AppendQueryFilter(" FIsPrivate = '1' ");
        }

        protected virtual void DeleteItem(ButtonClickEventArgs e)
        {
            // Without a selected row, or without its data row, nothing happens.
            if (this.ListView.CurrentSelectedRowInfo == null)
            {
                return;
            }
            Form billMeta = this.ListModel.BillBusinessInfo.GetForm();
            var datarow = this.ListView.CurrentSelectedRowInfo.DataRow;
            if (datarow == null)
            {
                return;
            }
            string pk = billMeta.PkFieldName;
            // The key is read from the row under the bill's primary-key field name and captured
            // for the confirmation callback below.
            object id = datarow[pk];
            // If the value is neither "1" nor a parsable boolean, isPrivate stays false, so the row is treated as
            // non-private and is not deleted.
            string privateFlag = Convert.ToString(datarow["FISPRIVATE"]);
            bool.TryParse(privateFlag, out bool isPrivate);
            isPrivate = isPrivate || privateFlag == "1";
            //删除非私有型
            if(!isPrivate)
            {
                ((IDynamicFormView)this.View).ShowMessage(ResManager.LoadKDString("非私有型无法删除！", "00215573030032802", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            // A missing row name shows as an empty quote in the prompt.
            string message = string.Format(ResManager.LoadKDString("是否删除'{0}'?", "00215573030032803", SubSystemType.WF), (this.ListView.CurrentSelectedRowInfo.Name ?? string.Empty));
            ((IDynamicFormView)this.View).ShowMessage(message, MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
            {
                // Runs when the user answers; anything but Yes leaves the row untouched.
                if (result != MessageBoxResult.Yes)
                {
                    return;
                }

                // Deletes by the captured key, then refreshes so the removed row disappears from
                // the list.
                BusinessDataServiceHelper.Delete(this.Context, new object[] { id }, this.ListModel.BillBusinessInfo.GetDynamicObjectType());
                ((IDynamicFormView)this.ListView).Refresh();
            }, "", MessageBoxType.Notice);
        }

        protected virtual void Back()
        {
            if (this.View.ParentFormView != null)
            {
                this.View.ParentFormView.Refresh();
            }
            this.View.Close();
        }
    }
}
