/*
 * Works out, for each component row of a production BOM, the quantity still in process, converts
 * base-unit quantities into the row's business unit, and writes the results back in batches to the
 * row quantity tables. UpdateConsumeMem goes through several steps: it removes duplicate ids and
 * loads the BOM data through GetPpbomDatas. It then has CalConsumeMem build the consumption
 * figures, has UpdateWipMem and CalWipMem derive work in process, has UnitConvertQty convert both
 * figures, and has SqlUpdateConsume save them. UpdateWipMem(entryIds) runs only the
 * work-in-process part and saves it with SqlUpdateWip. The steps share no fields. Each one reads
 * and writes the same DynamicObject rows in memory, so the order of calls decides which values the
 * next step sees. Here GetPpbomDatas, GetRelaOrderInfoGroups and CalConsumeMem return null, so a
 * derived class must supply them before the consumption path can produce anything.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.ServiceHelper;
using System;
namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 消耗数量及未领量算法
    /// </summary>
    public abstract class AbstractWIPConsumeService
    {
        /// <summary>
        /// 获取计划跟单BOM的子项（支持批量）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds"></param>
        /// <param name="IsPpbomEntryIds">齐套判定，规避时应判定为false</param>
        /// <returns></returns>
        protected virtual DynamicObject[] GetPpbomDatas(Context ctx, List<long> entryIds, bool IsPpbomEntryIds)
        {
            return null;
        }

        /// <summary>
        /// 获取BOM特性ID与特性扩展属性ID关系（支持批量）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds"></param>
        /// <param name="IsPpbomEntryIds">齐套判定，规避时应判定为false</param>
        /// <returns></returns>
        protected virtual Dictionary<long, IGrouping<long, DynamicObject>> GetRelaOrderInfoGroups(Context ctx, List<long> entryIds, bool IsPpbomEntryIds)
        {
            return null;
        }

        /// <summary>
        /// 更新消耗及未领数量
        /// 方便调用方操作而设计
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="roEntryIds">计划跟单BOM'PPBomEntry'子项Fentryid</param>
        public void UpdateConsumeMem(Context ctx, List<long> roEntryIds)
        {
            // Uses the out-stock deduction time as the default for callers that pass none.
            UpdateConsumeMem(ctx, roEntryIds, Enums.Enu_SysParaDecuctionTime.OutStock);
        }

        /// <summary>
        /// 更新消耗及未领数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds"></param>
        /// <param name="sysParaDecuctionTime"></param>
        public virtual void UpdateConsumeMem(Context ctx, List<long> entryIds, Enums.Enu_SysParaDecuctionTime sysParaDecuctionTime)
        {
            if (ListUtils.IsEmpty(entryIds))
            {
                return;
            }
            // Removes duplicate ids, so each row is loaded and updated only once per call.
            entryIds = entryIds.Distinct().ToList();
            // 调用GetPpbomDatas获取PPBomEntry单据体中除了PPBomEntry.FROID之外的全部字段数据
            var ppbomDatas = GetPpbomDatas(ctx, entryIds, false);
            if (ListUtils.IsEmpty(ppbomDatas))
            {
                return;
            }
            // 获取特性与特性扩展属性关系
            var relaOrderInfoGroups = GetRelaOrderInfoGroups(ctx, entryIds, false);
            // Must run before UpdateWipMem, because the work-in-process formula subtracts
            // BaseConsumeQty as it stands on the row at that point. The conversion arguments it
            // returns are kept for the UnitConvertQty call below.
            var unitRateArgs = CalConsumeMem(ctx, ppbomDatas, relaOrderInfoGroups, sysParaDecuctionTime, true);
            // 更新在制量
            UpdateWipMem(ctx, ppbomDatas);

            // 业务数量系统固转基本数量
            UnitConvertQty(ctx, ppbomDatas, unitRateArgs);

            // 更新消耗数量和未领用量
            SqlUpdateConsume(ctx, ppbomDatas);
        }


        /// <summary>
        /// 算法部分抽象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ppbomDatas"></param>
        /// <param name="relaOrderInfoGroups"></param>
        /// <param name="sysParaDecuctionTime"></param>
        /// <param name="isConvertQty">是否计算主计量单位数量（不包含）</param>
        /// <returns>BaseUnitId用到其中的数量转换服务</returns>
        protected virtual List<GetUnitConvertRateArgs> CalConsumeMem(Context ctx, IEnumerable<DynamicObject> ppbomDatas, Dictionary<long, IGrouping<long, DynamicObject>> relaOrderInfoGroups, Enums.Enu_SysParaDecuctionTime sysParaDecuctionTime, bool isConvertQty = false)
        {
            return null;
        }

        #region 替换算法

        /// <summary>
        /// 消耗数计算，替换汇总算法。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds"></param>
        /// <param name="IsPpbomEntryIds">齐套判定，规避时应判定为false</param>
        public virtual void UpdateWipMem(Context ctx, List<long> entryIds, bool IsPpbomEntryIds = true)
        {
            if (ListUtils.IsEmpty(entryIds))
            {
                return;
            }

            // 调用GetPpbomDatas获取PPBomEntry单据体中除了PPBomEntry.FROID之外的全部字段数据
            var ppbomDatas = GetPpbomDatas(ctx, entryIds, IsPpbomEntryIds);
            if (ListUtils.IsEmpty(ppbomDatas))
            {
                return;
            }
            // When the ids are BOM entry ids, they are passed on so that only those rows are
            // recalculated. Otherwise every row of the loaded data is recalculated.
            if (IsPpbomEntryIds)
            {
                UpdateWipMem(ctx, ppbomDatas, isConvertQty: true, entryIds: entryIds);
            }
            else
            {
                UpdateWipMem(ctx, ppbomDatas, isConvertQty: true);
            }
            // 更新未领用量
            SqlUpdateWip(ctx, ppbomDatas);
        }

        public virtual void UpdateConsumeMemOper(Context ctx, Dictionary<long, long> OptMOEntryIds, Dictionary<long, Enums.Enu_SysParaDecuctionTime> sysParaDecuctionTime, string formId, string isAudit, List<DynamicObject> ObjectEntrys = null)
        {
        }
        #endregion


        #region 私有算法

        /// <summary>
        /// sql更新消耗
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ppbomDatas"></param>
        private void SqlUpdateConsume(Context ctx, DynamicObject[] ppbomDatas)
        {
            // Builds one row per BOM entry row across all loaded objects. FENTRYID is the key used
            // to match rows in the batch update.
            var dt = new DataTable();
            dt.Columns.Add("FENTRYID", typeof(long));
            dt.Columns.Add("FCONSUMEQTY", typeof(decimal));
            dt.Columns.Add("FBASECONSUMEQTY", typeof(decimal));
            dt.Columns.Add("FWIPQTY", typeof(decimal));
            dt.Columns.Add("FBASEWIPQTY", typeof(decimal));
            DataRow r = null;
            foreach (var item in ppbomDatas)
            {
                var ppbomEntry = item.GetDynamicValue<DynamicObjectCollection>("PPBomEntry");
                foreach (DynamicObject oper in ppbomEntry)
                {
                    r = dt.NewRow();
                    r["FENTRYID"] = oper.GetDynamicValue<long>("Id");
                    r["FCONSUMEQTY"] = oper.GetDynamicValue<decimal>("ConSumeQty");
                    r["FBASECONSUMEQTY"] = oper.GetDynamicValue<decimal>("BaseConSumeQty");//基本单位消耗
                    r["FWIPQTY"] = oper.GetDynamicValue<decimal>("WipQty");
                    r["FBASEWIPQTY"] = oper.GetDynamicValue<decimal>("BaseWipQty");//基本单位未领
                    dt.Rows.Add(r);
                }
            }
            // Skips the database call when no object has any entry rows.
            if (dt.Rows.Count <= 0)
            {
                return;
            }
            // Picks the target table from the first object only, so one call must hold rows of a
            // single form. PRD_PPBOM maps to the production table and any other form id maps to
            // the subcontract table.
            var formId = ppbomDatas.First().GetDynamicValue<string>("FFORMID");
            var tableName = StringUtils.EqualsIgnoreCase(formId, "PRD_PPBOM") ? "T_PRD_PPBOMENTRY_Q" : "T_SUB_PPBOMENTRY_Q";
            var batchSql = new BatchSqlParam(tableName, dt);
            // The index on FENTRYID supports matching by the where-expression below. Its name
            // takes 25 hex characters of a new GUID, so repeated runs get different names.
            batchSql.IndexSql = " CREATE INDEX IDX_" + SequentialGuid.NewNativeGuid().ToString("N").Substring(0, 25) + " ON {0}(FENTRYID) ";
            batchSql.AddSetExpression("FCONSUMEQTY", KDDbType.Decimal, "FCONSUMEQTY");
            batchSql.AddSetExpression("FBASECONSUMEQTY", KDDbType.Decimal, "FBASECONSUMEQTY");
            batchSql.AddSetExpression("FWIPQTY", KDDbType.Decimal, "FWIPQTY");
            batchSql.AddSetExpression("FBASEWIPQTY", KDDbType.Decimal, "FBASEWIPQTY");
            // Updates each table row whose FENTRYID equals the data row's FENTRYID, and sets the
            // four quantity columns.
            batchSql.AddWhereExpression("FENTRYID", KDDbType.Int64, "FENTRYID");
            DBUtils.BatchUpdate(ctx, batchSql);
        }

        /// <summary>
        /// 更新未领量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ppbomDatas"></param>
        private void SqlUpdateWip(Context ctx, DynamicObject[] ppbomDatas)
        {
            var dt = new DataTable();
            dt.Columns.Add("FENTRYID", typeof(long));
            dt.Columns.Add("FWIPQTY", typeof(decimal));
            dt.Columns.Add("FBASEWIPQTY", typeof(decimal));
            DataRow r = null;
            foreach (var item in ppbomDatas)
            {
                var ppbomEntry = item.GetDynamicValue<DynamicObjectCollection>("PPBomEntry");
                foreach (DynamicObject oper in ppbomEntry)
                {
                    r = dt.NewRow();
                    r["FENTRYID"] = oper.GetDynamicValue<long>("Id");
                    r["FWIPQTY"] = oper.GetDynamicValue<decimal>("WipQty");
                    r["FBASEWIPQTY"] = oper.GetDynamicValue<decimal>("BaseWipQty");//基本单位未领
                    dt.Rows.Add(r);
                }
            }
            if (dt.Rows.Count <= 0)
            {
                return;
            }
            // Uses the same table choice as SqlUpdateConsume: PRD_PPBOM maps to the production
            // table, anything else to the subcontract table.
            var formId = ppbomDatas.First().GetDynamicValue<string>("FFORMID");
            var tableName = StringUtils.EqualsIgnoreCase(formId, "PRD_PPBOM") ? "T_PRD_PPBOMENTRY_Q" : "T_SUB_PPBOMENTRY_Q";
            var batchSql = new BatchSqlParam(tableName, dt);
            batchSql.IndexSql = " CREATE INDEX IDX_" + SequentialGuid.NewNativeGuid().ToString("N").Substring(0, 25) + " ON {0}(FENTRYID) ";
            batchSql.AddSetExpression("FWIPQTY", KDDbType.Decimal, "FWIPQTY");
            batchSql.AddSetExpression("FBASEWIPQTY", KDDbType.Decimal, "FBASEWIPQTY");
            batchSql.AddWhereExpression("FENTRYID", KDDbType.Int64, "FENTRYID");
            DBUtils.BatchUpdate(ctx, batchSql);
        }

        /// <summary>
        /// 更新在制量
        /// </summary>
        /// <param name="ppbomDatas"></param>
        public virtual void UpdateWipMem(Context ctx, IEnumerable<DynamicObject> ppbomDatas, bool isConvertQty = false, List<long> entryIds = null)
        {
            // Always fills BaseWipQty on the rows. The unit conversion below runs only when
            // isConvertQty is true, because unitRateArgs is null otherwise.
            var unitRateArgs = CalWipMem(ctx, ppbomDatas, isConvertQty, entryIds);
            if (isConvertQty)
            {
                // 业务数量系统固转基本数量
                UnitConvertQty(ctx, ppbomDatas, unitRateArgs);
            }
        }

        /// <summary>
        /// 读取BOM子项在制量相关的数量并更新
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ppbomDatas"></param>
        /// <param name="entryids"></param>
        /// <returns></returns>
        private List<GetUnitConvertRateArgs> CalWipMem(Context ctx, IEnumerable<DynamicObject> ppbomDatas, bool isConvertQty = false, List<long> entryIds = null)
        {
            // The list exists only when conversion is requested. Otherwise the method returns
            // null, and callers must not pass that result to UnitConvertQty.
            var unitRateArgs = isConvertQty ? new List<GetUnitConvertRateArgs>() : null;
            GetUnitConvertRateArgs args;
            var isEntryIds = !ListUtils.IsEmpty(entryIds) ? true : false;
            foreach (var item in ppbomDatas)
            {
                var ppbomEntrys = item.GetDynamicObjectItemValue<DynamicObjectCollection>("PPBomEntry");
                foreach (var ppbomEntry in ppbomEntrys)
                {
                    // With an id filter, a saved row (Id > 0) is skipped unless its Id is in the
                    // list. Rows with Id 0 or less are still recalculated.
                    if (isEntryIds)//若指定取反算的单据体行，则拆分行上下级自动反算消耗扣减遗漏 指定isPpbomEntryIds，不会影响发料备料及单据反算
                    {
                        var entryId = ppbomEntry.GetDynamicObjectItemValue<long>("Id");  //如果是上下级处理行进来则只处理制定行
                        if (entryId > 0 && !entryIds.Contains(entryId))
                        { continue; }
                    }
                    // 在制量(基本单位)
                    var wipQty = ppbomEntry.GetDynamicObjectItemValue<decimal>("BasePickedQty") //基本单位已领量
                                + ppbomEntry.GetDynamicObjectItemValue<decimal>("BaseRepickedQty")//基本单位补领量
                                - ppbomEntry.GetDynamicObjectItemValue<decimal>("BaseScrapQty") //基本单位报废量
                                - ppbomEntry.GetDynamicObjectItemValue<decimal>("BaseConsumeQty") //基本单位实际消耗量										
                                - ppbomEntry.GetDynamicObjectItemValue<decimal>("BasePrcDefectReturnQty") //基本单位工序不良退料量
                                - ppbomEntry.GetDynamicObjectItemValue<decimal>("BaseGoodReturnQty") //基本单位生产余料退料量
                                - ppbomEntry.GetDynamicObjectItemValue<decimal>("BaseIncDefectReturnQty");//基本单位工序报废退料量

                    // 单位ID
                    var unitId = ppbomEntry.GetDynamicObjectItemValue<DynamicObject>("BaseUnitId");

                    // 消耗量(系统固定计价单位)与在制量(系统固定计价单位)精度一致
                    // 数量精度
                    var qtyDecimal = !ObjectUtils.IsNullOrEmpty(unitId) ? unitId.GetDynamicObjectItemValue<int>("Precision") : 0;

                    // 数量精确设置
                    var roundType = !ObjectUtils.IsNullOrEmpty(unitId) ? unitId.GetDynamicObjectItemValue<int>("RoundType") : 0;
                    // For example, picked 100 + repicked 10 − scrapped 5 − consumed 60 −
                    // process-defect return 2 − good return 3 − scrap return 0 gives 40, rounded
                    // to the base unit's precision. With no base unit, precision and round type
                    // both fall back to 0.
                    wipQty = MFGQtyConvertUtil.QtyRound(wipQty, qtyDecimal, roundType);
                    ppbomEntry.SetDynamicObjectItemValue("BaseWipQty", wipQty);

                    // 单位转换
                    if (isConvertQty)
                    {
                        // Each request is keyed by the entry Id and converts from the base unit to
                        // the row's business unit. UnitConvertQty uses that Id to find the rate
                        // for the row.
                        args = new GetUnitConvertRateArgs();
                        args.PrimaryKey = ppbomEntry.GetDynamicObjectItemValue<long>("Id");
                        args.MaterialId = ppbomEntry.GetDynamicObjectItemValue<long>("MaterialId_Id");
                        args.MasterId = ppbomEntry.GetDynamicObjectItemValue<DynamicObject>("MaterialId").GetDynamicObjectItemValue<long>("MsterId");
                        args.SourceUnitId = ppbomEntry.GetDynamicObjectItemValue<long>("BaseUnitId_Id");
                        args.DestUnitId = ppbomEntry.GetDynamicObjectItemValue<long>("UnitId_Id");
                        unitRateArgs.Add(args);
                    }
                }
            }
            // 业务数量系统固转基本数量
            return unitRateArgs;
        }

        /// <summary>
        /// 批量取BOM子项的业务数量转成系统数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ppbomDatas"></param>
        private void UnitConvertQty(Context ctx, IEnumerable<DynamicObject> ppbomDatas, List<GetUnitConvertRateArgs> unitRateArgs)
        {
            var unitConvertService = AppServiceContext.GetService<IUnitConvertService>();
            // 根据数量换算
            var getRateArgs = unitRateArgs;
            // Returns rates keyed by the PrimaryKey set on each request, which is the entry Id.
            var rates = unitConvertService.GetUnitConvertRateList(ctx, getRateArgs);
            IxbeNo.Core.BD.UnitConvert rate = null;
            // 根据数量换算
            foreach (var item in ppbomDatas)
            {
                var ppbomEntrys = item.GetDynamicObjectItemValue<DynamicObjectCollection>("PPBomEntry");
                foreach (var ppbomEntry in ppbomEntrys)
                {
                    var id = ppbomEntry.GetDynamicObjectItemValue<long>("Id");
                    // A row with no rate keeps its previous ConsumeQty and WipQty.
                    if (rates.TryGetValue(id, out rate))
                    {
                        // Both business quantities are derived from the base-unit values, so
                        // BaseConsumeQty and BaseWipQty must already be final before this call.
                        ppbomEntry.SetDynamicObjectItemValue("ConsumeQty", rate.ConvertQty(ppbomEntry.GetDynamicObjectItemValue<decimal>("BaseConsumeQty"), ""));
                        ppbomEntry.SetDynamicObjectItemValue("WipQty", rate.ConvertQty(ppbomEntry.GetDynamicObjectItemValue<decimal>("BaseWipQty"), ""));
                    }
                }
            }
        }
        #endregion
    }
}
