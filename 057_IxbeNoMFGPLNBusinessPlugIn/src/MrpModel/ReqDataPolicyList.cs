/*
 * Handles the reset button on the list of REQ data policies. After a function permission check and
 * a Yes/No confirmation, it asks the service helper to reset policy data, reloads the list and
 * reports completion.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.MrpModel
{
    /// <summary>
    /// 需求策略方案列表插件
    /// </summary>
    [Description("业务建模--REQ数据策略列表插件")]
    public class ReqDataPolicyList : AbstractMFGListPlugIn
    {
        /// <summary>
        /// 菜单按钮点击事件
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // The key is upper-cased, so the label must be upper case. Without the permission, the
            // click is cancelled with a message naming the form, and no confirmation appears.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBRESET":
                    { // 左上角重置按钮
                        // 功能过权限
                        var authResult = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(this.View.Context, new Kingdee.BOS.Core.Permission.BusinessObject()
                        {
                            Id = this.View.OpenParameter.FormId
                        }, "39b71c0d7f8a49f8a95e5fbcf077506e");
                        if (!authResult.Passed)
                        {
                            this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“重置”权限！", "015098000003455", SubSystemType.MFG), this.View.OpenParameter.FormMetaData.Name));
                            e.Cancel = true;
                            return;
                        }
                        this.View.ShowMessage(ResManager.LoadKDString("全部重置会恢复所有系统预置数据,是否继续?", "015098000003459", SubSystemType.MFG),
                            MessageBoxOptions.YesNo, result =>
                            {
                                // ResetData runs only on Yes; any other answer sets Cancel on the
                                // original event args from inside the callback.
                                if (result == MessageBoxResult.Yes)
                                { // 确认
                                    this.ResetData();
                                }
                                else
                                {
                                    e.Cancel = true;
                                }
                            });
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 重置为系统预置状态
        /// </summary>
        private void ResetData()
        {
            // Passes null where the edit plugin passes one preset model id. No preset-id check is
            // made here, and the list is refreshed before the message is shown.
            MrpModelServiceHelper.ResetDataPolicyData(this.Context, null);
            this.View.Refresh();
            this.View.ShowMessage(ResManager.LoadKDString("数据模型已全部重置.", "015098000003463", SubSystemType.MFG));
        }
    }
}
