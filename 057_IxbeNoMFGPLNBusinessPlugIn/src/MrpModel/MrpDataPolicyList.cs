/*
 * Handles two toolbar buttons on the list of MRP data policies. For tbReset, the user must first
 * pass a fixed function permission check for the opened form. Only then does a Yes/No prompt
 * appear, and Yes runs ResetData, which resets the policy data, refreshes the list and confirms.
 * For tbCleareCache, two caches are cleared in turn and a notice is shown.
 */
namespace IxbeNo.MFG.PLN.Business.PlugIn.MrpModel
{
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.Permission;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.ServiceHelper;
    using IxbeNo.MFG.BusinessCommon.BillPlugIn;
    using IxbeNo.MFG.ServiceHelper;
    using IxbeNo.MFG.ServiceHelper.PLN;
    using System;
    using System.ComponentModel;

    [Description("业务建模--MRP数据策略列表插件")]
    public class MrpDataPolicyList : AbstractMFGListPlugIn
    {
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            PermissionAuthResult result;
            BusinessObject permissionObject;
            // The base handler runs for every button before the key is examined here.
            base.BarItemClick(e);
            string key = e.BarItemKey;
            if (key != null)
            {
                // Keys are compared exactly as given, so another casing matches neither branch,
                // and any key other than tbReset ends at the return below.
                if (!(key == "tbReset"))
                {
                    if (key == "tbCleareCache")
                    {
                        // The general MFG cache and then the MRP metadata cache are cleared, so
                        // the success notice appears only if neither call throws.
                        MFGServiceHelper.ClearMFGCacheData(base.Context);
                        MrpComputeServiceHelper.CleareMrpMetaDataCache(base.Context);
                        base.View.ShowMessage(ResManager.LoadKDString("清除缓存成功!", "015098000025387", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                    }
                    return;
                }
                permissionObject = new BusinessObject {
                    Id = base.View.OpenParameter.FormId
                };
                // The permission is checked against the form id of the opened view, using a fixed
                // permission item string.
                result = PermissionServiceHelper.FuncPermissionAuth(base.View.Context, permissionObject, "39b71c0d7f8a49f8a95e5fbcf077506e");
                if (!result.Passed)
                {
                    base.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“重置”权限！", "015098000003455", SubSystemType.BOS, new object[0]), base.View.OpenParameter.FormMetaData.Name), MessageBoxType.Notice);
                    // When permission is refused, the click is cancelled and no prompt is shown.
                    e.Cancel = true;
                }
                else
                {
                    IDynamicFormView view = base.View;
                    string message = ResManager.LoadKDString("全部重置会恢复所有系统预置数据,是否继续?", "015098000003459", SubSystemType.BOS, new object[0]);
                    MessageBoxOptions options = MessageBoxOptions.YesNo;
                    MessageBoxType notice = MessageBoxType.Notice;
                    // ShowMessage returns before the user answers, so the reset runs only inside
                    // this callback; any answer other than Yes sets Cancel on the captured event
                    // instead.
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
            // No record id is passed here, unlike the logic unit edit form, which passes the
            // current FID; the refresh afterwards reloads the list before the notice is shown.
            MrpModelServiceHelper.ResetDataPolicyData(base.Context, null);
            base.View.Refresh();
            base.View.ShowMessage(ResManager.LoadKDString("数据模型已全部重置.", "015098000003463", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
        }
    }
}
