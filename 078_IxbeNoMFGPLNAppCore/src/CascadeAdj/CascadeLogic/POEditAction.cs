/*
 * Applies cascade adjustments to purchase order rows, through a subclass of AbstractCascadeToEdit
 * bound to the PUR_PurchaseOrder form. GetBillAdjustRow narrows the base class's candidate rows,
 * using each order's bill type and the purchasing organization's POChangeType parameter.
 * EditBillData then writes quantities, delivery dates and a note into the loaded order entries,
 * and returns (order id, entry id) pairs for rows to close. SetBillStatus passes those pairs to
 * the Terminate operation. When quantities change, ConvertUnitQty recomputes stock and pricing
 * quantities from unit rates that GetUnitRate fetches in one batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;



namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    /// <summary>
    /// 采购订单级联调整具体实现
    /// </summary>
    public class POEditAction : AbstractCascadeToEdit
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="ctx"></param>
        public POEditAction(Context ctx)
            : base(ctx, "PUR_PurchaseOrder")
        {
        }

        /// <summary>
        /// 获取符合调整条件的单据行
        /// </summary>
        /// <param name="adjEntryData"></param>
        /// <returns></returns>
        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            // The result list is returned even on early exits, so callers always get a list and
            // never null.
            List<DynamicObject> result = new List<DynamicObject>();
            if (ListUtils.IsEmpty(adjEntryData))
            {
                return result;
            }

            // 获取基类筛选出的单据行
            List<DynamicObject> formRows = base.GetBillAdjustRow(adjEntryData);
            // Rows come from the base class's own filtering, so this method only removes rows from
            // that set and never adds new ones.
            if (ListUtils.IsEmpty(formRows))
            {
                return result;
            }

            // 取出调整类型为关闭的行
            List<DynamicObject> list = formRows.Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("AdjType"), "C")).ToList();

            // 关闭行：委外类型的订单直接加入，其他根据采购订单变更方式来确定
            if (!ListUtils.IsEmpty(list))
            {
                // 获取采购订单的内码
                var relationInterIds = formRows.Select(p => p.GetDynamicValue<long>("ARelationInterId")).Distinct().ToList();

                // 加载采购订单
                var billMetaData = GetFormMetadataByFormId(this.BillFormId).BusinessInfo.GetSubBusinessInfo(new List<string> { "FBillTypeID" });
                // The ids are taken from every candidate row, not only the close rows, and only
                // the FBillTypeID sub-business-info is loaded, so each order object carries little
                // more than its bill type.
                DynamicObject[] poOrders = AppServiceContext.ViewService.Load(_context, relationInterIds.Select(p => (object)p).ToArray(), billMetaData.GetDynamicObjectType());

                // 采购订单内码与订单的对应字典
                var poOrderDict = poOrders.ToDictionary(p => Convert.ToInt64(p["Id"]));

                // The dictionary indexer below throws KeyNotFoundException if a referenced order
                // did not load. ToDictionary above throws if two loaded orders share an Id.
                foreach (var item in list)
                {
                    // 根据采购订单内码，获取采购订单
                    long poOrderId = item.GetDynamicValue<long>("ARelationInterId");
                    // A close row is kept without further checks when its order has the fixed bill
                    // type ID compared below. Otherwise it is kept or dropped by the same
                    // POChangeType rule that applies to non-close rows.
                    DynamicObject poOrder = poOrderDict[poOrderId];
                    // 获取采购订单单据类型
                    string poOrderBillTypeId = poOrder.GetDynamicValue<string>("BillTypeId_Id");
                    // 采购订单单据类型为‘委外订单’
                    if (StringUtils.EqualsIgnoreCase(poOrderBillTypeId, "6d01d059713d42a28bb976c90a121142"))
                    {
                        // 加入到结果row
                        result.Add(item);
                    }
                    else
                    {
                        // 根据行上采购组织，读取采购订单变更方式
                        long poOrg = item.GetDynamicValue<long>("ABizOrgId_Id");
                        // The parameter is read once per row with no caching, so several rows
                        // under one organization each query it again. A null result is not equal
                        // to "A", so that row is kept.
                        string poChangeType = AppServiceContext.CommonService.GetSystemProfile<string>(_context, poOrg, "PUR_SystemParameter", "POChangeType", null);
                        // 只有变更方式不等于“原订单变更”时，才加入到结果row
                        if (!"A".Equals(poChangeType))
                        {
                            result.Add(item);
                        }
                    }
                }
            }

            // 非关闭类型的单据行，根据采购订单变更方式来确定
            var otherRows = formRows.Except(list).ToList();
            // Except uses set semantics, so duplicates among the remaining rows are also dropped.
            // Result order is the kept close rows first, then the kept other rows in their
            // original order.
            foreach (var item in otherRows)
            {
                long poOrg = item.GetDynamicValue<long>("ABizOrgId_Id");
                // The same organization-level rule applies here: a row is kept unless the
                // organization's POChangeType is exactly "A" (case-sensitive, unlike the AdjType
                // check).
                string poChangeType = AppServiceContext.CommonService.GetSystemProfile<string>(_context, poOrg, "PUR_SystemParameter", "POChangeType", null);
                // 只有变更方式不等于“原订单变更”时，才加入到结果row
                if (!"A".Equals(poChangeType))
                {
                    result.Add(item);
                }
            }

            // The returned rows are the lstAjdRows that EditBillData later receives.
            return result;
        }

        /// <summary>
        /// 级联调整采购订单数据
        /// 1. 关闭的行返回，用于终止单据
        /// 2. 数量修改直接覆盖
        /// 3. 交货日期修改为调整日期
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="lstBillData"></param>
        /// <returns></returns>
        public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, List<DynamicObject> lstBillData)
        {
            // Each pair is (order Id, entry Id) for a row to terminate. SetBillStatus consumes
            // this list.
            List<KeyValuePair<Object, Object>> result = new List<KeyValuePair<object, object>>();
            // Orders are looked up by ARelationInterId and entries by ARelationEntryId. Both
            // dictionaries throw if a row points to an order or entry that is not in lstBillData.
            if (ListUtils.IsEmpty(lstBillData))
            {
                return result;
            }

            // 订单聚合为字典，方便后边取数据
            var billmap = lstBillData.ToDictionary(p => p.GetDynamicValue<long>("Id"));
            // 调整后用于转换辅单位数量的行
            List<DynamicObject> upQtyBillEntryRows = new List<DynamicObject>();

            // 处理表体的每个数据
            foreach (var row in lstAjdRows)
            {
                // 级联关联内码
                long cascadeInterId = row.GetDynamicValue<long>("ARelationInterId");
                // 订单
                DynamicObject bill = billmap[cascadeInterId];
                // 订单单据体
                DynamicObjectCollection billEntrys = bill["POOrderEntry"] as DynamicObjectCollection;
                // 订单单据体，聚合为字典，方便后边取数据
                var billEntryMap = billEntrys.ToDictionary(p => p.GetDynamicValue<long>("Id"));

                // 级联状态
                var ajdType = row.GetDynamicValue<string>("AdjType");
                // 级联关联条目内码
                var cascadeEntryId = row.GetDynamicValue<long>("ARelationEntryId");
                // 取到采购订单关联的订单入口
                var billEntryRow = billEntryMap[cascadeEntryId];
                // 备注
                billEntryRow.SetDynamicObjectItemValue("Note", billEntryRow.GetDynamicValue<string>("Note") + ResManager.LoadKDString("级联调整", "015094000026827", SubSystemType.FORM));

                // 关闭
                if (ajdType == "C")
                {
                    // Close rows skip the quantity and date logic, but the note above has already
                    // been appended to their entry.
                    result.Add(new KeyValuePair<object, object>(cascadeInterId, cascadeEntryId));
                    continue;
                }

                // 以下是修改
                decimal oldBaseQty = row.GetDynamicValue<decimal>("ABaseQty");
                // AAdjustQty is the new order quantity and ABaseAdjustQty its base-unit value.
                // Both are written together so the entry's two quantities stay consistent.
                decimal newQty = row.GetDynamicValue<decimal>("AAdjustQty");
                decimal newBaseQty = row.GetDynamicValue<decimal>("ABaseAdjustQty");

                #region 数量改变
                // The update happens only for a positive AAdjustQty that differs from ABaseQty. A
                // zero or negative adjusted quantity leaves the entry unchanged.
                if (newQty > 0 && oldBaseQty != newQty)
                {
                    /**
                     * 1. 单据体层面
                     *      1.1 采购基本单位数量
                     *      1.2 采购数量
                     * 2. 单据体关联子集
                     *      2.1 关联订单交货计划表
                     */
                    // 数量
                    billEntryRow["Qty"] = newQty;
                    // 基本单位数量
                    billEntryRow["BaseUnitQty"] = newBaseQty;
                    // 需要转换辅单位的行收集上
                    upQtyBillEntryRows.Add(billEntryRow);
                    // 订单交货计划
                    var deliPlanEntrys = billEntryRow["POOrderEntryDeliPlan"] as DynamicObjectCollection;
                    // Every delivery plan line of the entry receives the full new quantity, not a
                    // share of it. For example, an entry with two plan lines adjusted to 50 gets
                    // 50 on each line.
                    foreach (var item in deliPlanEntrys)
                    {
                        item["PlanQty"] = newQty;
                        item["BasePlanQty"] = newBaseQty;
                    }
                }
                #endregion

                #region 交货日期改变
                // A DateTime.MinValue adjust date means no date was given, so the entry's dates
                // are left alone.
                DateTime newDt = row.GetDynamicValue<DateTime>("ADsAdjDate");
                DateTime oldDt = row.GetDynamicValue<DateTime>("ADate");
                // All three delivery dates are set to the same value, so the delivery window
                // collapses to that one day.
                if (newDt > DateTime.MinValue && newDt != oldDt)
                {
                    /**
                    * 1. 单据体
                    *      1.1 交货日期
                    *      1.2 最早交货日期
                    *      1.3 最晚交货日期
                    */
                    // 交货日期
                    billEntryRow["DeliveryDate"] = newDt;
                    // 最早交货日期
                    billEntryRow["DeliveryEarlyDate"] = newDt;
                    // 最晚交货日期
                    billEntryRow["DeliveryLastDate"] = newDt;
                }
                #endregion
            }

            // 转换辅单位数量
            if (!ListUtils.IsEmpty(upQtyBillEntryRows))
            {
                // Conversion runs once after the loop, so unit rates for all changed entries are
                // fetched in a single batch.
                ConvertUnitQty(upQtyBillEntryRows);
            }

            // Changes to bill entries are made in place on the lstBillData objects. Only the close
            // pairs are returned.
            return result;
        }

        #region 重写基类
        /// <summary>
        /// 终止单据
        /// </summary>
        /// <param name="kvp"></param>
        /// <returns></returns>
        public override IOperationResult SetBillStatus(List<KeyValuePair<Object, Object>> kvp)
        {
            // Terminates the entries named by the (order Id, entry Id) pairs through the Terminate
            // operation, with default operation options.
            return AppServiceContext.SetStatusService.SetBillStatus(_context,
                this.billMetaData.BusinessInfo, kvp, null, "Terminate", OperateOption.Create());
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 转换辅单位数量
        /// </summary>
        /// <param name="lstChangeRow"></param>
        public void ConvertUnitQty(List<DynamicObject> lstChangeRow)
        {
            // The order matters: Qty and BaseUnitQty must already hold their new values, because
            // every derived quantity here is computed from them.
            if (ListUtils.IsEmpty(lstChangeRow))
                return;

            // 获取单位转换关系
            Dictionary<string, UnitConvert> unitRate = GetUnitRate(lstChangeRow);

            // Each key has the form material master id, from-unit id and to-unit id, for example
            // "1001_10_20". These six patterns must match those built in GetUnitKey, or the
            // dictionary indexer throws.
            string formatKey = "{0}_{1}_{2}";
            foreach (DynamicObject item in lstChangeRow)
            {
                var material = item.GetDynamicValue<DynamicObject>("MaterialId");
                long materialId = material.GetDynamicValue<long>("msterID");
                string UnitKey = string.Format(formatKey, materialId, item.GetDynamicValue<long>("UnitId_Id"), item.GetDynamicValue<long>("StockUnitID_Id"));
                string StockUnitKey = string.Format(formatKey, materialId, item.GetDynamicValue<long>("StockUnitID_Id"), item.GetDynamicValue<long>("BaseUnitId_Id"));
                string BaseUnitKey = string.Format(formatKey, materialId, item.GetDynamicValue<long>("BaseUnitId_Id"), item.GetDynamicValue<long>("StockUnitID_Id"));
                string UnitPriceKey = string.Format(formatKey, materialId, item.GetDynamicValue<long>("UnitId_Id"), item.GetDynamicValue<long>("PriceUnitId_Id"));
                string StockUnitPriceKey = string.Format(formatKey, materialId, item.GetDynamicValue<long>("StockUnitID_Id"), item.GetDynamicValue<long>("PriceUnitId_Id"));
                string BaseUnitPriceKey = string.Format(formatKey, materialId, item.GetDynamicValue<long>("PriceUnitId_Id"), item.GetDynamicValue<long>("BaseUnitId_Id"));

                // 单位与源单业务单位不同，或换算分子分母不大于0时，按单位换算率换算
                if (item.GetDynamicValue<long>("UnitId_Id") != item.GetDynamicValue<long>("SRCBIZUNITID_Id")
                    || item.GetDynamicValue<decimal>("PurBaseNum") <= 0
                    || item.GetDynamicValue<decimal>("StockBaseDen") <= 0)
                {
                    // 库存单位数量
                    UnitConvert unitConvert = unitRate[UnitKey];
                    // StockQty is written before StockBaseQty reads it back, so StockBaseQty
                    // follows the new stock quantity.
                    item["StockQty"] = unitConvert.ConvertQty(item.GetDynamicValue<decimal>("Qty"), "");
                    //库存基本单位数量
                    UnitConvert stockUnitConvert = unitRate[StockUnitKey];
                    // Converts the new stock quantity from the stock unit to the base unit.
                    item["StockBaseQty"] = stockUnitConvert.ConvertQty(item.GetDynamicValue<decimal>("StockQty"), "");
                }
                else
                {
                    // 按库存基本单位分母与采购基本单位分子计算库存基本单位数量
                    item["StockBaseQty"] = item.GetDynamicValue<decimal>("BaseUnitQty") * item.GetDynamicValue<decimal>("StockBaseDen") / item.GetDynamicValue<decimal>("PurBaseNum");

                    // 计算库存单位数量
                    UnitConvert stockUnitConvert = unitRate[BaseUnitKey];
                    // In this branch StockBaseQty comes from BaseUnitQty × StockBaseDen /
                    // PurBaseNum, for example 100 × 2 / 5 = 40. StockQty is converted directly
                    // from BaseUnitQty. The earlier check guarantees that PurBaseNum is positive,
                    // so the division cannot be by zero.
                    item["StockQty"] = stockUnitConvert.ConvertQty(item.GetDynamicValue<decimal>("BaseUnitQty"), "");
                }

                UnitConvert priceUnitConvert = unitRate[StockUnitPriceKey];
                // ConvertType 0 derives the pricing quantity from the stock quantity. Any other
                // value derives it from the purchase quantity Qty.
                if (priceUnitConvert.ConvertType == 0)
                {
                    // 计价单位数量（按库存数量换算）
                    UnitConvert stockPriceUnitConvert = unitRate[StockUnitPriceKey];
                    // StockQty has already been recomputed in the branch above, so the pricing
                    // quantity follows the new value.
                    item["PriceUnitQty"] = stockPriceUnitConvert.ConvertQty(item.GetDynamicValue<decimal>("StockQty"), "");
                }
                else
                {
                    // 计价单位数量
                    UnitConvert unitPriceConvert = unitRate[UnitPriceKey];
                    // Converts Qty from the purchase unit to the pricing unit.
                    item["PriceUnitQty"] = unitPriceConvert.ConvertQty(item.GetDynamicValue<decimal>("Qty"), "");
                }
                // 计价基本单位数量
                UnitConvert basePriceUnitConvert = unitRate[BaseUnitPriceKey];
                // PriceBaseQty is derived last because it reads the PriceUnitQty just written.
                item["PriceBaseQty"] = basePriceUnitConvert.ConvertQty(item.GetDynamicValue<decimal>("PriceUnitQty"), "");
            }
        }

        /// <summary>
        /// 获取计量单位的换算关系
        /// </summary>
        /// <param name="lstChangeEntryData">需要转换辅单位的行</param>
        /// <returns></returns>
        public Dictionary<string, UnitConvert> GetUnitRate(IEnumerable<DynamicObject> lstChangeEntryData)
        {
            // Keys are gathered for all rows and resolved in one service call, rather than one
            // call per row.
            Dictionary<string, UnitConvert> result = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstChangeEntryData))
                return result;

            // 获取单位关系
            List<string> UnitKeys = new List<string>();
            // Each row contributes six keys. The Contains check drops duplicates while keeping
            // first-seen order, so rows that share material and units add nothing new.
            List<string> SingleUnitKeys = new List<string>();
            foreach (DynamicObject item in lstChangeEntryData)
            {
                SingleUnitKeys = GetUnitKey(item);
                foreach (string key in SingleUnitKeys)
                {
                    if (!UnitKeys.Contains(key))
                    {
                        UnitKeys.Add(key);
                    }
                }
            }

            // The returned dictionary replaces the empty one created above. ConvertUnitQty indexes
            // it directly, so any key missing from the service result throws there.
            result = AppServiceContext.CommonService.GetUnitConvertRates(_context, UnitKeys);

            return result;
        }

        /// <summary>
        /// Builds the six from/to unit keys for one entry, in the same patterns that ConvertUnitQty
        /// looks up. The material master id comes from the msterID field of the referenced
        /// material.
        /// </summary>
        private List<string> GetUnitKey(DynamicObject changeEntryRow)
        {
            // The same three-part pattern as ConvertUnitQty: material master id, then the source
            // unit, then the target unit.
            string formatKey = "{0}_{1}_{2}";
            List<string> result = new List<string>();
            var material = changeEntryRow.GetDynamicValue<DynamicObject>("MaterialId");
            long materialId = material.GetDynamicValue<long>("msterID");
            result.Add(string.Format(formatKey, materialId, changeEntryRow.GetDynamicValue<long>("UnitId_Id"), changeEntryRow.GetDynamicValue<long>("StockUnitID_Id")));
            result.Add(string.Format(formatKey, materialId, changeEntryRow.GetDynamicValue<long>("StockUnitID_Id"), changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id")));
            result.Add(string.Format(formatKey, materialId, changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id"), changeEntryRow.GetDynamicValue<long>("StockUnitID_Id")));
            result.Add(string.Format(formatKey, materialId, changeEntryRow.GetDynamicValue<long>("UnitId_Id"), changeEntryRow.GetDynamicValue<long>("PriceUnitId_Id")));
            result.Add(string.Format(formatKey, materialId, changeEntryRow.GetDynamicValue<long>("StockUnitID_Id"), changeEntryRow.GetDynamicValue<long>("PriceUnitId_Id")));
            result.Add(string.Format(formatKey, materialId, changeEntryRow.GetDynamicValue<long>("PriceUnitId_Id"), changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id")));
            // The six keys cover, in order: purchase→stock, stock→base, base→stock,
            // purchase→pricing, stock→pricing and pricing→base.
            return result;
        }
        #endregion
    }
}
