/*
 * Handles the reset button on the list of MRP logic units. As on the edit form, the key is
 * upper-cased, and the function permission for the opened form is checked first; a refused check
 * shows a message and cancels the event. After a Yes in the confirmation, ResetData calls the
 * logic unit reset with null instead of a single record's id. It then refreshes the list and
 * reports that the logic models were reset.
 */
namespace IxbeNo.MFG.PLN.Business.PlugIn.MrpModel
{
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.Permission;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.ServiceHelper;
    using IxbeNo.MFG.BusinessCommon.BillPlugIn;
    using IxbeNo.MFG.ServiceHelper.PLN;
    using System;
    using System.ComponentModel;

    [Description("业务建模--MRP逻辑单元编辑插件")]
    public class MrpLogicUnitList : AbstractMFGListPlugIn
    {
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            PermissionAuthResult result;
            BusinessObject permissionObject;
            base.BarItemClick(e);
            string upper = e.BarItemKey.ToUpper();
            // Upper-casing makes the match case-insensitive; other keys get only the base
            // handling.
            if ((upper != null) && (upper == "TBRESET"))
            {
                permissionObject = new BusinessObject {
                    Id = base.View.OpenParameter.FormId
                };
                // The permission is checked against the list form's own id with the same fixed
                // item string.
                result = PermissionServiceHelper.FuncPermissionAuth(base.View.Context, permissionObject, "39b71c0d7f8a49f8a95e5fbcf077506e");
                if (!result.Passed)
                {
                    base.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“重置”权限！", "015098000003455", SubSystemType.BOS, new object[0]), base.View.OpenParameter.FormMetaData.Name), MessageBoxType.Notice);
                    e.Cancel = true;
                }
                else
                {
                    IDynamicFormView view = base.View;
                    string message = ResManager.LoadKDString("全部重置会恢复所有系统预置数据,是否继续?", "015098000003459", SubSystemType.BOS, new object[0]);
                    MessageBoxOptions options = MessageBoxOptions.YesNo;
                    MessageBoxType notice = MessageBoxType.Notice;
                    // The reset runs only on Yes; any other answer sets Cancel on the captured
                    // event.
                    Action<MessageBoxResult> callback = delegate (MessageBoxResult boxResult) {
                        if (boxResult == MessageBoxResult.Yes)
                        {
                            this.ResetData();
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    };
                    view.ShowMessage(message, options, callback, "", notice);
                }
            }
        }

        private void ResetData()
        {
            // Passing null instead of one FID is what separates this from the edit form's reset;
            // the list is refreshed before the notice.
            MrpModelServiceHelper.ResetLogicUnitData(base.Context, null);
            base.View.Refresh();
            base.View.ShowMessage(ResManager.LoadKDString("逻辑模型已全部重置.", "015098000003466", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
        }
    }
}
