/*
 * Builds stock alert setting records from parameter objects and saves them in one batch through
 * the platform save service. BatchNew loads the "BD_StockAlert" form metadata and creates one
 * dynamic object per parameter. For parameters with a positive FID, it also loads the stored
 * records with those ids. SetUpdateValue copies the incoming values onto each loaded record and
 * puts that record into the batch in place of the fresh object. Parameters without a positive FID
 * go to the save as fresh objects with no Id.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 库存预警设置业务接口实现
    /// </summary>
    public class StockAlertService : IStockAlertService
    {
        /// <summary>
        /// Set on every BatchNew call; being static, it is shared by all instances and holds the
        /// metadata from the most recent call.
        /// </summary>
        protected static FormMetadata StockAlertMeta;

        /// <summary>
        /// 批量新增或修改库存预警设置单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="paramList">参数</param>
        /// <returns></returns>
        public IOperationResult BatchNew(Context ctx, IEnumerable<IxbeNo.Core.SCM.STK.StockAlertParam> paramList)
        {
            FormMetadata stockAlertMeta = ServiceFactory.GetMetaDataService(ctx).Load(ctx, "BD_StockAlert", true) as FormMetadata;
            StockAlertMeta = stockAlertMeta;
            List<DynamicObject> dyList = new List<DynamicObject>();
            DynamicObject customerDo = null;
            // paramList is enumerated here and again below, so it must yield the same items in the
            // same order both times.
            foreach (var o in paramList)
            {
                customerDo = new DynamicObject(stockAlertMeta.BusinessInfo.GetDynamicObjectType());
                customerDo["StockOrg_Id"] = o.StockOrg;
                customerDo["StockId_Id"] = o.StockId;
                customerDo["MaterialId_Id"] = o.MaterialId;
                customerDo["BaseUnitId_Id"] = o.BaseUnitId;
                customerDo["MinStock"] = o.MinStock;
                customerDo["SafeStock"] = o.SafeStock;
                customerDo["ReorderGood"] = o.ReorderGood;
                customerDo["EconReorderQty"] = o.EconReorderQty;
                customerDo["MaxStock"] = o.MaxStock;
                customerDo["Description"] = o.Description;
                customerDo["RowId"] = o.RowId;
                // An FID of zero or less leaves Id unset, so the object goes to the save with no
                // key.
                if (o.FID > 0)
                    customerDo["Id"] = o.FID;
                dyList.Add(customerDo);
            }
            List<Object> pkList = new List<object>();
            // Only positive FIDs are collected; with none, Load receives an empty array.
            foreach (IxbeNo.Core.SCM.STK.StockAlertParam customer in paramList)
            {
                if (customer.FID > 0)
                    pkList.Add(customer.FID);
            }
            IViewService service = ServiceHelper.GetService<IViewService>();
            DynamicObject[] existData = service.Load(ctx, pkList.ToArray(), stockAlertMeta.BusinessInfo.GetDynamicObjectType());
            DynamicObject[] billData = dyList.ToArray();
            //setUpdateValue：将要更新的账单数据dynamicBill 转换修改为 已存在账单类型
            if (existData.Length > 0)
            {
                // Example: a parameter with FID 1001 gives a fresh object with Id 1001; the loaded
                // record 1001 takes its field values and replaces it in billData.
                SetUpdateValue(existData, billData);
            }
            ISaveService saveService = ServiceHelper.GetService<ISaveService>();
            return saveService.Save(ctx, stockAlertMeta.BusinessInfo, billData, null, "");
        }

        /// <summary>
        /// For each loaded record, finds the first batch entry whose Id matches, overwrites the
        /// eleven fields on the loaded record and stores it at that index. The break stops at the
        /// first match, so a duplicate FID later in the batch stays a fresh object carrying that
        /// Id.
        /// </summary>
        private void SetUpdateValue(DynamicObject[] existData, DynamicObject[] billData)
        {
            DynamicObject temp, temp1;
            for (int i = 0; i < existData.Length; i++)
            {
                temp = existData[i];
                for (int j = 0; j < billData.Length; j++)
                {
                    temp1 = billData[j];
                    // Ids are compared as strings, so numeric values of different boxed types
                    // still match; entries with no Id are skipped.
                    if (temp1["Id"] != null && !string.IsNullOrEmpty(temp1["Id"].ToString()) && temp["Id"].ToString().Equals(temp1["Id"].ToString()))
                    {
                        temp["StockOrg_Id"] = temp1["StockOrg_Id"];
                        temp["StockId_Id"] = temp1["StockId_Id"];
                        temp["MaterialId_Id"] = temp1["MaterialId_Id"];
                        temp["BaseUnitId_Id"] = temp1["BaseUnitId_Id"];
                        temp["MinStock"] = temp1["MinStock"];
                        temp["SafeStock"] = temp1["SafeStock"];
                        temp["ReorderGood"] = temp1["ReorderGood"];
                        temp["EconReorderQty"] = temp1["EconReorderQty"];
                        temp["MaxStock"] = temp1["MaxStock"];
                        temp["Description"] = temp1["Description"];
                        temp["RowId"] = temp1["RowId"];
                        billData[j] = temp;
                        break;
                    }
                }
            }
        }
    }
}
