/*
 * Turns master-plan adjustment rows into new plan order data objects and then ties those orders to
 * reservation records. CreatePlanOrder fills one new order per row whose adjustment quantity is
 * positive. It also files each created object under the row's reservation link id in the caller's
 * dictionary. CreateReserveLinkEntryData reads order ids, bill numbers and base quantities from
 * those objects, so it runs after CreatePlanOrder has filled that dictionary. It then copies those
 * values into new supply entries on the matching reservation link views.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MasterPlanApproval;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
namespace IxbeNo.MFG.PLN.App.Core.MasterPlanApproval.MasterPlanApprovalAction
{
    public class MPAAddDataAction
    {
        /// <summary>
        /// 生成计划订单
        /// </summary>
        /// <returns></returns>
        public List<DynamicObject> CreatePlanOrder(List<AdjustObjectView> lstAddNewEntryRow, Context ctx, FormMetadata metaData,ref Dictionary<long, List<DynamicObject>> planSupplyReserveAdd)
        {
            // Returned empty when there are no adjustment rows, so callers get a list rather than
            // null.
            List<DynamicObject> list = new List<DynamicObject>();
            // 生成计划订单
            if (ListUtils.IsEmpty(lstAddNewEntryRow))
            {
                return list;
            }
            // One add-new view is reused for every row. Each pass calls CreateNewData before
            // setting fields, so the object added to the list and dictionary is the one just built
            // for that row.
            IDynamicFormView view = MFGBaseDataHelperUtil.CreateBillAddNewView(ctx, metaData);
            foreach (var item in lstAddNewEntryRow)
            {
                decimal planQty = item.FAAdjustQty;
                // Rows whose adjusted quantity is zero or negative produce no order and no
                // reservation grouping. For example, FAAdjustQty 0 is skipped, while 5 becomes a
                // firm quantity of 5.
                if (planQty <= 0)
                {
                    continue;
                }
                var rowMaterial = item.FMaterial;
                // Throws if the material has no MaterialPlan row, since materialPlan is used
                // unchecked; planningStrategy is read but not used below.
                DynamicObject materialPlan = (rowMaterial["MaterialPlan"] as DynamicObjectCollection).FirstOrDefault();
                string planningStrategy = materialPlan.GetDynamicValue<string>("PlanningStrategy", null);
                view.Model.CreateNewData();
                view.Model.DataObject["FFormId"] = "PLN_PLANORDER";
                // The same fixed bill type id is applied to every generated order.
                string billTypeId = "4c1b07214adb4651aa2437ef48738af9";
                view.Model.SetValue("FBillTypeID", billTypeId);
                view.Model.SetValue("FDemandOrgId", item.FABizOrgId);
                // The supply organization and the production department both come from the work
                // center object, with 0 used when the value is absent.
                view.Model.SetValue("FSupplyOrgId", item.FCenterId.GetDynamicValue("UseOrgId_Id", 0L));
                view.Model.SetValue("FMaterialId", item.FAMaterialId);
                view.Model.SetValue("FUnitId", item.FAUnitId);
                view.Model.SetValue("FFirmQty", planQty);
                view.Model.SetValue("FFirmStartDate", item.FAPlanStartDate);
                var workCenterId = item.FCenterId.GetDynamicValue("WorkShopID_Id", 0L);
                view.Model.SetValue("FPrdDeptId", workCenterId);
                view.Model.SetValue("FMrpNote", "本单据由主计划编制产生");
                view.Model.SetValue("FSaleOrderNo", item.FDemandBillInfo);//销售订单/计划需求单编号
                view.Model.SetValue("FSaleOrderEntryId", item.FDemandBillEntryId);//订单分录/计划需求分录内码
                view.Model.SetValue("FSaleOrderId", item.FDemandBillId);//销售订单id/计划需求单ID
                view.Model.SetValue("FSaleOrderEntrySeq", item.FDemandBillEntrySeq);//订单分录行号/计划需求分录行号
                view.Model.SetValue("FFirmStartDate", item.FAPlanStartDate);//计划开工日期

                // Demand type is 1 for sales-order demand and 2 for forecast demand; any other
                // source form leaves the field as the new data holds it.
                if (item.FDemandBillFormId.EqualsIgnoreCase("SAL_SaleOrder"))
                {
                    view.Model.SetValue("FDemandType", "1");
                }
                else if (item.FDemandBillFormId.EqualsIgnoreCase("PLN_FORECAST"))
                {
                    view.Model.SetValue("FDemandType", "2");
                }
                
                list.Add(view.Model.DataObject);
                // Rows that share a reservation link id build up one list. For example, two rows
                // with link 7 give planSupplyReserveAdd[7] two orders. The dictionary is only
                // added to, so entries already present from the caller are kept.
                if (planSupplyReserveAdd.Keys.Contains(item.FReservLinkId))
                {
                    planSupplyReserveAdd[item.FReservLinkId].Add(view.Model.DataObject);
                }
                else
                {
                    planSupplyReserveAdd.Add(item.FReservLinkId, new List<DynamicObject>() { view.Model.DataObject });
                }

            }
            return list;
        }

        public void CreateReserveLinkEntryData(Dictionary<long, ReserveLinkView> allReserveLink, Dictionary<long, List<DynamicObject>> planSupplyReserveAdd)
        {
            // Only reservation links that received new plan orders get entries; links missing from
            // the dictionary are left as they are.
            foreach (var item in allReserveLink)
            {
                List<DynamicObject> lstRow = null;
                if (!planSupplyReserveAdd.TryGetValue(item.Key, out lstRow))
                {
                    continue;
                }
                foreach (var row in lstRow)
                {
                    // Each plan order adds one supply entry to that link's entity list. The entry
                    // has an empty entry id and entity key, fixed priority 30 and no stock,
                    // location or lot.
                    var reserveRow = item.Value.EntityList.AddNew();
                    reserveRow.SupplyFormID_Id = "PLN_PLANORDER";
                    // The same order id is stored both as text in SupplyInterID and as a number in
                    // IntSupplyId.
                    reserveRow.SupplyInterID = row.GetDynamicValue<string>("Id", null);
                    reserveRow.SupplyEntryID = string.Empty;
                    reserveRow.DataEntity["IntSupplyId"] = row.GetDynamicValue("Id", 0L);
                    reserveRow.SupplyBillNO = row.GetDynamicValue<string>("BillNo", null);// ~ 单据编号
                    reserveRow.BaseSupplyQty = row.GetDynamicValue("BaseFirmQty", 0.00M);//~基本计划量
                    reserveRow.LinkType = "0";
                    reserveRow.BaseSupplyUnitID_Id = row.GetDynamicValue("BaseUnitId_Id", 0L);//~ 基本单位ID.
                    reserveRow.SupplyEntityKey = "";
                    reserveRow.SupplyDate = row.GetDynamicValue<DateTime>("FirmStartDate", default(DateTime));
                    reserveRow.SupplyMaterialID_Id = row.GetDynamicValue("MaterialId_Id", 0L);//~物料编码.
                    reserveRow.SupplyOrgId_Id = row.GetDynamicValue("SupplyOrgId_Id", 0L);//~计划组织.
                    reserveRow.SupplyPriority = 30;
                    reserveRow.SupplyStockID_Id = 0;//~ 计划仓库
                    reserveRow.SupplyStockLocID_Id = 0;//~库位
                    reserveRow.SupplyLot_Id = 0;//~批号                    
                    reserveRow.SupplyLot_Text = "";//~批号文本
                    reserveRow.SupplyMtoNO = row.GetDynamicValue<string>("MtoNo", null);
                    reserveRow.SupplyBomID_Id = row.GetDynamicValue("BomId_Id", 0L);
                    reserveRow.SupplyAuxpropID_Id = row.GetDynamicValue("AuxPropId_Id", 0L);//~ 辅助属性.
                    var pLSubHead = row["PLSubHead"] as DynamicObjectCollection;
                    // Yield rate is 100 when the order has no PLSubHead row, and a stored 0 is
                    // also turned into 100. For example, 0 becomes 100 and 95 stays 95.
                    decimal yieldRate = 100.0M;
                    if (!ListUtils.IsEmpty(pLSubHead))
                    {
                        yieldRate = pLSubHead[0].GetDynamicValue("YieldRate", 0.00M);
                    }
                    reserveRow.YieldRate = yieldRate == 0.00M ? 100.0M : yieldRate;
                    // Marks the entry as created by this scheduling path.
                    reserveRow.DataEntity["SupplyRemarks"] = "ScheduleCreateReserveLink";// 计划订单来源
                }
            }
        }

    }
}
