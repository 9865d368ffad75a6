/*
 * List-form counterpart of the MRP algorithm model reset. It uses the same permission check and
 * Yes/No confirmation as the edit form. On Yes it calls the reset service without a model id and
 * does not check for preset IDs, then refreshes the list.
 */
using System;

using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

using System.ComponentModel;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Core;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;

namespace IxbeNo.MFG.PLN.Business.PlugIn.MrpModel
{
    [Description("业务建模--MRP算法模型列表插件")]
    public class MrpBusinessModelList : AbstractMFGListPlugIn
    {
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey.ToUpper())
            {
                case "TBRESET":
                    var ctx = (View as IDynamicFormView).Context;
                    var businessObj = new BusinessObject();
                    // The list view's OpenParameter is used directly for the form id, whereas the
                    // edit form casts it to DynamicFormOpenParameter.
                    businessObj.Id = this.View.OpenParameter.FormId;
                    var auth = PermissionServiceHelper.FuncPermissionAuth(ctx, businessObj, "39b71c0d7f8a49f8a95e5fbcf077506e");
                    if (!auth.Passed)
                    {
                        this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“重置”权限！", "015098000003455", SubSystemType.MFG), this.View.OpenParameter.FormMetaData.Name));
                        e.Cancel = true;
                        return;
                    }

                    View.ShowMessage(ResManager.LoadKDString("全部重置会恢复所有系统预置数据,是否继续?", "015098000003459", SubSystemType.MFG),
               MessageBoxOptions.YesNo, result =>
               {
                   // ResetData runs only when the user answers Yes; any other answer marks the
                   // click as cancelled.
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
            // Passes null instead of a single FID; the confirmation and result messages describe
            // this as resetting all models. The list is refreshed afterwards so its rows reflect
            // the reset.
            MrpModelServiceHelper.ResetBusinessModelData(Context,null);
            View.Refresh();
            View.ShowMessage(ResManager.LoadKDString("算法模型已全部重置.", "015098000003460", SubSystemType.MFG));
        }

    }

}
