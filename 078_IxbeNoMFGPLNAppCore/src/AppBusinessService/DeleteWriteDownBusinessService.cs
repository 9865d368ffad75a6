/*
 * Restores requirement orders when the bills that wrote them down are deleted or otherwise
 * reversed. DoActionBatch runs only when the stock parameter setting matches the current
 * operation. It then loads the write-down records whose business form and inner ids match the
 * processed bills, and passes them to BackWriteDownList. That method adds each record's
 * written-down quantity back onto its requirement order and recomputes the order's remaining
 * quantity and close status. It saves the orders and, unless the save reports failure, deletes the
 * records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService
{
    /// <summary>
    /// 删除冲销单数据后回写需求跟单的任务数量及剩余数量
    /// </summary>
    public class DeleteWriteDownBusinessService : AbstractMfgAppBusinessService
    {
        /// <summary>
        /// 请求批量操作
        /// </summary>
        public override bool RequestBatchProcess
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 是否支持行动点
        /// </summary>
        public override bool SupportActionPoint
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 行动点
        /// </summary>
        public override int ActionPoint
        {
            get
            {
                return 1;
            }
        }

        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            CommonService commonService = new CommonService();
            // The setting defaults to "2" when not configured.
            object redStockPointSet = commonService.GetSystemProfile<string>(e.Context, 0, "STK_StockParameter", "UpdateStockPoint", "2");
            // A "Delete" operation maps to "1" and any other operation to "2", so with the setting
            // at "1" only deletes proceed and every other operation returns here.
            string redStockSign = e.FormOperation.Operation.Equals("Delete") ? "1" : "2";
            if (!redStockSign.Equals(redStockPointSet.ToString()))
            {
                return;
            }
            if (ListUtils.IsEmpty(e.DataEntities))
            {
                return;
            }
            string formId = e.FullBusinessInfo.GetForm().Id;
            var ids = e.DataEntities.Select(o => Convert.ToInt64(o["Id"]));
            FormMetadata mgrRecordMeta = (FormMetadata)AppServiceContext.MetadataService.Load(e.Context, "PLN_WRITEDOWNRECORD", true);
            // 查询冲销记录表内容
            QueryBuilderParemeter param = new QueryBuilderParemeter();
            param.FormId = "PLN_WRITEDOWNRECORD";
            param.FilterClauseWihtKey = "FBIZFORMID = @bizFormId ";
            param.SqlParams.Add(new SqlParam("@bizFormId", KDDbType.String, formId));
            ExtJoinTableDescription join1 = new ExtJoinTableDescription();
            // Joining the split id list on FBIZINTERID limits the records to those written by the
            // bills in this batch.
            join1.TableName = "TABLE(fn_StrSplit(@spFId,',',1))";
            join1.TableNameAs = "sp";
            join1.FieldName = "FId";
            join1.ScourceKey = "FBIZINTERID";
            param.ExtJoinTables.Add(join1);
            // Distinct removes repeated bill ids before they are passed as the table parameter.
            param.SqlParams.Add(new SqlParam("@spFId", KDDbType.udt_inttable, ids.Distinct().ToArray()));
            var recordItems = AppServiceContext.ViewService.Load(e.Context, mgrRecordMeta.BusinessInfo.GetDynamicObjectType(), param);
            BackWriteDownList(e.Context, recordItems);
        }

        /// <summary>
        /// 根据冲销记录表，回写需求订单
        /// </summary>
        /// <param name="recordItems"></param>
        private void BackWriteDownList(Context ctx, DynamicObject[] recordItems)
        {
            if (ListUtils.IsEmpty(recordItems))
            {
                return;
            }

            FormMetadata requirementMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_REQUIREMENTORDER", true);
            FormMetadata recordMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_WRITEDOWNRECORD", true);

            // 查询需求订单数据
            var roObjIds = recordItems.Select(o => o["RoId"]);
            // Orders that cannot be loaded are absent from roDict, and their records are skipped
            // at the null check below.
            var roData = AppServiceContext.ViewService.Load(ctx, roObjIds.ToArray(), requirementMeta.BusinessInfo.GetDynamicObjectType());
            var roDict = roData.ToDictionary(o => Convert.ToInt64(o["Id"]), o => o);

            // 回写需求订单的剩余数量及关闭状态
            List<DynamicObject> saveRoList = new List<DynamicObject>();//回滚后需求订单
            foreach (var item in recordItems)
            {
                //回写需求订单的剩余数量
                long roId = Convert.ToInt64(item["RoId"]);
                DynamicObject mO = null;
                roDict.TryGetValue(roId, out mO);

                if (mO != null)
                {
                    decimal wdqty = Convert.ToDecimal(item["WdQty"]);
                    // For example, a remaining base quantity of 40 with a record WdQty of 10
                    // becomes 50.
                    mO["ReMainBaseQty"] = wdqty + (Convert.ToDecimal(mO["ReMainBaseQty"]));
                    GetUnitConvertRateArgs _convertRateArgs = new GetUnitConvertRateArgs();
                    // The unit rate is looked up per record from the material's master id,
                    // converting from the order's base unit to its order unit.
                    _convertRateArgs.MasterId = Convert.ToInt64((mO["MaterialId"] as DynamicObject)["msterID"]);
                    _convertRateArgs.SourceUnitId = Convert.ToInt64(mO["BaseUnitId_Id"]);
                    _convertRateArgs.DestUnitId = Convert.ToInt64(mO["UnitId_Id"]);
                    UnitConvert unitConvert = AppServiceContext.BDService.GetUnitConvertRate(ctx, _convertRateArgs);
                    mO["RemainQty"] = unitConvert.ConvertQty(Convert.ToDecimal(mO["RemainBaseQty"]), "");
                    // Empty status and the manual close status "C" are left unchanged.
                    if (!ObjectUtils.IsNullOrEmpty(mO["IsClosed"]) && !StringUtils.EqualsIgnoreCase(mO["IsClosed"].ToString(), "C")) //非人工关闭
                    {
                        // A remaining base value of exactly zero gives "B", and anything else
                        // gives "A".
                        mO["IsClosed"] = Convert.ToDecimal(mO["RemainBaseQty"]) == 0 ? "B" : "A";
                    }
                    // Several records can point to the same order; they all update one shared
                    // object, which is queued only once.
                    if (!saveRoList.Contains(mO))
                    {
                        saveRoList.Add(mO);
                    }
                }
            }
            var saveResult = AppServiceContext.SaveService.Save(ctx, requirementMeta.BusinessInfo, saveRoList.ToArray(), null, "");//回滚后需求订单
            // A null result is treated as success.
            if (saveResult != null && !saveResult.IsSuccess)
            {
                return;
            }
            var idObjs = recordItems.Select(o => o["Id"]);
            // Records are deleted only after the orders are saved, so a failed save leaves them in
            // place.
            AppServiceContext.DeleteService.Delete(ctx, idObjs.ToArray(), recordMeta.BusinessInfo.GetDynamicObjectType());
        }
    }
}
