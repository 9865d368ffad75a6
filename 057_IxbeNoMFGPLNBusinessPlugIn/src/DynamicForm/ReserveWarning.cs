/*
 * Fills the warning detail grid of the reserve warning form before data binding. It reads the
 * TranId open parameter and loads warning rows through ReserveLinkServiceHelper. It copies each
 * row into a new FWarningDetail entry row and then loads the referenced base data so those fields
 * can display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 预留预警界面客户端插件
    /// </summary>
    [Description("预留预警界面客户端插件")]
    public class ReserveWarning : AbstractDynamicFormPlugIn
    {
        #region 重载方法
        /// <summary>
        /// 绑定数据前
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);

            this.FillWarningData();
        }
        #endregion

        #region 私有
        /// <summary>
        /// 获取预警数据
        /// </summary>
        private void FillWarningData()
        {
            // 获取参数Key
            var tranIdObj = this.View.OpenParameter.GetCustomParameter("TranId", true);
            // Without a TranId value the grid is left as it was and no query is made.
            if (tranIdObj == null || string.IsNullOrWhiteSpace(tranIdObj.ToString()))
            {
                return;
            }

            // 读取预警信息
            IEnumerable<DynamicObject> warnInfo = ReserveLinkServiceHelper.GetReserveWarningInfo(this.View.Context, tranIdObj.ToString().Trim());
            // Returning before Clear keeps any existing rows when the query yields nothing.
            if (warnInfo.Count() < 1)
            {
                return;
            }

            // 显示预警明细
            var entity = this.View.BusinessInfo.GetEntryEntity("FWarningDetail");
            DynamicObjectCollection collection = this.Model.GetEntityDataObject(entity);
            // Existing rows are cleared so that repeated binding does not add the same warnings
            // twice.
            collection.Clear();

            var objType = entity.DynamicObjectType;
            int index = 1;
            foreach (var item in warnInfo)
            {
                DynamicObject newItem = new DynamicObject(objType);
                // Seq runs 1, 2, 3 in the order the helper returned the rows.
                newItem["Seq"] = index++;
                newItem["MaterialId_Id"] = item["FMaterialId"];
                newItem["DemandFormId_Id"] = item["FDemandFormId"];
                newItem["DemandBillNo"] = item["FDemandBillNo"];
                // The entry id fields take the entry sequence number columns, not internal entry
                // keys.
                newItem["DemandEntryId"] = item["FDEMANDENTRYSEQNO"];
                newItem["DemandDate"] = item["FDemandDate"];
                newItem["SupplyFormId_Id"] = item["FSupplyFormId"];
                newItem["SupplyBillNo"] = item["FSupplyBillNo"];
                newItem["SupplyEntryId"] = item["FSUPPLYENTRYSEQNO"];
                newItem["SupplyDate"] = item["FSupplyDate"];
                newItem["SupplyQty"] = item["FSupplyQty"];
                // The fields ending in _Id hold only raw ids at this point; the referenced objects
                // are loaded after the loop.
                newItem["UnitID_Id"] = item["FUnitID"];

                collection.Add(newItem);
            }

            // 获取引用属性
            Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(base.Context, collection.ToArray(), objType, false);
        }
        #endregion
    }
}
