/*
 * Applies exception-message adjustments to requirement-order rows. GetBillAdjustRow keeps only the
 * rows the base class selects that have a blank BillEId. EditBillData matches each adjustment row
 * to its bill by Id and fetches unit conversions for all bills in one call. Rows with a zero base
 * demand are collected for closing. Other rows get recalculated quantities and dates and are added
 * to the caller's save list. SetBillStatus then hand-closes the collected bills.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic
{
    /// <summary>
    /// 需求单例外信息调整类
    /// </summary>
    public class RequirementOrderExpMsgEditAction : AbstractExpMsgAdjToEdit
    {
        /// <summary>
        /// 单位换算维度键格式：物料ID_基本单位ID_单位ID
        /// </summary>
        private string keyStringFormat = "{0}_{1}_{2}";
        /// <summary>
        /// Hands the requirement-order form key to the base class, which uses it to identify the
        /// form this action edits.
        /// </summary>
        public RequirementOrderExpMsgEditAction(Context ctx) : base(ctx, "PLN_REQUIREMENTORDER")
        {
        }

        /// <summary>
        /// 挑选出需要进行调整的数据
        /// </summary>
        /// <param name="adjEntryData"></param>
        /// <returns></returns>
        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            List<DynamicObject> selectYesData = new List<DynamicObject>();
            // Empty input returns an empty list without calling the base filter.
            if (ListUtils.IsEmpty(adjEntryData))
            {
                return selectYesData;
            }
            // The base filter runs first; only the rows it returns are checked here.
            adjEntryData = base.GetBillAdjustRow(adjEntryData);
            //调整的数据不是来自需求单
            foreach (DynamicObject entryRow in adjEntryData)
            {
                string billEId = entryRow.GetDynamicValue<string>("BillEId", null);
                // A row is kept only when BillEId is blank; for example, "" or "  " is kept, while
                // any other value drops the row.
                if (string.IsNullOrWhiteSpace(billEId))
                {
                    selectYesData.Add(entryRow);
                }
            }
            return selectYesData;
        }

        /// <summary>
        /// 真正编辑单据体数据功能
        /// <remarks>
        /// 以下情况需进行保存：
        /// 1）物料所按基本单位更改需求数量
        /// 2）修改了过晚订单需求日期
        /// </remarks>
        /// </summary>
        /// <param name="lstAjdRows">调整界面传回后台的调整数据</param>
        /// <param name="lstBillData">该调整走的关联动态数组集合</param>
        /// <param name="lstNeedSaveData">返回需要更新到数据库的数据</param>
        /// <returns>返回用于调整过账关联出来的单据数据</returns>
        public override List<KeyValuePair<object, object>> EditBillData
            (List<DynamicObject> lstAjdRows, List<DynamicObject> lstBillData, 
            List<DynamicObject> lstNeedSaveData)
        {
            List<KeyValuePair<object, object>> kvp = new List<KeyValuePair<object, object>>();
            // With no bill rows nothing can be matched, so the adjustment rows are not processed.
            // The ToDictionary call below throws if two bill rows share an Id.
            if (ListUtils.IsEmpty(lstBillData))
            {
                return kvp;
            }
            //按照单据Id分组
            Dictionary<long, DynamicObject> dicBillIdAndData
                = lstBillData.ToDictionary(p => p.GetDynamicValue<long>("Id", 0));
            //按单位换算维度分组(单位换算中存在QtyDecimal精度，不可以从调整界面传回的对象中获取。
            //真正影响计划数量的是单位换算所带来的浮点计算，得到了正确的换算率，才可以得到正确的标准数量
            Dictionary<string, UnitConvert> dicUnitRate = GetUnitRate(lstBillData.ToList());
            foreach (DynamicObject ajdRow in lstAjdRows)
            {
                long adjEntryId = ajdRow.GetDynamicValue<long>("BillId", 0);
                // The dictionary indexer throws KeyNotFoundException when an adjustment's BillId
                // is not among lstBillData.
                DynamicObject billEntryRow = dicBillIdAndData[adjEntryId];
                // Appends the suffix to the description in the user's locale. This runs before the
                // zero check, so closed rows get it as well as edited ones.
                billEntryRow.SetDynamicObjectItemValue("Description", billEntryRow.GetDynamicValue<LocaleValue>("Description", null)[this._context.UserLocale.LCID] + "例外信息调整");
                //基本单位需求量
                decimal basSuggestQty = ajdRow.GetDynamicValue<decimal>("BaseSuggestQty", 0);
                // A zero base demand sends the bill into the returned list, which is later handed
                // to SetBillStatus for closing; the row is not added to the save list.
                if(basSuggestQty == 0)
                {
                    kvp.Add(new KeyValuePair<object, object>(billEntryRow["Id"], billEntryRow));
                    continue;
                }
                // The Contains check stops a bill from being queued twice when several adjustment
                // rows point to it.
                if (!lstNeedSaveData.Contains(billEntryRow)) {
                    lstNeedSaveData.Add(billEntryRow);
                }
                DynamicObject mat = billEntryRow["MaterialId"] as DynamicObject;
                long matMasterId = mat.GetDynamicValue<long>("msterID", 0);                    
                // This key must be built the same way as in GetUnitRate, or the lookup below
                // fails; for example, master 100, base unit 10 and unit 20 give "100_10_20".
                string dimKey = String.Format(keyStringFormat, matMasterId,
                    billEntryRow.GetDynamicValue<long>("BaseUnitId_Id", 0),
                    billEntryRow.GetDynamicValue<long>("UnitID_Id", 0));
                UnitConvert unitConvert = dicUnitRate[dimKey];
                decimal baseBusinessQty = ajdRow.GetDynamicValue<decimal>("BaseBusinessQty", 0);
                //重新反算业务数量 = 基本需求*单位换算
                decimal adjSuggestQty = unitConvert.ConvertQty(basSuggestQty, "");
                // Quantities change only for a positive demand that differs from BaseBusinessQty.
                // For example, 50 against 40 sets BaseFirmQty and ReMainBaseQty to 50, and FirmQty
                // and ReMainQty to the converted 50. A negative demand skips this step, but the
                // row stays queued for saving.
                if (basSuggestQty > 0 && baseBusinessQty != basSuggestQty) {
                    billEntryRow["FirmQty"] = adjSuggestQty;
                    billEntryRow["BaseFirmQty"] = basSuggestQty;
                    //处理剩余转单量
                    billEntryRow["ReMainQty"] = adjSuggestQty;
                    billEntryRow["ReMainBaseQty"] = basSuggestQty;
                }
                DateTime planFinshDate = ajdRow.GetDynamicValue<DateTime>("AdjPlanFinishDate", default(DateTime));
                // DateTime.MinValue means no adjusted finish date was supplied, so the dates are
                // left unchanged.
                if (planFinshDate.Equals(DateTime.MinValue) == false)
                {   
                    // 计划完工日期
                    DateTime billEntryPlanFin = ajdRow.GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
                    // The new date is compared with the adjustment row's own PlanFinishDate, not
                    // with the bill's date.
                    if (planFinshDate > DateTime.MinValue && planFinshDate != billEntryPlanFin)
                    {
                        //需求日期与建议开始日期对应，业务日期与建议完成日期对应
                        billEntryRow["DemandDate"] = ajdRow.GetDynamicValue<DateTime>("AdjPlanStartDate", default(DateTime));
                        billEntryRow["FirmFinishDate"] = planFinshDate;                        
                    }
                }
            }
            // Holds only the zero-demand bills, keyed by bill Id.
            return kvp;
        }

        #region 私有方法

        /// <summary>
        /// 根据数量计算单元，获取单位换算率（排除了换算率cache）
        /// </summary>
        /// <param name="lstEntryData"></param>
        /// <returns>Key:物料ID_基本单位ID_单位ID,Value:换算率对象</returns>
        public Dictionary<string, UnitConvert> GetUnitRate(List<DynamicObject> lstEntryData)
        {
            Dictionary<string, UnitConvert> dicRates = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstEntryData))
            {
                return dicRates;
            }
            // Keys are de-duplicated, so three rows sharing a material and units produce one
            // requested key.
            List<string> dimKeys = new List<string>();
            foreach (DynamicObject dy in lstEntryData)
            {
                DynamicObject mat = dy.GetDynamicValue<DynamicObject>("MaterialId", null);
                long matMasterId = mat.GetDynamicValue<long>("msterID", 0);
                string key = String.Format(keyStringFormat, matMasterId, dy.GetDynamicValue<long>("BaseUnitId_Id", 0),
                    dy.GetDynamicValue<long>("UnitID_Id", 0));
                if (!dimKeys.Contains(key)) {
                    dimKeys.Add(key);
                }
            }
            // One service call returns the rates for all keys at once.
            dicRates = AppServiceContext.CommonService.GetUnitConvertRates(_context, dimKeys);
            return dicRates;
        }

        /// <summary>
        /// 对零需求的单据执行手工关闭
        /// </summary>
        /// <param name="kvp"></param>
        public override IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {
            // Runs the "HandClose" operation on every bill in kvp.
            return AppServiceContext.SetStatusService.SetBillStatus(_context, billMetaData.BusinessInfo, kvp, null, "HandClose", OperateOption.Create());
        }
        #endregion 私有方法
    }
}
