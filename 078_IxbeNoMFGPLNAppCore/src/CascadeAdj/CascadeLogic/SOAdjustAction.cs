/*
 * Applies cascade adjustment rows to sales orders through sales-order change bills, then links the
 * adjustment rows back to the saved change bills. Adjustment rows are matched to change entries by
 * a "source bill id_source entry id" key read from each entry's link rows. Rows whose base
 * quantity changes are gathered and passed in one batch to ConvertUnitQty, which fetches every
 * needed conversion rate in a single call through GetUnitRate and GetUnitKey. RecordRelation
 * writes the change bill number, sequence and ids back onto the adjustment rows. After audit,
 * network-control records of type TBLISTORDERCHANGE are deleted for every linked sales order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.Core.BD; 

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    /// <summary>
    /// 客户订单级联调整（目标单）
    /// </summary>
    public class SOAdjustAction : AbstractCascadeToChange
    {
        /// <summary>
        /// Passes the fixed target form id "SAL_SaleOrder" to the base class with the caller's
        /// change-bill form id.
        /// </summary>
        public SOAdjustAction(Context ctx,string changeBillFormId)
            : base(ctx, "SAL_SaleOrder", changeBillFormId)
        {
        }

        /// <summary>
        /// Fixed bill type id that the base class uses as the target's default; the value is used
        /// as it stands.
        /// </summary>
        protected override string TargetDefaultBillType
        {
            get
            {
                return "6e4b730a35eb4d0da8298ec1e5cc63f1";
            }
        }

        /// <summary>
        /// 级联调整处理方法
        /// </summary>
        /// <param name="cascadeAjdBillData">资源需求单据数据</param>
        /// <param name="lstAdjRows">级联调整单据数据</param>
        /// <returns>处理结果</returns>
        public override IOperationResult Excute(DynamicObject cascadeAjdBillData, List<DynamicObject> lstAdjRows)
        {
            // Adds nothing to the base implementation.
            return base.Excute(cascadeAjdBillData, lstAdjRows);
        }

        /// <summary>
        /// Entry key of the sales order's primary entity, used when pushing to the change bill.
        /// </summary>
        public override string GetPushPrimaryEntityKey()
        {
            return "FSaleOrderEntry";
        }

        /// <summary>
        /// 编辑变更数据相关信息
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="lstChangeBillData"></param>
        public override void EditChangeBillData(List<DynamicObject> lstAjdRows, IEnumerable<DynamicObject> lstChangeBillData)
        {
            // Null or empty input returns at once, leaving the adjustment rows untouched.
            if (ListUtils.IsEmpty(lstChangeBillData))
            {
                return;
            }
            // The key joins ARelationInterId and ARelationEntryId with "_", matching the
            // "SBillId_SId" key built from link rows below. ToDictionary throws ArgumentException
            // if two adjustment rows share a key.
            Dictionary<string, DynamicObject> dicAjd = lstAjdRows.ToDictionary(p => (p.GetDynamicValue<string>("ARelationInterId", null) + "_" + p.GetDynamicValue<string>("ARelationEntryId", null)));
            // Entry rows whose base quantity is changed here; they are converted into the other
            // units in one batch after the loop.
            List<DynamicObject> lstBaseUnitRow = new List<DynamicObject>();
            foreach (var item in lstChangeBillData)
            {
                // Every change bill gets the same localized change reason, whether or not any of
                // its entries matched.
                item["ChangeReason"] = ResManager.LoadKDString("级联调整", "015094000026827", SubSystemType.MFG);

                DynamicObjectCollection lstChangeEntryData = item["SaleOrderChangeEntry"] as DynamicObjectCollection;
                foreach (var entryRow in lstChangeEntryData)
                {
                    DynamicObjectCollection soEntryLink = entryRow["FSaleOrderEntry_Link"] as DynamicObjectCollection;
                    // An entry may carry several link rows; each one that matches applies its
                    // adjustment, so a later match overwrites values set by an earlier one.
                    foreach (DynamicObject linkRow in soEntryLink)
                    {
                        string soKey = string.Format("{0}_{1}", linkRow.GetDynamicValue<string>("SBillId"), linkRow.GetDynamicValue<string>("SId"));
                        DynamicObject adjRow = null;
                        if (dicAjd.TryGetValue(soKey, out adjRow))
                        {
                            string adjType = adjRow.GetDynamicValue<string>("AdjType", null);
                            // Only "C" is passed through unchanged; any other AdjType, null
                            // included, becomes "B" and gets the quantity and date edits.
                            if (adjType == "C")
                            {
                                entryRow["ChangeType"] = "C";
                            }
                            else
                            {
                                entryRow["ChangeType"] = "B";
                                DynamicObjectCollection lstSolPlanData = entryRow["SaleOrderChangeDeliPlan"] as DynamicObjectCollection;
                                decimal oldQty = adjRow.GetDynamicValue<decimal>("ABaseQty", 0);
                                decimal newQty = adjRow.GetDynamicValue<decimal>("ABaseAdjustQty", 0);
                                // A zero or negative adjusted quantity, or one equal to the
                                // original, leaves the quantities untouched and keeps the row out
                                // of unit conversion.
                                if (newQty > 0 && oldQty != newQty)
                                {
                                    lstBaseUnitRow.Add(entryRow);
                                    entryRow["NBaseUnitQty"] = adjRow.GetDynamicValue<decimal>("ABaseAdjustQty", 0);
                                    // Set provisionally; ConvertUnitQty recalculates NSTOCKBASEQTY
                                    // from the stock-unit chain or the sales/stock base ratio.
                                    entryRow["NSTOCKBASEQTY"] = adjRow.GetDynamicValue<decimal>("ABaseAdjustQty", 0);
                                }
                                DateTime adjDate = adjRow.GetDynamicValue<DateTime>("ADsAdjDate", DateTime.MinValue);
                                DateTime beforeDate = adjRow.GetDynamicValue<DateTime>("ADate", DateTime.MinValue);
                                // DateTime.MinValue is the default when no adjusted date is
                                // present, so the date is only written when one is set and it
                                // differs from the original date.
                                if (adjDate > DateTime.MinValue && adjDate != beforeDate)
                                {
                                    entryRow["NDeliveryDate"] = adjDate;
                                    // The entry's delivery plan rows get both the delivery date
                                    // and the planned delivery date, so the plan follows the new
                                    // entry date.
                                    foreach (var deliPlanRow in lstSolPlanData)
                                    {
                                        deliPlanRow["NDeliveryDate"] = adjDate;
                                        deliPlanRow["NPlanDeliveryDate"] = adjDate;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (!ListUtils.IsEmpty(lstBaseUnitRow))
            {
                ConvertUnitQty(lstBaseUnitRow);
            }
        }

        /// <summary>
        /// 记录单据生成关系
        /// </summary>
        /// <param name="lstAjdRows">调整明细数据</param>
        /// <param name="operationResult">操作结果</param>
        public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {
            // Links are only recorded when the save produced no validation errors and at least one
            // saved change bill.
            if (!ListUtils.IsEmpty(operationResult.ValidationErrors) || ListUtils.IsEmpty(operationResult.SuccessDataEnity))
            {
                return;
            }

            // Same key as in EditChangeBillData, with the same duplicate-key exception.
            Dictionary<string, DynamicObject> dicAjd = lstAjdRows.ToDictionary(p => (p.GetDynamicValue<string>("ARelationInterId", null) + "_" + p.GetDynamicValue<string>("ARelationEntryId", null)));

            foreach (var item in operationResult.SuccessDataEnity)
            {
                DynamicObjectCollection lstChangeEntryData = item["SaleOrderChangeEntry"] as DynamicObjectCollection;
                foreach (var entryRow in lstChangeEntryData)
                {
                    DynamicObjectCollection soEntryLink = entryRow["FSaleOrderEntry_Link"] as DynamicObjectCollection;
                    foreach (DynamicObject linkRow in soEntryLink)
                    {
                        string soKey = string.Format("{0}_{1}", linkRow.GetDynamicValue<string>("SBillId"), linkRow.GetDynamicValue<string>("SId"));
                        DynamicObject adjRow = null;
                        if (dicAjd.TryGetValue(soKey, out adjRow))
                        {
                            //变更引用关系
                            adjRow["AdjBillInfo"] = item.GetDynamicValue<string>("BillNo", null) + "/" + entryRow.GetDynamicValue<string>("Seq", null);

                            //变更来源
                            adjRow["ChangeFormId_Id"] = ChangeBillFormdId;
                            // Keeps the change bill and entry ids on the adjustment row, next to
                            // the change form id, so the row points to the exact change entry.
                            adjRow["ChangeBillId"] = item["Id"];
                            adjRow["ChangeEntryId"] = entryRow["Id"];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Derives every unit quantity from NBaseUnitQty in a fixed order: sales quantity, delivery
        /// plan quantity, stock and stock base quantities, then pricing and pricing base
        /// quantities. Each step reads a value written by an earlier step, so the order matters.
        /// </summary>
        public void ConvertUnitQty(List<DynamicObject> lstChangeRow)
        {
            if (ListUtils.IsEmpty(lstChangeRow))
            {
                return;
            }
            // One lookup covers all rows. Each dic[...] below throws KeyNotFoundException if the
            // service returned no rate for that key.
            var dic = GetUnitRate(lstChangeRow);

            // For example, material master 100 with base unit 10 and sales unit 20 gives
            // "100_10_20" for base-to-sales conversion.
            string key = "{0}_{1}_{2}"; //物料_原单位_目标单位
            foreach (var item in lstChangeRow)
            {
                DynamicObjectCollection lstPlanData = item["SaleOrderChangeDeliPlan"] as DynamicObjectCollection;
                DynamicObject material = item.GetDynamicValue<DynamicObject>("MaterialId");
                long msterId = material.GetDynamicValue<long>("msterID");
                // These seven keys must match the seven built by GetUnitKey in unit pairs; a key
                // added here but not there fails at lookup.
                string baseQty2NQty = string.Format(key, msterId, item.GetDynamicValue<long>("BaseUnitId_Id"), item.GetDynamicValue<long>("UnitId_Id"));
                string Qty2StockQty = string.Format(key, msterId, item.GetDynamicValue<long>("UnitId_Id"), item.GetDynamicValue<long>("STOCKUNITID_Id"));
                string StockQty2StockBaseQty = string.Format(key, msterId, item.GetDynamicValue<long>("STOCKUNITID_Id"), item.GetDynamicValue<long>("BaseUnitId_Id"));
                string BaseQty2StockBaseQty = string.Format(key, msterId, item.GetDynamicValue<long>("BaseUnitId_Id"), item.GetDynamicValue<long>("STOCKUNITID_Id"));

                string Qty2PriceQty = string.Format(key, msterId, item.GetDynamicValue<long>("UnitId_Id"), item.GetDynamicValue<long>("PRICEUNITID_Id"));
                string StockQty2PriceQty = string.Format(key, msterId, item.GetDynamicValue<long>("STOCKUNITID_Id"), item.GetDynamicValue<long>("PRICEUNITID_Id"));
                string PriceQty2BaseQty = string.Format(key, msterId, item.GetDynamicValue<long>("PRICEUNITID_Id"), item.GetDynamicValue<long>("BaseUnitId_Id"));
                var rateNQty = dic[baseQty2NQty];
                item["NQty"] = rateNQty.ConvertQty(item.GetDynamicValue<decimal>("NBaseUnitQty", 0), "");
                foreach (var deliPlanRow in lstPlanData)
                {
                    // Every delivery plan row takes the whole new sales quantity.
                    deliPlanRow["NPlanQty"] = item["NQty"];
                }
                // The chain through the stock unit is used unless the sales unit equals
                // SRCBIZUNITID and both SALBASENUM and StockBaseDen are positive. The positive
                // check also keeps the division in the other branch from dividing by zero.
                if (item.GetDynamicValue<long>("UnitId_Id") != item.GetDynamicValue<long>("SRCBIZUNITID_Id")
                    || item.GetDynamicValue<decimal>("SALBASENUM", 0) <= 0
                    || item.GetDynamicValue<decimal>("StockBaseDen", 0) <= 0)
                {
                    var rateUnit2StockUnit = dic[Qty2StockQty];
                    item["NSTOCKQTY"] = rateUnit2StockUnit.ConvertQty(item.GetDynamicValue<decimal>("NQty", 0), "");
                    var rateStock2StockBase = dic[StockQty2StockBaseQty];
                    item["NSTOCKBASEQTY"] = rateStock2StockBase.ConvertQty(item.GetDynamicValue<decimal>("NSTOCKQTY", 0), "");
                }
                else
                {
                    // Direct ratio: NBaseUnitQty 12, StockBaseDen 3 and SALBASENUM 4 give a stock
                    // base quantity of 12 × 3 / 4 = 9. The stock quantity is then converted from
                    // it.
                    item["NSTOCKBASEQTY"] = item.GetDynamicValue<decimal>("NBaseUnitQty", 0)
                        * item.GetDynamicValue<decimal>("StockBaseDen", 0) / item.GetDynamicValue<decimal>("SALBASENUM", 0);
                    var rateUnit2StockBaseUnit = dic[BaseQty2StockBaseQty];
                    item["NSTOCKQTY"] = rateUnit2StockBaseUnit.ConvertQty(item.GetDynamicValue<decimal>("NSTOCKBASEQTY"), "");
                }

                var rateStockQty2PriceQty = dic[StockQty2PriceQty];
                // When the stock-to-pricing conversion is of type ConvertMulit, the pricing
                // quantity comes from the stock quantity; otherwise it comes from the sales
                // quantity.
                if (rateStockQty2PriceQty.ConvertType == UnitConvert.EnumConvertType.ConvertMulit)
                {
                    item["NPRICEQTY"] = rateStockQty2PriceQty.ConvertQty(item.GetDynamicValue<decimal>("NSTOCKQTY", 0), "");
                }
                else
                {
                    //销售单位转换为计价单位
                    var rateQty2PriceQty = dic[Qty2PriceQty];
                    item["NPRICEQTY"] = rateQty2PriceQty.ConvertQty(item.GetDynamicValue<decimal>("NQty", 0), "");
                }

                //计价单位转换为基本单位
                var rate = dic[PriceQty2BaseQty];
                // The pricing base quantity always comes from the pricing quantity set just above,
                // whichever branch set it.
                item["NPRICEBASEQTY"] = rate.ConvertQty(item.GetDynamicValue<decimal>("NPRICEQTY", 0), "");
            }
        }

        /// <summary>
        /// 得到单位换算率
        /// </summary>
        /// <param name="lstChangeEntryData">变更单明细信息</param>
        /// <returns>单位换算率列表</returns>
        public Dictionary<string, UnitConvert> GetUnitRate(IEnumerable<DynamicObject> lstChangeEntryData)
        {
            // An empty dictionary is returned for empty input, without calling the service.
            Dictionary<string, UnitConvert> dic = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstChangeEntryData))
            {
                return dic;
            }
            List<string> lstUnitKeys = new List<string>();
            List<string> subKeys = new List<string>();
            foreach (DynamicObject changeEntryRow in lstChangeEntryData)
            {
                subKeys = GetUnitKey(changeEntryRow);
                foreach (var subKey in subKeys)
                {
                    // Rows that share material and units give the same keys, so each distinct key
                    // is requested only once.
                    if (!lstUnitKeys.Contains(subKey))
                        lstUnitKeys.Add(subKey);
                }
            }
            // A single service call replaces the empty dictionary with the rates for the collected
            // keys.
            dic = AppServiceContext.CommonService.GetUnitConvertRates(_context, lstUnitKeys);
            return dic;

        }

        /// <summary>
        /// 获取单位key
        /// </summary>
        /// <param name="changeEntryRow"></param>
        /// <returns></returns>
        private List<string> GetUnitKey(DynamicObject changeEntryRow)
        {
            // Uses the same "master id_from unit_to unit" format as ConvertUnitQty, so the keys
            // built there find the rates fetched here.
            string key = "{0}_{1}_{2}";
            List<string> lstKey = new List<string>();
            DynamicObject material = changeEntryRow.GetDynamicValue<DynamicObject>("MaterialId");
            long msterId = material.GetDynamicValue<long>("msterID");
            lstKey.Add(string.Format(key, msterId, changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id"), changeEntryRow.GetDynamicValue<long>("UnitId_Id")));
            lstKey.Add(string.Format(key, msterId, changeEntryRow.GetDynamicValue<long>("UnitId_Id"), changeEntryRow.GetDynamicValue<long>("STOCKUNITID_Id")));
            lstKey.Add(string.Format(key, msterId, changeEntryRow.GetDynamicValue<long>("STOCKUNITID_Id"), changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id")));
            lstKey.Add(string.Format(key, msterId, changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id"), changeEntryRow.GetDynamicValue<long>("STOCKUNITID_Id")));

            lstKey.Add(string.Format(key, msterId, changeEntryRow.GetDynamicValue<long>("UnitId_Id"), changeEntryRow.GetDynamicValue<long>("PRICEUNITID_Id")));
            lstKey.Add(string.Format(key, msterId, changeEntryRow.GetDynamicValue<long>("STOCKUNITID_Id"), changeEntryRow.GetDynamicValue<long>("PRICEUNITID_Id")));
            lstKey.Add(string.Format(key, msterId, changeEntryRow.GetDynamicValue<long>("PRICEUNITID_Id"), changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id")));
            return lstKey;
        }

        public override OperateOption GetAuditOperateOption()
        {
            OperateOption operateOption = OperateOption.Create();
            // The change bill's audit runs with the option variable EffectiveAfterAudit set to
            // "1".
            operateOption.SetVariableValue("EffectiveAfterAudit", "1");
            return operateOption;
        }

        public override IOperationResult AfterAudit(IEnumerable<DynamicObject> lstChangeBillData)
        {
            // The base class runs first, so its result is returned even when the input is empty.
            IOperationResult result = base.AfterAudit(lstChangeBillData);

            if (ListUtils.IsEmpty(lstChangeBillData))
            {
                return result;
            }

            List<object> lstSaleOrder = new List<object>();
            foreach (var item in lstChangeBillData)
            {
                DynamicObjectCollection lstChangeEntryData = item["SaleOrderChangeEntry"] as DynamicObjectCollection;
                foreach (var entryRow in lstChangeEntryData)
                {
                    DynamicObjectCollection soEntryLink = entryRow["FSaleOrderEntry_Link"] as DynamicObjectCollection;
                    foreach (DynamicObject linkRow in soEntryLink)
                    {
                        // The same sales order can be added once per linked entry;
                        // ClearNetworkCtrl removes duplicates.
                        string soId = linkRow.GetDynamicValue<string>("SBillId");
                        lstSaleOrder.Add(soId);
                    }
                }
            }

            if (!ListUtils.IsEmpty(lstSaleOrder))
            {
                ClearNetworkCtrl(lstSaleOrder);
            }
            return result;
        }

        public void ClearNetworkCtrl(IEnumerable<object> saleOrderBillId)
        {
            if (ListUtils.IsEmpty(saleOrderBillId))
            {
                return;
            }

            // Ids are compared as strings and deduplicated before being sent as a single table
            // parameter.
            string[] idArray = saleOrderBillId.Select(p => p.ToString()).Distinct().ToArray();
            // Builds the SELECT over the @FID table parameter that the EXISTS clause correlates
            // with FINTERID through its FID column.
            string billIds = StringUtils.GetSqlWithCardinality(idArray.Count(), "@FID", 2, false);
            string sql = string.Format("DELETE FROM T_BAS_NETWORKCTRLRECORDS " +
                        " WHERE  FNETCTRLID = 'TBLISTORDERCHANGE' " +
                        "AND  EXISTS ( {0}" +
                        "  WHERE T_BAS_NETWORKCTRLRECORDS.FINTERID = FID);", billIds);
            // The ids are passed as a varchar table parameter rather than spliced into the SQL
            // text, so only rows with this control id and one of these bill ids are deleted.
            DBUtils.Execute(_context, sql, new SqlParam("@FID", KDDbType.udt_varchartable, idArray));
        }
    }
}
