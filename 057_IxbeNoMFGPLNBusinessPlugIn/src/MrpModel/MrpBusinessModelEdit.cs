/*
 * Handles the reset toolbar button on the MRP algorithm model edit form. It first checks a
 * function permission for the open form; if that fails, it shows a message and cancels. Otherwise
 * it asks for confirmation, and only on Yes does it reset the current model, provided its FID is
 * one of the preset IDs. It then refreshes the view and reports the result.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

using System.ComponentModel;

using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.Core.CommonFilter;

namespace IxbeNo.MFG.PLN.Business.PlugIn.MrpModel
{
    [Description("业务建模--MRP算法模型编辑插件")]
    public class MrpBusinessModelEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// These are the model IDs that count as system preset. The edit form can reset only these;
        /// any other model just gets a notification.
        /// </summary>
        private static readonly List<string> preSetIds = new List<string>() { "40167", "40290" };

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey.ToUpper())
            {
                case "TBRESET":
                    var ctx = (View as IDynamicFormView).Context;
                    var businessObj = new BusinessObject();
                    businessObj.Id = (View.OpenParameter as DynamicFormOpenParameter).FormId;
                    // The check runs against the id of the form being edited, and the last
                    // argument is a fixed permission item id.
                    var auth = PermissionServiceHelper.FuncPermissionAuth(ctx, businessObj, "39b71c0d7f8a49f8a95e5fbcf077506e");
                    if (!auth.Passed)
                    {
                        View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“重置”权限！", "015098000003455", SubSystemType.MFG), (View.OpenParameter as DynamicFormOpenParameter).FormMetaData.Name));
                        e.Cancel = true;
                        return;
                    }

                    View.ShowMessage(ResManager.LoadKDString("重置数据会恢复成系统预置的状态,是否继续?", "015098000003456", SubSystemType.MFG),
               MessageBoxOptions.YesNo, result =>
               {
                   if (result == MessageBoxResult.Yes)
                   {
                       ResetData();
                   }
                   else
                   {
                       e.Cancel = true;
                   }
               });
                    break;
            }
            
        }

        /// <summary>
        /// 还原为预置的状态
        /// </summary>
        private void ResetData()
        {
            var id = MFGBillUtil.GetValue<string>(View.Model, "FID");
            // FID is read as a string and compared exactly. For example, "40167" passes, while any
            // other id stops here with nothing changed.
            if (!preSetIds.Contains(id))
            {
                View.ShowNotificationMessage(string.Format(ResManager.LoadKDString("算法模型{0}不是系统预置的数据,不需要重置.", "015098000003457", SubSystemType.MFG), MFGBillUtil.GetValue<string>(View.Model, "FNumber")));
                return;
            }
            // The view is refreshed after the reset so it shows the restored values; FNumber for
            // the message is then read from the refreshed model.
            MrpModelServiceHelper.ResetBusinessModelData(Context, id);
            View.Refresh();
            View.ShowMessage(string.Format(ResManager.LoadKDString("算法模型{0}已重置为系统预置状态.", "015098000003458", SubSystemType.MFG), MFGBillUtil.GetValue<string>(View.Model, "FNumber")));
        }

    }

}
