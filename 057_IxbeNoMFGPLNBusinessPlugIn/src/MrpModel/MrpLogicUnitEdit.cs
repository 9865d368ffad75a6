/*
 * Handles the reset button on the edit form of one MRP logic unit. The key is upper-cased, so
 * tbReset in any casing triggers it. After a function permission check on the opened form and a
 * Yes in the confirmation prompt, ResetData compares the record's FID with a fixed list of preset
 * ids. A preset record is reset through the service, then the form refreshes and names it by
 * FNumber; any other record only gets a notification and is left unchanged.
 */
namespace IxbeNo.MFG.PLN.Business.PlugIn.MrpModel
{
    using Kingdee.BOS.Core.Bill;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.Permission;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.ServiceHelper;
    using IxbeNo.Core.MFG.Utils;
    using IxbeNo.MFG.BusinessCommon.BillPlugIn;
    using IxbeNo.MFG.ServiceHelper.PLN;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    [Description("业务建模--MRP逻辑单元编辑插件")]
    public class MrpLogicUnitEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// FID values that count as system preset records. ResetData resets only these, and
        /// membership is an exact string match, so an FID such as "40158" qualifies but any other
        /// value does not.
        /// </summary>
        private static readonly List<string> preSetIds = new List<string> { "40158", "40159", "40160", "40162", "40163", "40164", "40165", "40166", "40255", "40317", "41065" };

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            PermissionAuthResult result;
            BusinessObject permissionObject;
            base.BarItemClick(e);
            // Upper-casing lets tbReset, TBRESET or any mix reach the reset branch; every other
            // key does nothing beyond the base handler.
            string upper = e.BarItemKey.ToUpper();
            if ((upper != null) && (upper == "TBRESET"))
            {
                permissionObject = new BusinessObject {
                    Id = base.View.OpenParameter.FormId
                };
                // This is the same fixed permission item as on the list forms, checked here for
                // this form's id.
                result = PermissionServiceHelper.FuncPermissionAuth(base.View.Context, permissionObject, "39b71c0d7f8a49f8a95e5fbcf077506e");
                if (!result.Passed)
                {
                    base.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“重置”权限！", "015098000003455", SubSystemType.BOS, new object[0]), base.View.OpenParameter.FormMetaData.Name), MessageBoxType.Notice);
                    e.Cancel = true;
                }
                else
                {
                    IBillView view = base.View;
                    string message = ResManager.LoadKDString("重置数据会恢复成系统预置的状态,是否继续?", "015098000003456", SubSystemType.BOS, new object[0]);
                    MessageBoxOptions options = MessageBoxOptions.YesNo;
                    MessageBoxType notice = MessageBoxType.Notice;
                    // The reset happens only when the user answers Yes; otherwise Cancel is set on
                    // the captured event.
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
            // FID is read as a string so it can be compared directly with the string entries of
            // the preset list.
            string str = MFGBillUtil.GetValue<string>(base.View.Model, "FID", -1, "0", null);
            if (!preSetIds.Contains(str))
            {
                // For a record outside the preset list nothing is reset; the notification names
                // the record by its FNumber.
                base.View.ShowNotificationMessage(string.Format(ResManager.LoadKDString("逻辑模型{0}不是系统预置的数据,不需要重置.", "015098000003464", SubSystemType.BOS, new object[0]), MFGBillUtil.GetValue<string>(base.View.Model, "FNumber", -1, "", null)), "", MessageBoxType.Notice);
            }
            else
            {
                // Only this record's FID is passed, so just this logic unit is reset. Refresh runs
                // before the notice, so FNumber is read again from the refreshed model.
                MrpModelServiceHelper.ResetLogicUnitData(base.Context, str);
                base.View.Refresh();
                base.View.ShowMessage(string.Format(ResManager.LoadKDString("逻辑模型{0}已重置为系统预置状态.", "015098000003465", SubSystemType.BOS, new object[0]), MFGBillUtil.GetValue<string>(base.View.Model, "FNumber", -1, "", null)), MessageBoxType.Notice);
            }
        }
    }
}
