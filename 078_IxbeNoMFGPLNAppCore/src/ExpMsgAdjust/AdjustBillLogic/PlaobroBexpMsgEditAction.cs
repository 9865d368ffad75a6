/*
 * Applies exception-message adjustments to planned orders ("PLN_PLANORDER"). GetBillAdjustRow
 * picks the adjustment rows that have no BillEId. EditBillData then changes the matching orders in
 * place. A zero suggested quantity queues the order for closing. A changed quantity rewrites the
 * firm and suggested quantities, the yield and every material-requirement row. A changed date
 * rewrites the firm dates and the demand dates. Converters for each material and unit pair are
 * fetched in bulk under a "material_baseUnit_unit" key. The close list that EditBillData returns
 * is later passed to SetBillStatus, which runs "HandClose" on those orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.SqlBuilder;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG.EnumConst;
using Enums = IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic
{
    /// <summary>
    /// 例外信息调整的计划订单修改单据类
    /// </summary>
    public class PlaobroBexpMsgEditAction : AbstractExpMsgAdjToEdit
    {
        /// <summary>
        /// 存储被添加的行与其下达表行的映射关系
        /// </summary>
        private Dictionary<DynamicObject, DynamicObject> dicAddRowMapp = new Dictionary<DynamicObject, DynamicObject>();

        /// <summary>
        /// Composite key of material msterID, base unit id and unit id; for example material 1001
        /// with base unit 10 and unit 20 gives "1001_10_20". The same pattern must be used when
        /// requesting converters and when looking them up.
        /// </summary>
        private string keyStringFormat = "{0}_{1}_{2}";

        /// <summary>
        /// Binds the base adjustment logic to the planned-order form id "PLN_PLANORDER".
        /// </summary>
        public PlaobroBexpMsgEditAction(Context ctx)
            : base(ctx, "PLN_PLANORDER")
        {
        }

        /// <summary>
        /// 2.3 获取需要修改的单据行.过滤策略
        /// </summary>
        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            // Empty or null input returns an empty list without calling the base filter.
            List<DynamicObject> returnRows = new List<DynamicObject>();
            if (ListUtils.IsEmpty(adjEntryData))
            {
                return returnRows;
            }

            // The base filter runs first; this override then narrows its result further.
            adjEntryData = base.GetBillAdjustRow(adjEntryData);
            // 实现过滤策略
            foreach (DynamicObject adjRowData in adjEntryData)
            {
                // Rows whose BillEId is null, empty or whitespace are kept; rows that carry a
                // BillEId are dropped.
                string interID = adjRowData.GetDynamicValue<string>("BillEId", null);
                if (string.IsNullOrWhiteSpace(interID))
                {
                    returnRows.Add(adjRowData);
                }
            }
            return returnRows;
        }

        /// <summary>
        /// 2.4 修改单据
        /// </summary>
        public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, List<DynamicObject> lstBillData, List<DynamicObject> lstNeedSaveData)
        {
            // Each pair holds an order's Id and the order object; this list is the input
            // SetBillStatus expects.
            List<KeyValuePair<object, object>> needClosePlanOrder = new List<KeyValuePair<object, object>>();
            // Returns early only when both lists are empty.
            if (ListUtils.IsEmpty(lstBillData) && ListUtils.IsEmpty(lstAjdRows))
            {
                return needClosePlanOrder;
            }

            // 单据Id-单据数据
            Dictionary<long, DynamicObject> dicBillData
                = lstBillData.ToDictionary(p => p.GetDynamicValue("Id", 0L));

            // Fetches converters for every order head in one service call, before the loop, so
            // each row only needs a dictionary lookup.
            Dictionary<string, UnitConvert> dicHeadUnitConvert = GetHeadUnitRate(lstBillData);
            foreach (DynamicObject adjRowData in lstAjdRows)
            {
                long billId = adjRowData.GetDynamicValue("BillId", 0L);
                // Every adjustment row's BillId must match the Id of an order in lstBillData, or
                // the indexer throws.
                DynamicObject billData = dicBillData[billId];
                // Appends the adjustment marker to the description text in the current user's
                // locale.
                billData.SetDynamicObjectItemValue("Description", billData.GetDynamicValue<LocaleValue>("Description", null)[this._context.UserLocale.LCID] + "例外信息调整");
                decimal baseSuggestQty = adjRowData.GetDynamicValue("BaseSuggestQty", 0M);
                // A zero suggested quantity means the order is closed rather than edited. The
                // continue skips saving and the quantity and date changes for that row.
                if (baseSuggestQty == 0)
                {
                    needClosePlanOrder.Add(new KeyValuePair<object, object>(billData["Id"], billData));
                    continue;
                }

                // Several adjustment rows can point at the same order, so the order is added to
                // the save list only once.
                if (!lstNeedSaveData.Contains(billData))
                {
                    lstNeedSaveData.Add(billData);
                }

                // 计划订单的基本单位需要为物料的基本单位
                var material = billData.GetDynamicValue<DynamicObject>("MaterialId", null);
                // Builds the key with the same parts as GetHeadUnitRate, so it matches one of the
                // requested keys.
                long materialId = material.GetDynamicValue<long>("msterID", 0);
                var orgUnitKey = string.Format(this.keyStringFormat,
                    materialId,
                    billData.GetDynamicValue<long>("BaseUnitId_Id", 0),
                    billData.GetDynamicValue<long>("UnitID_Id", 0));

                UnitConvert unitConvert = dicHeadUnitConvert[orgUnitKey];

                decimal adjBaseBusinessQty = adjRowData.GetDynamicValue("BaseBusinessQty", 0M);
                decimal adjBaseSuggestQty = adjRowData.GetDynamicValue("BaseSuggestQty", 0M);
                // Converts the base suggested quantity into the order's own unit, for the non-base
                // quantity fields.
                decimal adjSuggestQty = unitConvert.ConvertQty(adjBaseSuggestQty, "");

                // Quantities are rewritten only when the suggestion is positive and differs from
                // the current business quantity.
                if (adjBaseSuggestQty > 0 && adjBaseBusinessQty != adjBaseSuggestQty)
                {
                    // Firm and suggested quantities are both set: the converted value goes to the
                    // unit fields and the base value to the base fields.
                    billData["FirmQty"] = adjSuggestQty;
                    billData["BaseFirmQty"] = baseSuggestQty;
                    billData["SugQty"] = adjSuggestQty;
                    billData["BaseSugQty"] = baseSuggestQty;

                    var headDocs = billData["PLSubHead"] as DynamicObjectCollection;

                    // 其实实际情况，如果只有一个订单，没有进行过拆单合单的话，这里只会有一条记录
                    DynamicObject entryData = headDocs.FirstOrDefault();
                    // For example, a base suggestion of 200 and a YieldRate of 95 give a
                    // BaseYieldQty of 190.
                    entryData["BaseYieldQty"] = baseSuggestQty * entryData.GetDynamicValue<decimal>("YieldRate", 0M) / 100;

                    // 重新计算保存物料领料信息表BOM
                    ResetAllPlBomEntryQty(billData);
                }

                // 日期
                var adjPlanStartDate = adjRowData.GetDynamicValue<DateTime>("AdjPlanStartDate");
                // 如果调整后的开始日期为空，则不进行调整
                if (!adjPlanStartDate.Equals(DateTime.MinValue))
                {
                    var planStartDate = adjRowData.GetDynamicValue<DateTime>("PlanStartDate");
                    var adjPlanFinishDate = adjRowData.GetDynamicValue<DateTime>("AdjPlanFinishDate");
                    var planFinishDate = adjRowData.GetDynamicValue<DateTime>("PlanFinishDate");
                    // Dates are written only when the adjusted start or finish differs from the
                    // planned one.
                    if (adjPlanStartDate != planStartDate
                        || adjPlanFinishDate != planFinishDate)
                    {
                        // The firm dates are set before ResetPlBomDemandDate, so the order passed
                        // to the demand service already carries them.
                        billData["FirmStartDate"] = adjPlanStartDate;
                        billData["FirmFinishDate"] = adjPlanFinishDate;
                        // 重新计算物料领料信息表时间
                        ResetPlBomDemandDate(billData);
                    }
                }
            }

            // The caller hands this list to SetBillStatus to close the orders with a zero
            // suggestion.
            return needClosePlanOrder;
        }

        /// <summary>
        /// 3.10 重置所有物料需求单中的物料数量
        /// </summary>
        public void ResetAllPlBomEntryQty(DynamicObject billData)
        {
            // Runs after BaseFirmQty has been updated, because ResetPlBomQty reads it as the
            // parent quantity.
            Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection plBomEntrys
                = billData["PLBOMENTRY"] as Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection;
            Dictionary<string, List<DynamicObject>> dicEntryData = new Dictionary<string, List<DynamicObject>>();
            // GetUnitRate fills dicEntryData with the rows grouped by key and returns one
            // converter per key. Each group is then recalculated with its shared converter.
            Dictionary<string, UnitConvert> entryUnits = GetUnitRate(plBomEntrys.ToList(), ref dicEntryData);

            foreach (var item in dicEntryData)
            {
                UnitConvert unitConvert = entryUnits[item.Key];

                foreach (var row in item.Value)
                {
                    ResetPlBomQty(billData, row, unitConvert); // 还有基本数量的计算
                }
            }
        }

        /// <summary>
        /// 3.11 重置物料需求数量
        /// </summary>
        public void ResetPlBomQty(DynamicObject billData, DynamicObject entryRowData, UnitConvert unitConvert)
        {
            PlanOrderBillView planOrderView = (PlanOrderBillView)(DynamicObject)billData;
            int index = planOrderView.PLBOMENTRYList.IndexOf((PlanOrderBillView.PLBOMENTRY)(DynamicObject)entryRowData);
            // The parent quantity comes from BaseFirmQty, which EditBillData has just set.
            decimal firmQty = planOrderView.BaseFirmQty;
            long orgId = planOrderView.SupplyOrgId_Id;
            PlanOrderBillView.PLBOMENTRY plBomEntry = (PlanOrderBillView.PLBOMENTRY)(DynamicObject)entryRowData;

            //新增逻辑默认
            if (plBomEntry.BASEDENOMINATOR == 0)
            {
                return;
            }

            //计算！强制要求传入基本数量
            if (plBomEntry.DosageType.Equals("1"))
            {
                // With DosageType "1" the firm quantity is left out. For example, UseRate 100,
                // numerator 2 and denominator 1 give 2 whatever the order size. Otherwise a firm
                // quantity of 50 makes it 100.
                plBomEntry.BaseStdQty = (plBomEntry.UseRate / 100) * plBomEntry.BaseNumerator / plBomEntry.BASEDENOMINATOR;
            }
            else
            {
                plBomEntry.BaseStdQty = firmQty * plBomEntry.UseRate / 100 * plBomEntry.BaseNumerator / plBomEntry.BASEDENOMINATOR;
            }

            // The standard quantity is rounded to the base unit's precision before conversion, so
            // STDQty is derived from the rounded value.
            plBomEntry.BaseStdQty = UnitConvert.RoundQty(plBomEntry.BaseStdQty, plBomEntry.BaseUnitId.Precision, "2");
            plBomEntry.STDQty = unitConvert.ConvertQty(plBomEntry.BaseStdQty, "");


            // Rows with MaterialType "2" skip the loss calculation; all four need and must
            // quantities become zero.
            if (plBomEntry.MaterialType.Equals("2"))
            {
                // =暂估 则 净需求量 必需为0
                plBomEntry.BaseNeedQty = 0M;
                plBomEntry.NeedQty = 0M;
                plBomEntry.BaseMustQty = 0M;
                plBomEntry.MustQty = 0M;
                return;
            }

            // 判断用量类型
            decimal planQty = plBomEntry.DosageType.Equals("1") ? 1M : firmQty;

            // 获取 车间领料损耗数量计算公式
            Enums.Enu_SysParaLossFormula engptionForWHPionLossFormula
                = (Enums.Enu_SysParaLossFormula)AppServiceContext.CommonService.GetSystemProfile(this._context, orgId, "MFG_EngParameter", "LossFormula", (int)Enums.Enu_SysParaLossFormula.Formula_1);

            // Formula_1 adds scrap on top, e.g. 100 with a 5% scrap rate gives 105; the other
            // formula divides by (1 - rate), giving about 105.26. Both then add the fixed scrap
            // quantity. A scrap rate of 100 in the second formula divides by zero.
            if (engptionForWHPionLossFormula == Enums.Enu_SysParaLossFormula.Formula_1)
            {
                // The numerator-to-denominator ratio scales the result. For example, planQty 100,
                // UseRate 100, ratio 1/2, ScrapRate 0 and a fixed scrap of 3 give 50 + 3 = 53.
                plBomEntry.BaseNeedQty = (planQty * plBomEntry.UseRate * plBomEntry.BaseNumerator * (plBomEntry.ScrapRate / 100 + 1)) / (100 * plBomEntry.BASEDENOMINATOR) + plBomEntry.BaseFixScrapQTY;
            }
            else
            {
                plBomEntry.BaseNeedQty = (planQty * plBomEntry.UseRate * plBomEntry.BaseNumerator) / (100 * plBomEntry.BASEDENOMINATOR * (1 - plBomEntry.ScrapRate / 100)) + plBomEntry.BaseFixScrapQTY;
            }
            // The need quantity is rounded in base units before NeedQty is converted from it.
            plBomEntry.BaseNeedQty = UnitConvert.RoundQty(plBomEntry.BaseNeedQty, plBomEntry.BaseUnitId.Precision, "2");
            plBomEntry.NeedQty = unitConvert.ConvertQty(plBomEntry.BaseNeedQty, "");

            // 必需数量
            plBomEntry.BaseMustQty = plBomEntry.IsGetScrap ? plBomEntry.BaseNeedQty : plBomEntry.BaseStdQty;
            plBomEntry.MustQty = unitConvert.ConvertQty(plBomEntry.BaseMustQty, "");
        }

        private void ResetPlBomDemandDate(DynamicObject billData)
        {
            PlanOrderBillView planOrderView = (PlanOrderBillView)(DynamicObject)billData;
            // Orders without material-requirement rows return before the service call.
            if (ListUtils.IsEmpty(planOrderView.PLBOMENTRYList))
            {
                return;
            }

            // 物料领料分录子内码:需求日期
            Dictionary<long, DateTime?> dicDemandData = AppServiceContext.GetService<IPlanOrderService>().GetDemandData(this._context, billData);

            foreach (PlanOrderBillView.PLBOMENTRY plBomEntry in planOrderView.PLBOMENTRYList)
            {
                DateTime? demandDate = null;
                // Rows are matched by Seq; rows with no entry in the returned map keep their
                // current DemandDate.
                if (dicDemandData.TryGetValue(plBomEntry.Seq, out demandDate))
                {
                    plBomEntry.DemandDate = demandDate;
                }
            }
        }
        /// <summary>
        /// Builds a key for each requirement row from its child material, base unit and child unit.
        /// It groups the rows under those keys in dicEntryData, which the caller must supply. It
        /// returns the converters for the distinct keys.
        /// </summary>
        public Dictionary<string, UnitConvert> GetUnitRate(List<DynamicObject> lstEntryData, ref Dictionary<string, List<DynamicObject>> dicEntryData)
        {
            Dictionary<string, UnitConvert> entryUnits = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstEntryData))
            {
                return entryUnits;
            }

            // The local pattern is identical to the field, so these keys follow the same layout as
            // the head keys.
            string keyStringFormat = "{0}_{1}_{2}";
            List<string> lstUnitConvertKey = new List<string>();
            foreach (var entryRow in lstEntryData)
            {
                DynamicObject material = entryRow.GetDynamicValue<DynamicObject>("MaterialIdChild", null);
                long materialId = material.GetDynamicValue<long>("msterID", 0);
                var orgUnitKey = string.Format(keyStringFormat,
                    materialId,
                    entryRow.GetDynamicValue<long>("BaseUnitId_Id", 0),
                    entryRow.GetDynamicValue<long>("UnitIDChild_Id", 0));
                List<DynamicObject> rowCollection = new List<DynamicObject>();
                // Duplicate keys are skipped, so the service receives each pair once, while every
                // row is still grouped below.
                if (!lstUnitConvertKey.Contains(orgUnitKey))
                {
                    lstUnitConvertKey.Add(orgUnitKey);
                }
                // The first row for a key creates its group; later rows with the same key are
                // appended to it.
                if (dicEntryData.TryGetValue(orgUnitKey, out rowCollection))
                {
                    rowCollection.Add(entryRow);
                }
                else
                {
                    rowCollection = new List<DynamicObject>();
                    rowCollection.Add(entryRow);
                    dicEntryData.Add(orgUnitKey, rowCollection);
                }
            }
            // A single service call resolves every distinct key.
            entryUnits = AppServiceContext.CommonService.GetUnitConvertRates(_context, lstUnitConvertKey);

            return entryUnits;
        }

        /// <summary>
        /// Same as GetUnitRate but for order heads: it uses MaterialId and UnitID_Id and does no
        /// grouping.
        /// </summary>
        public Dictionary<string, UnitConvert> GetHeadUnitRate(List<DynamicObject> lstEntryData)
        {
            Dictionary<string, UnitConvert> entryUnits = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstEntryData))
            {
                return entryUnits;
            }

            List<string> lstUnitConvertKey = new List<string>();
            foreach (var billHeadData in lstEntryData)
            {
                DynamicObject material = billHeadData.GetDynamicValue<DynamicObject>("MaterialId", null);
                long materialId = material.GetDynamicValue<long>("msterID", 0);
                var orgUnitKey = string.Format(this.keyStringFormat,
                    materialId,
                    billHeadData.GetDynamicValue<long>("BaseUnitId_Id", 0),
                    billHeadData.GetDynamicValue<long>("UnitID_Id", 0));
                // Orders that share a material and units contribute a single key.
                if (!lstUnitConvertKey.Contains(orgUnitKey))
                {
                    lstUnitConvertKey.Add(orgUnitKey);
                }
            }
            // EditBillData looks up its converters by these keys.
            entryUnits = AppServiceContext.CommonService.GetUnitConvertRates(_context, lstUnitConvertKey);

            return entryUnits;
        }
        /// <summary>
        /// 1.1 重写接口：增加需要记录映射关系时
        /// </summary>
        public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {
        }


        /// <summary>
        /// 1.1 重写接口：保存单据后自动关闭被修改的行
        /// </summary>
        public override IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {
            // 关闭计划订单
            return AppServiceContext.SetStatusService.SetBillStatus(this._context, this.billMetaData.BusinessInfo, kvp, null, "HandClose", OperateOption.Create());
        }

    }
}
