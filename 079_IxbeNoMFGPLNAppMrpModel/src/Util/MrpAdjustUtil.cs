/*
 * Builds MRP adjustment suggestions as exception rows, each carrying a list of adjust rows, inside
 * the shared MrpGlobalDataContext, and then filters and saves them. BuildAdjustContext measures
 * how many work-calendar days a supply's finish date sits from its demand date. ResetAdjustRowInfo
 * turns that distance into a whole or partial ahead/delay type, and the Create methods attach the
 * row through AddAdjustRow to an exception fetched by GetOrCreateExceptionRow. CreateAdjustRow
 * acts only on supply rows for which AddAdjustRecord has already stored a context.
 * SaveExceptionInfo runs last: it prunes by configured types, grace days, planning strategy,
 * reserve links and unit precision, then bulk-saves and logs.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpException;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.WorkCalCustomBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using C = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;

namespace IxbeNo.MFG.PLN.App.MrpModel.Util
{
    /// <summary>
    /// MRP调整建议工具类（静态扩展方法）
    /// </summary>
    public static class MrpAdjustUtil
    {
        /// <summary>
        /// Backing list for FormIds. It is static, so one list instance is shared by every caller
        /// in the process, and only the getter below ever fills it.
        /// </summary>
        private static List<string> _formIds = new List<string>();

        /// <summary>
        /// 未保存的数据中存在这些单据时，禁止本MRP运算
        /// </summary>
        public static List<string> FormIds
        {
            // Fills the list on any read that finds it empty, then returns the same list instance
            // every time. Anything a caller adds or removes is therefore seen by all later
            // callers, and if a caller empties it, the six ids are appended again on the next
            // read.
            get
            {
                if (ListUtils.IsEmpty(_formIds))
                {
                    _formIds.Add("PLN_PLANORDER");         // 计划订单
                    _formIds.Add("PUR_Requisition");       // 采购申请单
                    _formIds.Add("PUR_PurchaseOrder");     // 采购订单
                    _formIds.Add("PRD_MO");                // 生产订单
                    _formIds.Add("SUB_SUBREQORDER");       // 委外订单
                    _formIds.Add("PLN_REQUIREMENTORDER");  // 需求单
                }
                return _formIds;
            }
        }

        /// <summary>
        /// 保存例外信息
        /// </summary>
        /// <param name="serviceProvider"></param>
        public static void SaveExceptionInfo(this IExtendServiceProvider serviceProvider)
        {
            // Both services come from the provider. The exception collection on the global context
            // is the state that every pass below edits in place, by removing whole entries and by
            // removing adjust rows from each entry's list.
            Context ctx = serviceProvider.GetService<Context>();
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            // Nothing was created during the compute, so there is nothing to filter or save, and
            // no log line is written.
            if (ListUtils.IsEmpty(mrpGlobalDataContext.MrpExceptionCollection))
            {
                return;
            }
            Entity adjustEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FAdjustEntity");
            // exceptionEntity supplies the DynamicObjectType used at the very end to assign
            // primary keys and to bulk-save the exception rows.
            Entity exceptionEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FExceptionEntity");
            // Only the first other-option row of the schema is consulted; LINQ First throws if
            // that list is empty, so the schema must carry at least one.
            var option = mrpGlobalDataContext.SchemaDataView.OtherOptionList.First();

            // A blank type list means nothing is saved: the method returns before any pruning,
            // saving or logging, and leaves the collection exactly as the creation methods built
            // it.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(option.ExceptionType)) // 是否不创建未监控的例外
            {
                return;
            }
            // 成品物料集合，用于判断是否使用提前期
            List<long> productMaterialIds = new List<long>();
            //根据设置的调整建议包含列表，清除不需要的数据
            string[] exceptionTypeList = option.ExceptionType.Split(',');
            // The comma-separated option becomes a set of type codes. Exception types and adjust
            // types are both tested against it by exact string match with the two-digit codes, so
            // pieces are not trimmed, and a code written with spaces or without the leading zero
            // matches nothing.
            HashSet<string> includeAdjustTypes = new HashSet<string>(exceptionTypeList);

            // 征用成功的计划订单调整建议包含收到订单建议
            HashSet<string> grabPLInfoSet = new HashSet<string>();
            // First pass. It drops exceptions with no row, exceptions whose type is neither
            // CancelSupply nor listed in the option, and adjust rows whose type is not listed.
            // Each survivor adds its material id for the grace-day pass, and every kept
            // StockInSupply row records its exception's form|inter|entry key for the final pass.
            foreach (var key in mrpGlobalDataContext.MrpExceptionCollection.Keys)
            {
                //过滤完之后exceptionObj不为空的情况下代表是监控的但是没有调整行，需要去除
                if (mrpGlobalDataContext.MrpExceptionCollection.TryGetValue(key, out MrpExceptionContext exceptionObj))
                {
                    // An entry whose row is null or empty is removed here. The same guard is
                    // repeated before the cast in every later pass, so no pass relies on an
                    // earlier one having removed such entries.
                    if (ObjectUtils.IsNullOrEmpty(exceptionObj.ExceptionRow))
                    {
                        mrpGlobalDataContext.MrpExceptionCollection.TryRemove(key, out exceptionObj);
                        continue;
                    }
                    C.ExceptionData exceptionData = (C.ExceptionData)exceptionObj.ExceptionRow;
                    // CancelSupply exceptions are kept whatever the option says. Their fate is
                    // decided further down by whether any of their adjust rows survive the type
                    // filter.
                    if (exceptionData.ExceptionType != ((int)Enu_MrpExceptionCode.CancelSupply).ToString("d2")
                        && !includeAdjustTypes.Contains(exceptionData.ExceptionType))
                    {
                        // 需要移除，因为不在调整建议工具类的调整建议包含设置中
                        mrpGlobalDataContext.MrpExceptionCollection.TryRemove(key, out exceptionObj);
                        continue;
                    }
                    //清理不需要的调整行
                    for (int i = exceptionData.MrpAdjustDataList.Count - 1; i >= 0; i--)
                    {
                        // The loop walks backwards so RemoveAt can drop the current row without
                        // shifting the rows not yet visited.
                        var adjustRowInfo = exceptionData.MrpAdjustDataList[i];
                        if (!includeAdjustTypes.Contains(adjustRowInfo.AdjType))
                        {
                            exceptionData.MrpAdjustDataList.RemoveAt(i);
                            continue;
                        }
                        // 记录取消供应调整行对应的单据
                        if (adjustRowInfo.AdjType == ((int)Enu_MrpAdjustType.StockInSupply).ToString("d2"))
                        {
                            // The same key is rebuilt in the final pass. There, an exception
                            // holding such a row keeps only its StockInSupply rows and loses every
                            // other adjust row.
                            grabPLInfoSet.Add($"{exceptionData.RelationFormId_Id}|{exceptionData.RelationInterId}|{exceptionData.RelationEntryId}");
                        }
                    }
                    //如果设置了CancelSupply这个类型的调整建议包含又清理没了数据说明要清除
                    if (exceptionData.ExceptionType == ((int)Enu_MrpExceptionCode.CancelSupply).ToString("d2")
                        && ListUtils.IsEmpty(exceptionData.MrpAdjustDataList))
                    {
                        // A CancelSupply exception exists only to carry its adjust rows, so once
                        // the option has removed them all the exception is dropped too. Exceptions
                        // of other types stay even with an empty list.
                        mrpGlobalDataContext.MrpExceptionCollection.TryRemove(key, out exceptionObj);
                        continue;
                    }
                    // 记录产生例外的物料
                    productMaterialIds.Add(exceptionData.MaterialId);
                }
            }
            // Pruning can empty the collection. Returning here skips both queries, the save and
            // the log message.
            if (ListUtils.IsEmpty(mrpGlobalDataContext.MrpExceptionCollection))
            {
                return;
            }

            // 处理提前期设置
            if (!ListUtils.IsEmpty(productMaterialIds))
            {
                // 过滤重复的物料ID
                long[] materialIds = productMaterialIds.Distinct().ToArray();
                // Second pass: grace days and planning strategy. The ids are joined as table TT on
                // its FID column, fed by the single udt_inttable parameter below, so any number of
                // distinct material ids goes into one query.
                string materialSql = StringUtils.GetSqlWithCardinality(materialIds.Length, "@MaterialIds", 1, true);
                string sql = $@" 
SELECT T1.FMATERIALID, T1.FPLANNINGSTRATEGY, T1C.FDELAYGRACEDAYS, T1C.FAHEADGRACEDAYS 
FROM {mrpGlobalDataContext.T_MRP_MATERIALDATA} T1 
INNER JOIN {mrpGlobalDataContext.T_MRP_MATERIALDATA_C} T1C ON T1.FENTRYID=T1C.FENTRYID 
INNER JOIN {materialSql} TT ON TT.FID=T1.FMATERIALID 
";
                var sqlParams = new SqlParam[] { new SqlParam("@MaterialIds", KDDbType.udt_inttable, materialIds) };
                DynamicObjectCollection dyMaterials = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sqlParams);
                // Keyed by material id. If the material tables return several rows for one
                // material, only the first returned row is used for strategy and grace days.
                var materialGroup = dyMaterials.GroupBy(g => g.GetDynamicValue<long>("FMATERIALID")).ToDictionary(d => d.Key, v => v.First());
                // 标识为计划订单的单据ID集合
                sql = $" SELECT T0.FID FROM {mrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetEntity("FBillHead").TableName} T0 WHERE T0.FCOMPUTERNO=@ComputeNo ";
                sqlParams = new SqlParam[] { new SqlParam("@ComputeNo", KDDbType.AnsiString, mrpGlobalDataContext.BillNo) };
                // Loads the ids of plan orders stamped with this run's BillNo as their compute
                // number; an exception pointing at one of them is removed in the loop below.
                DynamicObjectCollection plOrders = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sqlParams);
                HashSet<long> plOrderIds = new HashSet<long>(plOrders.Select(s => s.GetDynamicValue<long>("FID")));
                // Entries whose material was not returned by the query are left untouched by this
                // pass, whatever their adjust rows say.
                foreach (var key in mrpGlobalDataContext.MrpExceptionCollection.Keys)
                {
                    if (mrpGlobalDataContext.MrpExceptionCollection.TryGetValue(key, out MrpExceptionContext exceptionObj))
                    {
                        if (ObjectUtils.IsNullOrEmpty(exceptionObj.ExceptionRow))
                        {
                            mrpGlobalDataContext.MrpExceptionCollection.TryRemove(key, out exceptionObj);
                            continue;
                        }
                        C.ExceptionData exceptionData = (C.ExceptionData)exceptionObj.ExceptionRow;
                        if (!materialGroup.TryGetValue(exceptionData.MaterialId, out DynamicObject materialRow))
                        {
                            continue;
                        }
                        // 判断供应是否征用了剩余计划订单, 是不允许提前的
                        if (StringUtils.EqualsIgnoreCase(exceptionData.RelationFormId_Id, "PLN_PLANORDER")
                            || StringUtils.EqualsIgnoreCase(exceptionData.RelationFormId_Id, "SIM_PLANORDER"))
                        {
                            long id = 0;
                            // Both the live and the simulated plan-order form ids are checked,
                            // because in this method the rename to SIM_PLANORDER only happens in
                            // the next pass. RelationInterId must parse as a long to be matched; a
                            // non-numeric id keeps the exception.
                            if (long.TryParse(exceptionData.RelationInterId, out id) && plOrderIds.Contains(id))
                            {
                                mrpGlobalDataContext.MrpExceptionCollection.TryRemove(key, out exceptionObj);
                                continue;
                            }
                        }

                        // The strategy is compared as a string. "2" always removes the exception,
                        // an MPS-only run keeps only "0", and an MRP-only run keeps only "1".
                        // Example: strategy "1" in an MPS-only run is removed; the same material
                        // in an MRP-only run stays.
                        string planningStrategy = materialRow.GetDynamicValue<string>("FPLANNINGSTRATEGY");
                        // 物料的提前区间只有MRP运算使用
                        if (planningStrategy.Equals("2")
                            || (mrpGlobalDataContext.IsMpsPlanOnly && !planningStrategy.Equals("0")) // 粗计划，该物料不是用于计算MPS，跳过
                            || (mrpGlobalDataContext.IsMrpPlanOnly && !planningStrategy.Equals("1")) // 细计划，该物料不是用于计算MRP，跳过
                            )
                        {
                            mrpGlobalDataContext.MrpExceptionCollection.TryRemove(key, out exceptionObj);
                            continue;
                        }
                        // Missing grace values default to 0. When both are 0 this material's
                        // adjust rows are not filtered by grace at all.
                        int delayGraceDays = materialRow.GetDynamicValue("FDELAYGRACEDAYS", 0);
                        int aheadGraceDays = materialRow.GetDynamicValue("FAHEADGRACEDAYS", 0);

                        if (delayGraceDays == 0 && aheadGraceDays == 0)
                        {
                            continue;
                        }
                        // Rows with AdjDays 0 or less are never filtered. Delay rows are dropped
                        // when the delay grace covers their days, ahead (Remind) rows when the
                        // ahead grace does. Example: delay grace 3 drops a DelayFinish row of 2 or
                        // 3 days and keeps one of 4. Lists emptied here are not removed; only the
                        // final pass drops empty CancelSupply exceptions.
                        for (int i = exceptionData.MrpAdjustDataList.Count - 1; i >= 0; i--)
                        {
                            var adjustRowInfo = exceptionData.MrpAdjustDataList[i];
                            if (adjustRowInfo.AdjDays <= 0)
                            {
                                continue;
                            }
                            if (delayGraceDays > 0 && delayGraceDays >= adjustRowInfo.AdjDays
                                && (adjustRowInfo.AdjType == ((int)Enu_MrpAdjustType.DelayFinish).ToString("d2")
                                || adjustRowInfo.AdjType == ((int)Enu_MrpAdjustType.DelayStart).ToString("d2")))
                            {
                                exceptionData.MrpAdjustDataList.RemoveAt(i);
                                continue;
                            }
                            if (aheadGraceDays > 0 && aheadGraceDays >= adjustRowInfo.AdjDays
                                && (adjustRowInfo.AdjType == ((int)Enu_MrpAdjustType.RemindFinish).ToString("d2")
                                || adjustRowInfo.AdjType == ((int)Enu_MrpAdjustType.RemindStart).ToString("d2")))
                            {
                                exceptionData.MrpAdjustDataList.RemoveAt(i);
                                continue;
                            }
                        }
                        continue;
                    }
                }
            }

            // 清理分录部分的需求转计划调整建议
            List<long> baseUnitIds = new List<long>();
            // Third pass, which removes nothing: in a simulated run it relabels relation form ids,
            // and in every run it gathers the base unit ids needed for the precision lookup.
            foreach (var kv in mrpGlobalDataContext.MrpExceptionCollection)
            {
                if (!ObjectUtils.IsNullOrEmpty(kv.Value.ExceptionRow))
                {
                    if (mrpGlobalDataContext.IsSimMrp)
                    {
                        // 如果执行模拟运算，则替换分录上的原始关联关系
                        var relationFormId = Convert.ToString(kv.Value.ExceptionRow["RelationFormId_Id"]);
                        var relationBillNo = Convert.ToString(kv.Value.ExceptionRow["RelationBillNo"]);
                        var relationInterId = kv.Value.ExceptionRow.GetDynamicValue<string>("RelationInterId");
                        long fInterId = 0;
                        // A PLN_PLANORDER reference whose bill number starts with "SM" is
                        // relabelled SIM_PLANORDER, and a PLN_REQUIREMENTORDER reference starting
                        // with "SR" becomes SIM_REQUIREMENTORDER. The parsed inter id is recorded
                        // with value 0 in ExpOldSimPLIds or ExpOldSimROIds, overwriting any
                        // earlier value stored for that id.
                        if (StringUtils.EqualsIgnoreCase(relationFormId, "PLN_PLANORDER")
                            && relationBillNo.StartsWith("SM"))
                        {
                            kv.Value.ExceptionRow["RelationFormId_Id"] = "SIM_PLANORDER";
                            if (long.TryParse(relationInterId, out fInterId))
                            {
                                mrpGlobalDataContext.ExpOldSimPLIds[fInterId] = 0;
                            }
                        }
                        else if (StringUtils.EqualsIgnoreCase(relationFormId, "PLN_REQUIREMENTORDER")
                            && relationBillNo.StartsWith("SR"))
                        {
                            kv.Value.ExceptionRow["RelationFormId_Id"] = "SIM_REQUIREMENTORDER";
                            if (long.TryParse(relationInterId, out fInterId))
                            {
                                mrpGlobalDataContext.ExpOldSimROIds[fInterId] = 0;
                            }
                        }

                        // The same relabelling is applied to each adjust row, which carries its
                        // own RelationFormId, and its ids go into the same two maps; a row can be
                        // relabelled even when its exception header was not.
                        DynamicObjectCollection mrpAdjustDataCol = kv.Value.ExceptionRow.GetDynamicValue<DynamicObjectCollection>("MrpAdjustData");
                        foreach (DynamicObject mrpAdjustDataRow in mrpAdjustDataCol)
                        {
                            relationFormId = Convert.ToString(mrpAdjustDataRow["RelationFormId"]);
                            relationBillNo = Convert.ToString(mrpAdjustDataRow["RelationBillNo"]);
                            relationInterId = mrpAdjustDataRow.GetDynamicValue<string>("RelationInterId");
                            if (StringUtils.EqualsIgnoreCase(relationFormId, "PLN_PLANORDER")
                                && relationBillNo.StartsWith("SM"))
                            {
                                mrpAdjustDataRow["RelationFormId"] = "SIM_PLANORDER";
                                if (long.TryParse(relationInterId, out fInterId))
                                {
                                    mrpGlobalDataContext.ExpOldSimPLIds[fInterId] = 0;
                                }
                            }
                            else if (StringUtils.EqualsIgnoreCase(relationFormId, "PLN_REQUIREMENTORDER")
                                && relationBillNo.StartsWith("SR"))
                            {
                                mrpAdjustDataRow["RelationFormId"] = "SIM_REQUIREMENTORDER";
                                if (long.TryParse(relationInterId, out fInterId))
                                {
                                    mrpGlobalDataContext.ExpOldSimROIds[fInterId] = 0;
                                }
                            }
                        }
                    }
                    // A zero base unit id is not collected, so exceptions without a unit keep
                    // their quantities unrounded in the final pass.
                    long baseUnitId = kv.Value.ExceptionRow.GetDynamicValue<long>("BaseUnitId");
                    if (baseUnitId != 0)
                    {
                        baseUnitIds.Add(baseUnitId);
                    }
                }
            }

            // Stays empty when no exception has a base unit. Every TryGetValue below then fails
            // and all quantities keep their unrounded values.
            Dictionary<long, DynamicObject> dicBaseUnitPrecisionInfo = new Dictionary<long, DynamicObject>();
            // 获取单位精度设置
            if (!ListUtils.IsEmpty(baseUnitIds))
            {
                long[] unitIds = baseUnitIds.Distinct().ToArray();
                string baseUnitExistingTableSql = StringUtils.GetSqlWithCardinality(unitIds.Length, "@BaseUnitIds", 1, true);
                string sql = $@" 
SELECT T0.FUNITID, T0.FPRECISION, T0.FROUNDTYPE FROM T_BD_UNIT T0 
INNER JOIN {baseUnitExistingTableSql} TT ON TT.FID=T0.FUNITID 
";
                SqlParam[] sqlParams = new SqlParam[] { new SqlParam("@BaseUnitIds", KDDbType.udt_inttable, unitIds) };
                DynamicObjectCollection unitObjs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sqlParams);
                // Keyed by unit id, first row per unit. Each row gives the precision and round
                // type that are handed to UnitConvert.RoundQty for both header and adjust
                // quantities.
                dicBaseUnitPrecisionInfo = unitObjs.GroupBy(g => g.GetDynamicValue<long>("FUNITID")).ToDictionary(d => d.Key, v => v.First());
            }

            List<SqlParam> sqlParamList = new List<SqlParam>();
            sqlParamList.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, mrpGlobalDataContext.ComputeId));
            // A simulated run reads reserve links from the table named by its reserve-link
            // metadata; any other run uses the fixed T_PLN_RESERVELINKENTRY table.
            string reserveLinkMeta = mrpGlobalDataContext.IsSimMrp ? mrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMeta.BusinessInfo.GetEntity("FEntity").TableName : "T_PLN_RESERVELINKENTRY";
            // Collects every reserve entry PK generated by this ComputeId, leaving out nulls and
            // values equal to a single space, so adjust rows can be checked against reserve links
            // that still exist.
            string mtoExitsSql1 = $@" 
SELECT DISTINCT TRLE.FENTRYPKID FROM {reserveLinkMeta} TRLE 
WHERE TRLE.FGENERATEID=@ComputeId AND TRLE.FENTRYPKID IS NOT NULL AND TRLE.FENTRYPKID<>' ' ";

            HashSet<string> existsReserveEntryPkIds = new HashSet<string>();
            // The reader is disposed by the using block once every id has been read into the set.
            using (IDataReader drReserveEntryPkId = AppServiceContext.DBService.ExecuteReader(ctx, mtoExitsSql1, sqlParamList))
            {
                while (drReserveEntryPkId.Read())
                {
                    existsReserveEntryPkIds.Add(Convert.ToString(drReserveEntryPkId["FENTRYPKID"]));
                }
            }

            // Running total of adjust rows kept across all exceptions; it is reported in the log
            // message after the save.
            int useCount = 0;
            //重新过滤一次，用于定位调整单位
            foreach (var kv in mrpGlobalDataContext.MrpExceptionCollection.Keys)
            {
                // Final pass. It rounds quantities, drops adjust rows whose reserve link no longer
                // exists, narrows exceptions flagged in the first pass to their StockInSupply
                // rows, and removes rows whose rounded quantity is zero or below.
                if (mrpGlobalDataContext.MrpExceptionCollection.TryGetValue(kv, out MrpExceptionContext exceptionObj))
                {
                    if (ObjectUtils.IsNullOrEmpty(exceptionObj.ExceptionRow))
                    {
                        mrpGlobalDataContext.MrpExceptionCollection.TryRemove(kv, out exceptionObj);
                        continue;
                    }
                    C.ExceptionData exceptionData = (C.ExceptionData)exceptionObj.ExceptionRow;
                    // The header quantity is rounded with the base unit's precision and round type
                    // only when the unit was found; otherwise BaseBillQty keeps its value.
                    if (dicBaseUnitPrecisionInfo.TryGetValue(exceptionData.BaseUnitId, out DynamicObject unitBaseInfoObj))
                    {
                        // 精度
                        long precision = unitBaseInfoObj.GetDynamicValue<long>("FPRECISION");
                        // 舍入规则
                        string roundType = unitBaseInfoObj.GetDynamicValue<string>("FROUNDTYPE");
                        exceptionData.BaseBillQty = UnitConvert.RoundQty(exceptionData.BaseBillQty, precision, roundType);
                    }
                    // 是否征用了采购订单等变更计划激的调整行
                    string grabPLKey = $"{exceptionData.RelationFormId_Id}|{exceptionData.RelationInterId}|{exceptionData.RelationEntryId}";
                    // True when this exception kept a StockInSupply row in the first pass, matched
                    // by the same form|inter|entry key.
                    bool existsPLAdjust = grabPLInfoSet.Contains(grabPLKey);
                    for (int index = exceptionData.MrpAdjustDataList.Count - 1; index >= 0; index--)
                    {
                        // Rows with a blank RLEntryPkId are not bound to a reserve entry and skip
                        // the existence check entirely.
                        var adjustData = exceptionData.MrpAdjustDataList[index];
                        // 如果分配仓库未校验预留状态且删除了预留关系，或者征用已删除的预留关系，那么会导致计划订单W000003带出来的需求缺料行无效引用，需要删除该调整行
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(adjustData.RLEntryPkId)
                            && !existsReserveEntryPkIds.Contains(adjustData.RLEntryPkId))
                        {
                            exceptionData.MrpAdjustDataList.RemoveAt(index);
                            continue;
                        }

                        //提前取消供应建议调整行最终判断
                        if (existsPLAdjust && adjustData.AdjType != ((int)Enu_MrpAdjustType.StockInSupply).ToString("d2"))
                        {
                            // On a flagged exception every row that is not StockInSupply is
                            // removed, so only its StockInSupply rows can remain.
                            exceptionData.MrpAdjustDataList.RemoveAt(index);
                            continue;
                        }

                        // 按单位精度修约
                        decimal baseQty = adjustData.BaseAdjQty;
                        if (dicBaseUnitPrecisionInfo.TryGetValue(exceptionData.BaseUnitId, out unitBaseInfoObj))
                        {
                            // 精度
                            long precision = unitBaseInfoObj.GetDynamicValue<long>("FPRECISION");
                            // 舍入规则
                            string roundType = unitBaseInfoObj.GetDynamicValue<string>("FROUNDTYPE");
                            baseQty = UnitConvert.RoundQty(adjustData.BaseAdjQty, precision, roundType);
                        }
                        // A row whose quantity, after any rounding, is zero or negative is
                        // removed; only surviving rows get the rounded value written back into
                        // BaseAdjQty.
                        if (baseQty <= 0)
                        {
                            exceptionData.MrpAdjustDataList.RemoveAt(index);
                            continue;
                        }
                        adjustData.BaseAdjQty = baseQty;
                    }
                    // Counted before the empty-CancelSupply removal below; an emptied exception
                    // adds 0, so the total is unaffected by that removal.
                    useCount = useCount + exceptionData.MrpAdjustDataList.Count;
                    // Exceptions of other types are still saved even when all of their adjust rows
                    // were removed in this or earlier passes.
                    if (exceptionData.ExceptionType == ((int)Enu_MrpExceptionCode.CancelSupply).ToString("d2")
                        && ListUtils.IsEmpty(exceptionData.MrpAdjustDataList))
                    {
                        mrpGlobalDataContext.MrpExceptionCollection.TryRemove(kv, out exceptionObj);
                    }
                }
            }

            IEnumerable<DynamicObject> exceptionDatas = mrpGlobalDataContext.MrpExceptionCollection.Select(o => o.Value.ExceptionRow);
            //批量保存
            if (!ListUtils.IsEmpty(exceptionDatas))
            {
                // AutoSetPrimaryKey assigns ids to all remaining exception rows before SaveData
                // writes them in one batch. The log then reports the number of exception rows
                // saved and the total number of adjust rows kept.
                var dataEntities = exceptionDatas.ToArray();
                AppServiceContext.DBService.AutoSetPrimaryKey(ctx, dataEntities, exceptionEntity.DynamicObjectType);
                MFGDataManagerUtil.SaveData(ctx, dataEntities, exceptionEntity.DynamicObjectType, false, true);

                string text = string.Format(ResManager.LoadKDString("本次运算共产生例外信息{0}条，包含预计量调整信息{1}条！", "015099000022517", SubSystemType.MFG), dataEntities.Length, useCount);
                serviceProvider.GetService<IMrpLogService>().WriteLog(text, Enu_MrpLogClass.TrixAdjustData, Enu_MrpLogDetailClass.ReleaseResultSavingProgress, false);
            }
        }

        /// <summary>
        /// 生成取消供应建议数据
        /// </summary>
        /// <param name="serviceProvider"></param>
        public static void CreateCancelAdjustData(this IExtendServiceProvider serviceProvider)
        {
            Context ctx = serviceProvider.GetService<Context>();
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            // supplyEntity types the ORM load of the supply rows; adjustEntity creates the adjust
            // row instances attached below.
            Entity supplyEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FSupplyEntity");
            Entity adjustEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FAdjustEntity");
            // 内存中的 供应数据 是保存的，统计的结果是这个供应数据；MRP调整建议统计需求数据时会取数据库中的需求数据
            string computeId = mrpGlobalDataContext.ComputeId;
            // 过滤出基本供应数量大于 0 的供应行，且供应行关联的单据不是 即时库存
            string sql = string.Format(@"select fentryid, fmaterialid from {0} 
                        where fcomputeId = @ComputeId and fbasesupplyqty > 0 and frelationformid <> 'STK_Inventory'", mrpGlobalDataContext.T_MRP_SUPPLYDATA);
            // The SQL already excludes supply rows with no remaining quantity and rows from
            // STK_Inventory. Both checks are repeated on the loaded objects in the loop below.
            List<SqlParam> readerParams = new List<SqlParam>();
            readerParams.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, computeId));
            // Entry ids and material ids are collected as one pair per returned row; duplicates
            // are removed with Distinct before each is used.
            List<string> rowId = new List<string>();
            List<long> materialId = new List<long>();
            // 仅读取供应行的分录ID和供应物料ID
            using (IDataReader dataReader = AppServiceContext.DBService.ExecuteReader(ctx, sql, readerParams))
            {
                while (dataReader.Read())
                {
                    string entryId = Convert.ToString(dataReader["fentryid"]);
                    long materialIdTemp = Convert.ToInt64(dataReader["fmaterialid"]);
                    rowId.Add(entryId);
                    materialId.Add(materialIdTemp);
                }
            }
            // ORM 取供应对象ID
            IEnumerable<DynamicObject> supplyRows = MFGDataManagerUtil.LoadDataWithCache(ctx, rowId.Distinct().ToArray(), supplyEntity.DynamicObjectType, true);
            // No loaded supply rows means no cancel suggestions, and the material query is skipped
            // too.
            if (ListUtils.IsEmpty(supplyRows))
            {
                return;
            }
            // 物料采购管理策略处理
            long[] baseMaterialIds = materialId.Distinct().ToArray();
            // Order policy, minimum order quantity and order increment are read per material for
            // this ComputeId; only the first row per material is kept in materialDatas.
            string materialInfos = StringUtils.GetSqlWithCardinality(baseMaterialIds.Length, "@MaterialIds", 1, true);
            sql = $@"SELECT DISTINCT T1.FMATERIALID, T1.FORDERPOLICY, T1.FMinPOQty, T1.FIncreaseQty 
FROM { mrpGlobalDataContext.T_MRP_MATERIALDATA} T1 INNER JOIN {materialInfos} TT ON TT.FID=T1.FMATERIALID WHERE T1.FCOMPUTEID=@ComputeId ";
            List<long> baseUnits = new List<long>();
            List<SqlParam> sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@MaterialIds", KDDbType.udt_inttable, baseMaterialIds));
            sqlParams.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, computeId));
            DynamicObjectCollection traceObjs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sqlParams.ToArray());
            var materialDatas = traceObjs.GroupBy(g => g.GetDynamicValue<long>("FMATERIALID")).ToDictionary(d => d.Key, v => v.First());

            // Each supply with remaining quantity becomes a cancel suggestion for its relation
            // bill. The size is set by yield rate and, when only part of the supply remains, by
            // the material's ordering limits.
            foreach (C.SupplyData item in supplyRows)
            {
                if (item.BaseSupplyQty == 0
                    || item.RelationFormId_Id.Equals("STK_Inventory"))
                {
                    continue;
                }
                //齐全率整数化 -- 完全损耗卡界
                decimal yieldRate = (item.YieldRate <= 0) ? 100 : item.YieldRate;
                decimal baseZQL = item.BaseQty;
                // A yield rate of 0 or below is treated as 100, which also keeps this division
                // from dividing by zero. Example: remaining 90 at yield 90 gives 90*100/90 = 100.
                decimal baseSupplyQty = item.BaseSupplyQty * 100 / yieldRate;
                decimal dInvCancelQty = baseSupplyQty;
                // When the grossed-up remaining quantity equals the supply's BaseQty the whole
                // supply is surplus: no ordering limit applies and the row becomes StockInSupply.
                // Otherwise the limits below can shrink or skip it, and a material missing from
                // the query leaves the full remaining quantity.
                if (!(baseSupplyQty == baseZQL))
                {
                    if (materialDatas.TryGetValue(item.MaterialId_Id, out DynamicObject materialObj))
                    {
                        string orderPolicy = materialObj.GetDynamicValue<string>("FORDERPOLICY");

                        // 不允许多余供应
                        if (orderPolicy.Equals("3"))
                        {
                            // Policy "3" yields no suggestion for a supply of which only part
                            // remains.
                            continue;
                        }

                        // 最小订货量，（需求量-最小订货量）与供应齐全率有一个取小
                        decimal minPOQty = materialObj.GetDynamicValue<decimal>("FMinPOQty");
                        // Cancelling is capped so that at least the minimum order quantity stays,
                        // and a supply no larger than the minimum is skipped. Example: BaseQty
                        // 100, minimum 30, remaining 80 gives min(80, 100-30) = 70.
                        if (minPOQty > 0)
                        {
                            if (baseZQL <= minPOQty)
                            {
                                continue;
                            }
                            decimal needRemoveQty = baseZQL - minPOQty;
                            if (needRemoveQty < dInvCancelQty)
                            {
                                dInvCancelQty = needRemoveQty;
                            }
                        }

                        // 订货倍量，（需求量-订货倍量）与供应齐全率有一个取小
                        decimal increaseQty = materialObj.GetDynamicValue<decimal>("FIncreaseQty");
                        // The same cap with the order increment. Example: BaseQty 100, increment
                        // 25, current 70 gives min(70, 75) = 70. Both caps apply in turn, so the
                        // smaller result wins.
                        if (increaseQty > 0)
                        {
                            if (baseZQL <= increaseQty)
                            {
                                continue;
                            }
                            decimal needRemoveQty = baseZQL - increaseQty;
                            if (needRemoveQty < dInvCancelQty)
                            {
                                dInvCancelQty = needRemoveQty;
                            }
                        }

                        // Only reachable when the material row was found; a result of zero or
                        // below means there is nothing to cancel for this supply.
                        if (dInvCancelQty <= 0)
                        {
                            continue;
                        }
                    }
                }

                // 创建调整例外
                MrpExceptionContext exceptionContext = mrpGlobalDataContext.GetOrCreateExceptionRow(item.RelationInterId, item.RelationEntryId, item.RelationFormId_Id, MrpExceptionGroup.STrixon);
                // The exception is requested by the supply's relation inter id, entry id and form
                // id with group STrixon. Every header field below is overwritten on each call, so
                // the last supply processed for a returned row decides its header.
                C.ExceptionData exceptionData = (C.ExceptionData)exceptionContext.ExceptionRow;
                // This check runs after GetOrCreateExceptionRow, so the exception for this bill
                // has already been requested when the business exception aborts the run.
                if (item.BaseUnitID == null)
                {
                    var msg = string.Format(ResManager.LoadKDString("标识为{0}的单据{1}第{2}行分录基本单位为空，请检查修复再重跑MRP！{3}", "015095000015187", SubSystemType.MFG),
                        item.RelationFormId_Id, item.RelationBillNo, item.RelationEntrySeq, "at IxbeNo.MFG.PLN.App.MrpModel.Util.MrpAdjustUtil.CreateCancelAdjustData");
                    throw new KDBusinessException("", msg);
                }
                // The header quantity is the supply's BaseQty rounded with its own base unit
                // precision and round type.
                exceptionData.BaseBillQty = UnitConvert.RoundQty(baseZQL, item.BaseUnitID.Precision, item.BaseUnitID.RoundType);
                exceptionData.MaterialId = item.MaterialId_Id;
                exceptionData.MTONO = item.MtoNo;
                exceptionData.OrgId = item.SupplyOrgId_Id;
                exceptionData.AuxPropId = item.AuxPropId_Id;
                exceptionData.BaseUnitId = item.BaseUnitID_Id;
                exceptionData.BomId = item.BomId_Id;
                exceptionData.ExceptionType = ((int)Enu_MrpExceptionCode.CancelSupply).ToString("d2");
                exceptionData.ExceptionGroup = (long)MrpExceptionGroup.STrixon;
                exceptionData.RelationFormId_Id = item.RelationFormId_Id;
                exceptionData.RelationInterId = item.RelationInterId;
                exceptionData.RelationEntryId = item.RelationEntryId;
                exceptionData.RelationBillNo = item.RelationBillNo;
                exceptionData.ERelationEntrySeq = item.RelationEntrySeq;
                exceptionData.ComputeId = mrpGlobalDataContext.ComputeId;
                // 创建调整行
                MrpAdjustContext adjustContext = new MrpAdjustContext();
                // The MrpAdjustContext only carries the new row to AddAdjustRow. RLEntryPkId is
                // left empty, so the reserve-link check in SaveExceptionInfo never removes this
                // row.
                adjustContext.RLEntryId = string.Empty;
                var adjustData = (C.MrpAdjustData)adjustEntity.DynamicObjectType.CreateInstance();
                adjustData.RLEntryPkId = string.Empty;
                adjustData.RelationFormId = item.RelationFormId_Id;
                adjustData.RelationInterId = item.RelationInterId;
                adjustData.RelationEntryId = item.RelationEntryId;
                // The adjust quantity is the capped cancel quantity, rounded with the same unit
                // settings as the header quantity.
                adjustData.BaseAdjQty = UnitConvert.RoundQty(dInvCancelQty, item.BaseUnitID.Precision, item.BaseUnitID.RoundType);
                adjustData.ComputeId = mrpGlobalDataContext.ComputeId;
                // Equal grossed-up remaining quantity and BaseQty marks the row StockInSupply;
                // SaveExceptionInfo later keeps only StockInSupply rows on such an exception when
                // that type is enabled. Any other case gets the CancelSupply type.
                adjustData.AdjType = ((baseSupplyQty == baseZQL) ? ((int)Enu_MrpAdjustType.StockInSupply).ToString("d2") : ((int)Enu_MrpAdjustType.CancelSupply).ToString("d"));
                adjustContext.MrpAdjustRow = adjustData;
                //--添加至调整行
                AddAdjustRow(exceptionContext, adjustContext.MrpAdjustRow);
            }
        }

        /// <summary>
        /// 按物料采购管理策略取消供应
        /// </summary>
        /// <param name="serviceProvider"></param>
        public static void CreateCancelAdjustByMrpResult(this IExtendServiceProvider serviceProvider)
        {
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            Entity adjustEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FAdjustEntity");
            // Each entry pairs a plan order or a requirement order object with a quantity from the
            // MRP result; only positive quantities produce a cancel suggestion.
            foreach (KeyValuePair<DynamicObject, decimal> kv in mrpGlobalDataContext.MrpResultSupplyQty)
            {
                if (kv.Value <= 0)
                {
                    continue;
                }
                var supplyObj = kv.Key;
                string interId = string.Empty;
                // entryId stays empty in both branches, so the exception and its adjust row refer
                // to the bill header only.
                string entryId = string.Empty;
                // BaseFirmQty becomes the exception's header quantity as it is, without unit
                // rounding.
                decimal BaseFirmQty = Convert.ToDecimal(supplyObj["BaseFirmQty"]);
                decimal yieldRate = 100;
                // Any form id other than PLN_PLANORDER, compared case-insensitively, is handled as
                // a requirement order in the else branch.
                var isPLOrder = ((string)supplyObj["FFormId"]).Equals("PLN_PLANORDER", StringComparison.InvariantCultureIgnoreCase);
                if (isPLOrder)
                {
                    var plOrder = (PlanOrderBillView)supplyObj;
                    interId = plOrder.Id.ToString();
                    string billNo = plOrder.BillNo;
                    string mtoNo = plOrder.MtoNo;
                    long supplyMaterialId = plOrder.SupplyMaterialId_Id;
                    long baseUnitId = plOrder.BaseUnitId_Id;
                    // 计划订单的齐套率为成品的齐套率
                    if (!ListUtils.IsEmpty(plOrder.PLSubHeadList) && plOrder.PLSubHeadList.First().YieldRate > 0)
                    {
                        // Only the first sub-head's yield rate counts, and only when it is
                        // positive; otherwise yieldRate stays at 100.
                        yieldRate = plOrder.PLSubHeadList.First().YieldRate;
                    }                   
                    long org = plOrder.SupplyOrgId_Id;
                    long auxPropId = plOrder.AuxPropId_Id;
                    long bomId = plOrder.BomId_Id;
                    // 获取物料的采购管理策略
                    var materialRow = (C.MaterialData)mrpGlobalDataContext.MaterialDataObject(supplyMaterialId);
                    // Enum.TryParse leaves the policy at 0 when the string does not parse, so only
                    // a parsable OnlyForDemands policy skips the order. A missing material row
                    // never causes a skip.
                    if (!ObjectUtils.IsNullOrEmpty(materialRow))
                    {
                        Enu_OrderStrategy orderPolicy = 0;
                        Enum.TryParse(materialRow.OrderPolicy, out orderPolicy);
                        // 仅按需求供应
                        if (orderPolicy == Enu_OrderStrategy.OnlyForDemands)
                        {
                            continue;
                        }
                    }

                    // 创建调整例外
                    MrpExceptionContext exceptionContext = mrpGlobalDataContext.GetOrCreateExceptionRow(interId, entryId, plOrder.FFormId, MrpExceptionGroup.STrixon);
                    C.ExceptionData exceptionData = (C.ExceptionData)exceptionContext.ExceptionRow;
                    // The header copies the plan order's firm quantity, supply material, MTO
                    // number, supply org, aux property, base unit and BOM; the entry sequence is
                    // fixed at 0.
                    exceptionData.BaseBillQty = BaseFirmQty;
                    exceptionData.MaterialId = supplyMaterialId;
                    exceptionData.MTONO = mtoNo;
                    exceptionData.OrgId = org;
                    exceptionData.AuxPropId = auxPropId;
                    exceptionData.BaseUnitId = baseUnitId;
                    exceptionData.BomId = bomId;
                    exceptionData.ExceptionType = ((int)Enu_MrpExceptionCode.CancelSupply).ToString("d2");
                    exceptionData.ExceptionGroup = (long)MrpExceptionGroup.STrixon;
                    exceptionData.RelationFormId_Id = plOrder.FFormId;
                    exceptionData.RelationInterId = interId;
                    exceptionData.RelationEntryId = entryId;
                    exceptionData.RelationBillNo = billNo;
                    exceptionData.ERelationEntrySeq = 0;
                    exceptionData.ComputeId = mrpGlobalDataContext.ComputeId;
                    // 创建调整行
                    MrpAdjustContext adjustContext = new MrpAdjustContext();
                    adjustContext.RLEntryId = string.Empty;
                    var adjustData = (C.MrpAdjustData)adjustEntity.DynamicObjectType.CreateInstance();
                    adjustData.RLEntryPkId = string.Empty;
                    adjustData.RelationFormId = plOrder.FFormId;
                    adjustData.RelationInterId = interId;
                    adjustData.RelationEntryId = entryId;
                    // The result quantity is grossed up by yield. Example: 45 at yield 90 gives
                    // 45*100/90 = 50.
                    adjustData.BaseAdjQty = (kv.Value * 100) / yieldRate;   // 齐套率整数化
                    adjustData.ComputeId = mrpGlobalDataContext.ComputeId;
                    adjustData.AdjType = ((int)Enu_MrpAdjustType.CancelSupply).ToString("d");
                    adjustContext.MrpAdjustRow = adjustData;
                    //--添加至调整行
                    AddAdjustRow(exceptionContext, adjustContext.MrpAdjustRow);
                }
                else
                {
                    // Mirrors the plan-order branch, but takes material and org from the
                    // requirement order and never changes yieldRate, so the adjust quantity equals
                    // the result quantity.
                    var requireOrder = (RequirementOrderBillView)supplyObj;
                    interId = requireOrder.Id.ToString();
                    string billNo = requireOrder.BillNo;
                    string mtoNo = requireOrder.MtoNo;
                    long supplyMaterialId = requireOrder.MaterialId_Id;
                    long baseUnitId = requireOrder.BaseUnitId_Id;
                    long org = requireOrder.DemandOrgId_Id;
                    long auxPropId = requireOrder.AuxPropId_Id;
                    long bomId = requireOrder.BomId_Id;
                    // 获取物料的采购管理策略
                    var materialRow = (C.MaterialData)mrpGlobalDataContext.MaterialDataObject(supplyMaterialId);
                    if (!ObjectUtils.IsNullOrEmpty(materialRow))
                    {
                        Enu_OrderStrategy orderPolicy = 0;
                        Enum.TryParse(materialRow.OrderPolicy, out orderPolicy);
                        // 仅按需求供应
                        if (orderPolicy == Enu_OrderStrategy.OnlyForDemands)
                        {
                            continue;
                        }
                    }

                    // 创建调整例外
                    MrpExceptionContext exceptionContext = mrpGlobalDataContext.GetOrCreateExceptionRow(interId, entryId, requireOrder.FFormId, MrpExceptionGroup.STrixon);
                    C.ExceptionData exceptionData = (C.ExceptionData)exceptionContext.ExceptionRow;
                    exceptionData.BaseBillQty = BaseFirmQty;
                    exceptionData.MaterialId = supplyMaterialId;
                    exceptionData.MTONO = mtoNo;
                    exceptionData.OrgId = org;
                    exceptionData.AuxPropId = auxPropId;
                    exceptionData.BaseUnitId = baseUnitId;
                    exceptionData.BomId = bomId;
                    exceptionData.ExceptionType = ((int)Enu_MrpExceptionCode.CancelSupply).ToString("d2");
                    exceptionData.ExceptionGroup = (long)MrpExceptionGroup.STrixon;
                    exceptionData.RelationFormId_Id = requireOrder.FFormId;
                    exceptionData.RelationInterId = interId;
                    exceptionData.RelationEntryId = entryId;
                    exceptionData.RelationBillNo = billNo;
                    exceptionData.ERelationEntrySeq = 0;
                    exceptionData.ComputeId = mrpGlobalDataContext.ComputeId;
                    // 创建调整行
                    MrpAdjustContext adjustContext = new MrpAdjustContext();
                    adjustContext.RLEntryId = string.Empty;
                    var adjustData = (C.MrpAdjustData)adjustEntity.DynamicObjectType.CreateInstance();
                    adjustData.RLEntryPkId = string.Empty;
                    adjustData.RelationFormId = requireOrder.FFormId;
                    adjustData.RelationInterId = interId;
                    adjustData.RelationEntryId = entryId;
                    adjustData.BaseAdjQty = (kv.Value * 100) / yieldRate; // 需求单的齐套率固定为100
                    adjustData.ComputeId = mrpGlobalDataContext.ComputeId;
                    adjustData.AdjType = ((int)Enu_MrpAdjustType.CancelSupply).ToString("d");
                    adjustContext.MrpAdjustRow = adjustData;
                    //--添加至调整行
                    AddAdjustRow(exceptionContext, adjustContext.MrpAdjustRow);
                }                
            }
        }

        /// <summary>
        /// 创建调整建议选项
        /// </summary>
        /// <param name="provider">服务提供</param>
        /// <param name="supplyRow">供应数据</param>
        /// <param name="exceptionCode">例外编码</param>
        /// <param name="exceptionGroup">例外大类</param>
        public static void CreateMrpExceptionRow(this IExtendServiceProvider provider
            , C.SupplyData supplyRow
            , Enu_MrpExceptionCode exceptionCode
            , MrpExceptionGroup exceptionGroup)
        {
            Context ctx = provider.GetService<Context>();
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            C.SupplyData rowObject = supplyRow;
            Entity exceptionEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FExceptionEntity");

            // 增加供应调整例外信息 每一个行创建一行
            MrpExceptionContext mrpExceptionContext = mrpGlobalDataContext.GetOrCreateExceptionRow(rowObject.RelationInterId, rowObject.RelationEntryId, rowObject.RelationFormId_Id, exceptionGroup);

            // Only the exception header is filled and no adjust row is added, so AddAdjustRow's
            // rules do not apply. The caller's code is stored as a two-digit string and the group
            // as an int.
            C.ExceptionData exceptionData = (C.ExceptionData)mrpExceptionContext.ExceptionRow;
            exceptionData.MaterialId = supplyRow.MaterialId_Id;
            exceptionData.BaseBillQty = supplyRow.BaseQty;
            exceptionData.MTONO = supplyRow.MtoNo;
            exceptionData.OrgId = supplyRow.SupplyOrgId_Id;
            exceptionData.AuxPropId = supplyRow.AuxPropId_Id;
            exceptionData.BaseUnitId = supplyRow.BaseUnitID_Id;
            exceptionData.BomId = supplyRow.BomId_Id;
            exceptionData.ExceptionType = ((int)exceptionCode).ToString("d2");
            exceptionData.ExceptionGroup = Convert.ToInt32(exceptionGroup);
            exceptionData.RelationFormId_Id = rowObject.RelationFormId_Id;
            exceptionData.RelationInterId = rowObject.RelationInterId;
            exceptionData.RelationEntryId = rowObject.RelationEntryId;
            exceptionData.RelationBillNo = rowObject.RelationBillNo;
            exceptionData.ERelationEntrySeq = rowObject.RelationEntrySeq;
            exceptionData.ComputeId = mrpGlobalDataContext.ComputeId;
        }

        /// <summary>
        /// 创建预留征用建议
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <param name="demandLinkRow"></param>
        /// <param name="supplyRows"></param>
        public static void CreateGrabReserveAdjustData(this IExtendServiceProvider serviceProvider, MrpRelationLinkData demandLinkRow, IEnumerable<SupplySplitRow> supplyRows)
        {
            // Each split row with a positive split quantity is passed, together with the demand
            // context that owns the link row, to CreateGrapAdjustItem; zero or negative splits are
            // skipped.
            foreach (var item in supplyRows)
            {
                if (item.BaseSplitQty <= 0)
                {
                    continue;
                }
                CreateGrapAdjustItem(serviceProvider, demandLinkRow.OwnerContext, item);
            }
        }

        /// <summary>
        /// 创建计划订单调整建议例外行
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="planOrderBillView"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="exceptionGroup"></param>
        public static void CreateMrpExceptionRow(this IExtendServiceProvider provider
                                , PlanOrderBillView planOrderBillView
                                , Enu_MrpExceptionCode exceptionCode
                                , MrpExceptionGroup exceptionGroup)
        {
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            Entity exceptionEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FExceptionEntity");

            // 增加供应调整例外信息 每一个行创建一行
            MrpExceptionContext mrpExceptionContext = mrpGlobalDataContext.GetOrCreateExceptionRow(
            planOrderBillView.Id.ToString(),
            string.Empty,
            planOrderBillView.FFormId,
            exceptionGroup
            );

            // Header only, obtained with the plan order id and an empty entry id. The quantity is
            // the firm quantity and the entry sequence is 0.
            C.ExceptionData exceptionData = (C.ExceptionData)mrpExceptionContext.ExceptionRow;
            exceptionData.MaterialId = planOrderBillView.SupplyMaterialId_Id;
            exceptionData.BaseBillQty = planOrderBillView.BaseFirmQty;
            exceptionData.MTONO = planOrderBillView.MtoNo;
            exceptionData.OrgId = planOrderBillView.SupplyOrgId_Id;
            exceptionData.AuxPropId = planOrderBillView.AuxPropId_Id;
            exceptionData.BaseUnitId = planOrderBillView.BaseUnitId_Id;
            exceptionData.BomId = planOrderBillView.BomId_Id;
            exceptionData.ExceptionType = ((int)exceptionCode).ToString("d2");
            exceptionData.ExceptionGroup = Convert.ToInt32(exceptionGroup);
            exceptionData.RelationFormId_Id = planOrderBillView.FFormId;
            exceptionData.RelationInterId = planOrderBillView.Id.ToString();
            exceptionData.RelationEntryId = string.Empty;
            exceptionData.RelationBillNo = planOrderBillView.BillNo;
            exceptionData.ERelationEntrySeq = 0;
            exceptionData.ComputeId = mrpGlobalDataContext.ComputeId;
        }

        /// <summary>
        /// 创建计划订单调整建议例外行
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="planOrderBillView"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="exceptionGroup"></param>
        public static void CreateMrpExceptionRow(this IExtendServiceProvider provider
                                , PlanOrderBillView planOrderBillView
                                , Enu_MrpExceptionCode exceptionCode
                                , MrpExceptionGroup exceptionGroup, OperateOption option)
        {
            // Without a planned start date nothing is created, not even the exception header.
            if (ObjectUtils.IsNullOrEmpty(planOrderBillView.PlanStartDate))
            {
                return;
            }
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            Entity exceptionEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FExceptionEntity");

            // 增加供应调整例外信息 每一个行创建一行
            MrpExceptionContext mrpExceptionContext = mrpGlobalDataContext.GetOrCreateExceptionRow(
            planOrderBillView.Id.ToString(),
            string.Empty,
            planOrderBillView.FFormId,
            exceptionGroup
            );

            C.ExceptionData exceptionData = (C.ExceptionData)mrpExceptionContext.ExceptionRow;
            exceptionData.MaterialId = planOrderBillView.SupplyMaterialId_Id;
            exceptionData.BaseBillQty = planOrderBillView.BaseFirmQty;
            exceptionData.MTONO = planOrderBillView.MtoNo;
            exceptionData.OrgId = planOrderBillView.SupplyOrgId_Id;
            exceptionData.AuxPropId = planOrderBillView.AuxPropId_Id;
            exceptionData.BaseUnitId = planOrderBillView.BaseUnitId_Id;
            exceptionData.BomId = planOrderBillView.BomId_Id;
            exceptionData.ExceptionType = ((int)exceptionCode).ToString("d2");
            exceptionData.ExceptionGroup = Convert.ToInt32(exceptionGroup);
            exceptionData.RelationFormId_Id = planOrderBillView.FFormId;
            exceptionData.RelationInterId = planOrderBillView.Id.ToString();
            exceptionData.RelationEntryId = string.Empty;
            exceptionData.RelationBillNo = planOrderBillView.BillNo;
            exceptionData.ERelationEntrySeq = 0;
            exceptionData.ComputeId = mrpGlobalDataContext.ComputeId;

            Entity adjustEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FAdjustEntity");
            // The adjust row takes the firm quantity, together with the plan order's material, MTO
            // number, org, aux property, unit and BOM.
            var adjustData = (C.MrpAdjustData)adjustEntity.DynamicObjectType.CreateInstance();
            adjustData.RLEntryPkId = string.Empty;
            adjustData.MaterialId = planOrderBillView.SupplyMaterialId_Id;
            adjustData.MtoNo = planOrderBillView.MtoNo;
            adjustData.SupplyOrgId_Id = planOrderBillView.SupplyOrgId_Id;
            adjustData.AuxPropId = planOrderBillView.AuxPropId_Id;
            adjustData.BaseUnitId = planOrderBillView.BaseUnitId_Id;
            adjustData.BomId = planOrderBillView.BomId_Id;
            adjustData.RelationFormId = planOrderBillView.FFormId;
            adjustData.RelationInterId = planOrderBillView.Id.ToString();
            adjustData.RelationEntryId = string.Empty;
            adjustData.RelationBillNo = planOrderBillView.BillNo;
            adjustData.BaseAdjQty = exceptionData.BaseBillQty;
            adjustData.ComputeId = mrpGlobalDataContext.ComputeId;

            //计算时差数，差1天(鉴于天内都统一按时区来计算，节假日差时区,所以一天按的一个时区差计算)
            var ctx = provider.GetService<Context>();
            // The calendar comes from the supply org with kind 1. If it cannot be loaded, AdjDays
            // falls back to plain calendar days and AdjDatetime stays unset.
            long calId = MrpDSDataUtil.FindWorkCalId(mrpGlobalDataContext, planOrderBillView.SupplyOrgId_Id, 1);
            CalendarCacheObject cache = MFGCalendarHelperUtil.LoadCalendarCacheObject(ctx, calId, false);
            long dataDiff = 0;
            //更改标准工时后的日期
            DateTime? oldPlanStartDate = null;
            if (!ObjectUtils.IsNullOrEmpty(option))
            {
                // OldPlanStartDate is read from the operate option; without the option or without
                // that variable it stays null.
                option.TryGetVariableValue("OldPlanStartDate", out oldPlanStartDate);
            }
            // When both dates have rows in the calendar, AdjDays is the absolute difference of
            // their InterId day numbers. Example: new start numbered 105 and old start 102 gives
            // 3.
            if (cache != null && cache.TryGetDateEntityRow(planOrderBillView.PlanStartDate, out DynamicObject row) && cache.TryGetDateEntityRow(oldPlanStartDate, out DynamicObject oldRow))
            {
                dataDiff = Convert.ToInt64(row["InterId"]) - Convert.ToInt64(oldRow["InterId"]);
                adjustData.AdjDays = Math.Abs(dataDiff);
            }
            //当日期在同一天时，则不产生时差差异数
            else if (!ObjectUtils.IsNullOrEmpty(planOrderBillView.PlanStartDate) && !ObjectUtils.IsNullOrEmpty(oldPlanStartDate))
            {
                // Fallback: the absolute number of whole calendar days between the two dates,
                // since TimeSpan.Days drops any partial day. If either date is missing, AdjDays
                // keeps its default.
                adjustData.AdjDays = Math.Abs((int)(planOrderBillView.PlanStartDate - oldPlanStartDate).Value.Days);
            }
            // The type is always DelayFinish, even when the new start is earlier, because AdjDays
            // is stored as an absolute value.
            adjustData.AdjType = ((int)Enu_MrpAdjustType.DelayFinish).ToString("d");
            adjustData.StartDate = oldPlanStartDate;
            adjustData.AdjStartDate = planOrderBillView.PlanStartDate;
            adjustData.Datetime = planOrderBillView.PlanFinishDate;
            if (cache != null)
            {
                // The adjusted finish is the plan finish moved AdjDays work days on this calendar.
                adjustData.AdjDatetime = cache.GetWorkDate(planOrderBillView.PlanFinishDate, (long)adjustData.AdjDays, false);
            }
            //按调整日期自动推送时间
            mrpExceptionContext.AdjToDateTime = adjustData.AdjDatetime;
            // The row is appended directly rather than through AddAdjustRow, so its group and
            // earliest-date checks are bypassed. AdjToDateTime is set first, so later AddAdjustRow
            // calls on this exception compare against this date.
            exceptionData.MrpAdjustDataList.Add(adjustData);
        }

        /// <summary>
        /// 添加例外调整建议行（按行展示 到需求日期、调整日期）
        /// </summary>
        /// <param name="mrpExceptionContext">例外信息</param>
        /// <param name="adjustRowItem">创建的调整例外行</param>
        public static bool AddAdjustRow(this MrpExceptionContext mrpExceptionContext, DynamicObject adjustRowItem)
        {
            // Rows are attached only to STrixon exceptions; any other group returns false, and the
            // row is not added to any list.
            if (mrpExceptionContext.ExceptionGroup != MrpExceptionGroup.STrixon)
            {
                return false;
            }

            var adjustData = (C.MrpAdjustData)adjustRowItem;
            var exceptionData = (C.ExceptionData)mrpExceptionContext.ExceptionRow;

            // 调整时间的表示：需求日期到调整日期
            // 取消供应的调整行直接添加，忽略调整时间和日期
            if (adjustData.AdjType.Equals(((int)Enu_MrpAdjustType.StockInSupply).ToString("d2"))
                || adjustData.AdjType.Equals(((int)Enu_MrpAdjustType.CancelSupply).ToString("d2")))
            {
                // StockInSupply and CancelSupply rows are appended unconditionally and never
                // change AdjToDateTime.
                exceptionData.MrpAdjustDataList.Add(adjustRowItem);
                return true;
            }
            // 该算法要求服务点传入的调整时间，为从冲减需求后得到的供应剩余量在工作日日历上的日期
            // 开始日期是否为空
            if (mrpExceptionContext.AdjToDateTime == null
                || ListUtils.IsEmpty(exceptionData.MrpAdjustDataList))
            {
                // 待调整日期为空
                if (adjustData.AdjType.Equals(((int)Enu_MrpAdjustType.RemindFinish).ToString("d2"))
                    || adjustData.AdjType.Equals(((int)Enu_MrpAdjustType.DelayFinish).ToString("d2")))
                {
                    // Only whole-shift rows (RemindFinish, DelayFinish) set the target date; a
                    // first partial row is appended without setting it.
                    mrpExceptionContext.AdjToDateTime = adjustData.AdjDatetime;
                }
                exceptionData.MrpAdjustDataList.Add(adjustRowItem);
                return true;
            }
            else // 有时间
            {
                // 调整方式为整体提前或整体延后
                if (adjustData.AdjType.Equals(((int)Enu_MrpAdjustType.RemindFinish).ToString("d2"))
                    || adjustData.AdjType.Equals(((int)Enu_MrpAdjustType.DelayFinish).ToString("d2")))
                {
                    // 比较细节处理
                    if (adjustData.AdjDatetime.Value < mrpExceptionContext.AdjToDateTime.Value)
                    {
                        // 新数据比以前的数据更早
                        // 清除现有数据
                        exceptionData.MrpAdjustDataList.Clear();
                        // An earlier whole-shift date replaces the whole list, including any
                        // cancel rows already in it. Example: target the 10th; a DelayFinish to
                        // the 8th clears the list and makes the 8th the target, while one to the
                        // 12th is rejected.
                        mrpExceptionContext.AdjToDateTime = adjustData.AdjDatetime;
                        exceptionData.MrpAdjustDataList.Add(adjustRowItem);
                        return true;
                    }
                }
                else if (adjustData.AdjDatetime.Value < mrpExceptionContext.AdjToDateTime.Value)
                {
                    // Partial rows are added only when they finish before the current target, and
                    // the target itself is not moved.
                    exceptionData.MrpAdjustDataList.Add(adjustRowItem);
                    return true;
                }
            }
            // Rejected rows return false; CreateAdjustRow uses this result to decide whether to
            // rebind the reserve entry to the new row.
            return false;
        }

        /// <summary>
        /// 增加调整记录（不包括1层循环需求的调整计算）
        /// </summary>
        /// <param name="supplyRowView">供应行单据体</param>
        /// <param name="supplyCalId">供应工作日历</param>
        /// <param name="mrpDemandContext">当前风险点对象</param>
        /// <param name="dtDemandDateInSupplyOrg"></param>
        /// <param name="serviceProvider">服务</param>
        public static void AddAdjustRecord(this C.SupplyData supplyRowView
            , long supplyCalId
            , MrpDemandContext mrpDemandContext
            , DateTime dtDemandDateInSupplyOrg
            , IExtendServiceProvider serviceProvider)
        {
            _ = (C.DemandData)mrpDemandContext.DemandDataEntity;

            // The demand date already converted to the supply org is passed through, so
            // BuildAdjustContext does not derive it from the demand row.
            var adjustContext = supplyRowView.BuildAdjustContext(supplyCalId, mrpDemandContext, serviceProvider, dtDemandDateInSupplyOrg);
            // Null means no adjustment is needed: suggestions are switched off, the calendar is
            // missing, the distance is within grace, or nothing moved. Nothing is stored then.
            if (adjustContext == null)
            {
                return;
            }
            // Stored under the supply row's Id; CreateAdjustRow later fetches the context by the
            // same key.
            mrpDemandContext.MrpAdjustContextRows.Add(supplyRowView.Id, adjustContext);
        }

        /// <summary>
        /// 创建调整建议
        /// </summary>
        /// <param name="supplyRowView">供应数据</param>
        /// <param name="mrpGlobalDataContext">MRP计算上下文</param>
        /// <param name="demandLinkRow">需求关系数据</param>
        /// <param name="dLinkQty">关系数量</param>
        /// <param name="reserveEntityRow">预留实体数据</param>
        public static void CreateAdjustRow(this C.SupplyData supplyRowView, MrpGlobalDataContext mrpGlobalDataContext, MrpRelationLinkData demandLinkRow, decimal dLinkQty, DynamicObject reserveEntityRow)
        {
            var materialRow = (C.MaterialData)demandLinkRow.OwnerContext.MaterialDataEntity;
            _ = (C.DemandData)demandLinkRow.OwnerContext.DemandDataEntity;
            // Without a context stored by AddAdjustRecord for this supply, no suggestion is made.
            if (!demandLinkRow.OwnerContext.MrpAdjustContextRows.TryGetValue(supplyRowView.Id, out MrpAdjustContext adjustContext))
            {
                return;
            }
            // 未满足而允许建议
            if (adjustContext.AdjustMenuType == Enu_MrpAdjustMenu.KdNone)
            {
                return;
            }

            Entity adjustEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntity("FAdjustEntity");
            // A fresh row is created on each call and replaces whatever row the shared context
            // held before.
            adjustContext.MrpAdjustRow = (DynamicObject)adjustEntity.DynamicObjectType.CreateInstance();

            // 为调整计划补充必须的数据（需求关系量，调整日期、天数）
            ResetAdjustRowInfo(adjustContext, materialRow, supplyRowView, dLinkQty);

            var adjustRowInfo = (C.MrpAdjustData)adjustContext.MrpAdjustRow;

            // 交期是否整体提前或延后
            var calcOption = mrpGlobalDataContext.SchemaDataView.CalcOptionList.First();
            // With partial shifts disallowed by the calc option, partial rows (RemindStart,
            // DelayStart) end the call before any exception is requested. ResetAdjustRowInfo picks
            // them only when dLinkQty differs from BaseQty and the material allows partial shifts.
            if ((!calcOption.AllowPartAhead && adjustRowInfo.AdjType == ((int)Enu_MrpAdjustType.RemindStart).ToString("d2"))
                || (!calcOption.AllowPartDelay && adjustRowInfo.AdjType == ((int)Enu_MrpAdjustType.DelayStart).ToString("d2")))
            {
                return;
            }

            // 构造例外信息并绑定调整行
            MrpExceptionContext mrpExceptionContext = mrpGlobalDataContext.GetOrCreateExceptionRow(
                supplyRowView.RelationInterId,
                supplyRowView.RelationEntryId,
                supplyRowView.RelationFormId_Id,
                MrpExceptionGroup.STrixon
                );

            // The header is rewritten from the supply row on every call, with CancelSupply as the
            // exception type.
            var exceptionData = (C.ExceptionData)mrpExceptionContext.ExceptionRow;
            exceptionData.MaterialId = supplyRowView.MaterialId_Id;
            exceptionData.MTONO = supplyRowView.MtoNo;
            exceptionData.OrgId = supplyRowView.SupplyOrgId_Id;
            exceptionData.AuxPropId = supplyRowView.AuxPropId_Id;
            exceptionData.BaseUnitId = supplyRowView.BaseUnitID_Id;
            exceptionData.BomId = supplyRowView.BomId_Id;
            exceptionData.BaseBillQty = supplyRowView.BaseQty;
            exceptionData.ExceptionType = ((int)Enu_MrpExceptionCode.CancelSupply).ToString("d2");
            exceptionData.ExceptionGroup = (long)MrpExceptionGroup.STrixon;
            exceptionData.RelationFormId_Id = supplyRowView.RelationFormId_Id;
            exceptionData.RelationInterId = supplyRowView.RelationInterId;
            exceptionData.RelationEntryId = supplyRowView.RelationEntryId;
            exceptionData.RelationBillNo = supplyRowView.RelationBillNo;
            exceptionData.ERelationEntrySeq = supplyRowView.RelationEntrySeq;
            exceptionData.ComputeId = mrpGlobalDataContext.ComputeId;
            adjustRowInfo.ComputeId = mrpGlobalDataContext.ComputeId;

            // 取预留条目唯一标识
            string reservePKEntryId = ObjectUtils.IsNullOrEmpty(reserveEntityRow) ? string.Empty : reserveEntityRow.GetDynamicValue<string>("EntryPkId");

            DynamicObject oldAdjustReserveRow = null;
            // The row previously bound to this reserve entry is looked up before adding, so it can
            // be replaced once the new row is accepted.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(reservePKEntryId))
            {
                mrpGlobalDataContext.MrpAdjustRelation.TryGetValue(reservePKEntryId, out oldAdjustReserveRow);
            }
            // 添加成功之后
            if (AddAdjustRow(mrpExceptionContext, adjustContext.MrpAdjustRow))
            {
                // 移除旧的调整建议
                if (!ObjectUtils.IsNullOrEmpty(oldAdjustReserveRow))
                {
                    var exceptionObj = (C.ExceptionData)mrpExceptionContext.ExceptionRow;
                    // Remove searches only this exception's list; an old row held by a different
                    // exception stays where it is.
                    exceptionObj.MrpAdjustDataList.Remove(oldAdjustReserveRow);
                }
                // 重新构造预留行关系调整关系
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(reservePKEntryId))
                {
                    // Each reserve entry maps to at most one adjust row: the map entry and the
                    // row's RLEntryPkId both point at the new row.
                    mrpGlobalDataContext.MrpAdjustRelation[reservePKEntryId] = adjustContext.MrpAdjustRow;
                    // 调整行绑定预留条目标识
                    adjustContext.MrpAdjustRow["RLEntryPkId"] = reservePKEntryId;
                }
            }
        }

        /// <summary>
        /// 生成对象
        /// </summary>
        /// <param name="supplyRowView">供应数据</param>
        /// <param name="supplyCalId">供应工作日历</param>
        /// <param name="mrpDemandContext">MRP当前风险点</param>
        /// <param name="serviceProvider">服务</param>
        /// <param name="dtDemandDateInSupplyOrg"></param>
        /// <returns>调整计划信息</returns>
        public static MrpAdjustContext BuildAdjustContext(this C.SupplyData supplyRowView
            , long supplyCalId
            , MrpDemandContext mrpDemandContext
            , IExtendServiceProvider serviceProvider
            , DateTime? dtDemandDateInSupplyOrg = null)
        {
            Context ctx = serviceProvider.GetService<Context>();
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            // 是否执行调整建议计算
            var otherOption = mrpGlobalDataContext.SchemaDataView.OtherOptionList.First();
            // NoDealException turns off all date-based suggestions, and both callers then do
            // nothing for this supply.
            if (otherOption.NoDealException)
            {
                return null;
            }

            CalendarCacheObject calObj = MFGCalendarHelperUtil.LoadCalendarCacheObject(ctx, supplyCalId, false);
            // Without a calendar no day numbers can be compared, so no suggestion is built.
            if (calObj == null)
            {
                return null;
            }

            if (dtDemandDateInSupplyOrg == null)
            {
                var demandRowView = (C.DemandData)mrpDemandContext.DemandDataEntity;
                // Derived from the demand row's DemandDate through the calendar's work-date row.
                // If the date has no such row it stays null, the comparison below fails and days
                // stays 0.
                dtDemandDateInSupplyOrg = GetDateInTargetOrg(ctx, calObj, demandRowView.DemandDate.Value);
            }
            C.MaterialData materialRow = (C.MaterialData)mrpGlobalDataContext.MaterialDataObject(supplyRowView.MaterialId_Id);
            DateTime dtNow = mrpGlobalDataContext.SysDateTime;

            //转换为日期后需要抹去时分秒(不过有可能存在部分HR/SQL的数据存储可能存在微秒的差异)
            var shortDate = Convert.ToDateTime(dtNow.ToShortDateString());
            // 理论最早交期
            long lTheoryReqDays = 0;
            // Lead days come from CheckLeadTime divided by the value
            // CheckLeadTimeType.ToEnumValue(1) returns; without a material row they are 0.
            if (materialRow != null)
            {
                lTheoryReqDays = Convert.ToInt64(materialRow.CheckLeadTime / materialRow.CheckLeadTimeType.ToEnumValue(1));
            }
            //供应单位日期转换为需求所在组织单位日期，再转换成日期编号看是否存在时差问题
            long days = 0;
            long demandDateNumber = 0;
            long supplyDateNumber = 0;  // 供应的日期编号
            DateTime? dtSupplyDate = supplyRowView.PlanFinishDate;

            // Day numbers come from the calendar rows' InterId. If either date has no row, days
            // stays 0 and the method returns null further down.
            if (calObj.TryGetDateEntityRow(dtDemandDateInSupplyOrg, out DynamicObject demandDate)
                && calObj.TryGetDateEntityRow(dtSupplyDate, out DynamicObject supplyDate))
            {
                demandDateNumber = Convert.ToInt64(demandDate["InterId"]);
                //为0可能是数据问题（导入的数据存在问题）
                if (demandDateNumber == 0)
                {
                    // A zero day number is retried after moving the demand date with
                    // GetWorkDate(date, 0, true).
                    dtDemandDateInSupplyOrg = calObj.GetWorkDate(dtDemandDateInSupplyOrg, 0, true);
                    if (calObj.TryGetDateEntityRow(dtDemandDateInSupplyOrg, out demandDate))
                    {
                        demandDateNumber = Convert.ToInt64(demandDate["InterId"]);
                    }
                }

                // Lead days are added to the supply's day number. Example: demand 120, supply 115
                // and lead 2 give a supply number of 117 and days = 3.
                supplyDateNumber = Convert.ToInt64(supplyDate["InterId"]) + lTheoryReqDays;
                // The retry runs only when the sum is exactly 0, and the retried number leaves out
                // the lead days.
                if (supplyDateNumber == 0)
                {
                    dtSupplyDate = calObj.GetWorkDate(dtSupplyDate, 0L, false);
                    if (calObj.TryGetDateEntityRow(dtSupplyDate, out supplyDate))
                    {
                        supplyDateNumber = Convert.ToInt64(supplyDate["InterId"]);
                    }
                }

                days = demandDateNumber - supplyDateNumber;
            }

            // 调整类型
            Enu_MrpAdjustMenu _adjustMeunMenuType = 0;
            long tempAheadOrDelayGraceDays = 0;// 记录参考的提前延后容差
            // Positive days are treated as KdDelay with DelayGraceDays, and zero or negative days
            // as KdAhead with AheadGraceDays. The grace values are read from the demand's material
            // entity, not from the supply material loaded above.
            if (days > 0)
            {
                // 供应剩余量在工作日日历上的日期晚于需求日期, 延后
                _adjustMeunMenuType = Enu_MrpAdjustMenu.KdDelay;
                tempAheadOrDelayGraceDays = Convert.ToInt64(mrpDemandContext.MaterialDataEntity["DelayGraceDays"]);
            }
            else
            {
                // 供应剩余量在工作日日历上的日期早于需求日期，提前
                _adjustMeunMenuType = Enu_MrpAdjustMenu.KdAhead;
                tempAheadOrDelayGraceDays = Convert.ToInt64(mrpDemandContext.MaterialDataEntity["AheadGraceDays"]);
            }

            mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FAdjustEntity");
            // A difference within grace gives no suggestion. Example: days 3 with a delay grace of
            // 3 returns null, while days 4 continues.
            if (Math.Abs(days) <= tempAheadOrDelayGraceDays || days == 0) // 提前延后范围内
            {
                return null;
            }

            MrpAdjustContext adjustContext = new MrpAdjustContext();
            // 负数则 提前
            long adjDays = days;
            //加差异数计算同一天出来的时间会比转换日期后的时间早
            DateTime? tmp = calObj.GetWorkDate(dtSupplyDate, days, false);
            // tmp, the adjusted finish, is the supply date moved by days work days; minAdjTime is
            // today's work date on the same calendar and is used as the floor for both dates.
            DateTime? minAdjTime = MFGCalendarHelperUtil.GetWorkDate(ctx, shortDate, 0L, supplyCalId, shortDate, false);
            //如果计划调整日计算出来是在当天，则取下班时间，否则可能出现计划日期小于调整日期的提示
            if (tmp.HasValue && (tmp.Value < shortDate.Date))
            {
                // A target before today is clamped to today's work date, and days is recomputed
                // from day numbers without lead days. The menu type and the grace check are not
                // evaluated again.
                tmp = minAdjTime;
                // 重算天数
                if (calObj.TryGetDateEntityRow(tmp, out demandDate) && calObj.TryGetDateEntityRow(dtSupplyDate, out supplyDate))
                {
                    demandDateNumber = Convert.ToInt64(demandDate["InterId"]);
                    supplyDateNumber = Convert.ToInt64(supplyDate["InterId"]);
                    days = demandDateNumber - supplyDateNumber;
                }
            }

            // Null when the target equals the current finish date or the recomputed difference is
            // 0.
            if (supplyRowView.PlanFinishDate == tmp || days == 0)
            {
                return null;
            }
            // 记录调整类型
            adjustContext.AdjustMenuType = _adjustMeunMenuType;
            // 天数
            adjustContext.AdjDays = Math.Abs(days);
            // 供应单完工日期、调整完工日期
            adjustContext.FinishDate = supplyRowView.PlanFinishDate;
            // The context keeps the menu type chosen before any clamp, the absolute day count, and
            // both the old and the adjusted finish dates.
            adjustContext.AdjFinishDate = tmp;
            // 供应单开工日期
            adjustContext.PlanStartDate = supplyRowView.PlanStartDate;
            // 调整开工日期：基于完工日期调整日期
            // 开工日期如果在供应组织当天的工作时间的话，那么计算天数不做加差异数，会有时间比传入的完工日期更小的情况，计算完工日期会发生变化
            DateTime? afterAdjStartTime = calObj.GetWorkDate(adjustContext.PlanStartDate, adjDays, false);
            // 重新计算传入的值是否会变更
            if (afterAdjStartTime.HasValue && (afterAdjStartTime.Value < shortDate.Date))
            {
                afterAdjStartTime = minAdjTime;
            }
            // AdjStartDate is the plan start moved by adjDays, captured before the clamp. It can
            // therefore differ from AdjDays when the finish was clamped, and a start before today
            // was already clamped to today's work date.
            adjustContext.AdjStartDate = afterAdjStartTime;
            return adjustContext;
        }

        /// <summary>
        /// 创建征用建议
        /// </summary>
        /// <param name="serviceProvider">服务</param>
        /// <param name="mrpDemandContext">需求数据</param>
        /// <param name="supplyItem">供应数据</param>
        private static void CreateGrapAdjustItem(this IExtendServiceProvider serviceProvider, MrpDemandContext mrpDemandContext, SupplySplitRow supplyItem)
        {
            Context ctx = serviceProvider.GetService<Context>();
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            var materialRow = (C.MaterialData)mrpDemandContext.MaterialDataEntity;
            Entity adjustEntity = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FAdjustEntity");
            _ = (C.DemandData)mrpDemandContext.DemandDataEntity;

            // The matching supply is looked up among the demand's supply rows by form, inter and
            // entry id, each trimmed and compared case-sensitively.
            List<DynamicObject> supplyRows = mrpDemandContext.SupplyDataEntities;
            // 修改满足状态为留待处理
            // 这个供应配对了需求单
            // 分单前的供应现在配对了分开的需求
            var supplyObject2 = supplyRows.FirstOrDefault(e =>
            {
                C.SupplyData s = (C.SupplyData)e;
                return s.RelationFormId_Id.Trim().Equals(supplyItem.RelationSupplyInfo.FormID.Trim())
                    && s.RelationInterId.Trim().Equals(supplyItem.RelationSupplyInfo.InterID.Trim())
                    && s.RelationEntryId.Trim().Equals(supplyItem.RelationSupplyInfo.EntryID.Trim());
            });

            // Without a matching supply row no suggestion is made; the reserve link checks below
            // add the same rule for a missing reserve entry.
            if (supplyObject2 == null)
            {
                return;
            }

            var linkRow = (ReserveLinkView)supplyItem.TargetReserveLinkData;
            var reserveItem = linkRow.EntityList.FirstOrDefault(e =>
            {
                return (supplyItem.RelationSupplyInfo.FormID.Trim().Equals(e.SupplyFormID_Id.Trim())
                   && supplyItem.RelationSupplyInfo.InterID.Trim().Equals(e.SupplyInterID.Trim())
                   && supplyItem.RelationSupplyInfo.EntryID.Trim().Equals(e.SupplyEntryID.Trim()));
            });
            // Both a matching reserve link entry and a non-blank ReserveEntryId are required
            // before any calendar work is done.
            if (reserveItem == null || string.IsNullOrWhiteSpace(supplyItem.ReserveEntryId))
            {
                return;
            }
            // 获取供应组织的日历（供应的所处职能的调度日历）
            var supplyRowView = (C.SupplyData)supplyObject2;
            // The supply org's calendar with kind 1 is the default. For production orders and plan
            // orders, a workshop recorded in SupplyInfoWorkshopIdMaps switches to that workshop's
            // calendar with kind 2 when its id is positive.
            long supplyCalId = MrpDSDataUtil.FindWorkCalId(mrpGlobalDataContext, supplyRowView.SupplyOrgId_Id, 1);
            if (StringUtils.EqualsIgnoreCase(supplyRowView.RelationFormId_Id, "PRD_MO")
                   || StringUtils.EqualsIgnoreCase(supplyRowView.RelationFormId_Id, "PLN_PLANORDER"))
            {
                long workShopId = 0;
                string entryId = string.Empty;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyRowView.RelationEntryId) && !supplyRowView.RelationEntryId.Equals("0"))
                {
                    // An entry id that is blank or "0" becomes empty in the lookup key, which has
                    // the form form|inter|entry.
                    entryId = supplyRowView.RelationEntryId.Trim();
                }
                string key = $"{supplyRowView.RelationFormId_Id}|{supplyRowView.RelationInterId}|{entryId}";//增加单据体Id
                if (mrpGlobalDataContext.SupplyInfoWorkshopIdMaps.TryGetValue(key, out workShopId))
                {
                    // 查找生产车间的作息时间表
                    // 如果供应是生产订单，而且生产订单上录入了车间；则征用调整建议按该车间的生产日历计算
                    long workShopCalId = MrpDSDataUtil.FindWorkCalId(mrpGlobalDataContext, workShopId, 2);
                    if (workShopCalId > 0)
                    {
                        supplyCalId = workShopCalId;
                    }
                }
            }

            // 创建调整计划行
            MrpAdjustContext adjustContext = supplyRowView.BuildAdjustContext(supplyCalId, mrpDemandContext, serviceProvider);
            // No demand date is passed, so BuildAdjustContext derives it from the demand row; a
            // null context ends the call here.
            if (adjustContext == null)
            {
                return;
            }

            // 获取齐套率
            decimal yieldRate = supplyRowView.YieldRate <= 0 ? 100 : supplyRowView.YieldRate;
            // 考虑齐套率后得到的实际供应数量
            decimal baseSplitQty = supplyItem.BaseSplitQty * 100 / yieldRate;

            adjustContext.MrpAdjustRow = (DynamicObject)adjustEntity.DynamicObjectType.CreateInstance();
            var adjustData = (C.MrpAdjustData)adjustContext.MrpAdjustRow;
            // The split quantity is grossed up by yield: 45 at yield 90 gives 50.
            // ResetAdjustRowInfo then overwrites BaseAdjQty with this value or with the supply's
            // full BaseQty.
            adjustData.BaseAdjQty = baseSplitQty;
            // The row is bound to the reserve entry's PK id. The save pass drops it if that id is
            // not among this compute's reserve link entries.
            adjustData.RLEntryPkId = reserveItem.DataEntity.GetDynamicValue<string>("EntryPkId");

            // 为调整计划补充必须的数据（需求关系量，调整日期、天数）
            ResetAdjustRowInfo(adjustContext, materialRow, supplyRowView, baseSplitQty);

            // 交期是否整体提前或延后
            var calcOption = mrpGlobalDataContext.SchemaDataView.CalcOptionList.First();
            // Same partial-shift gate as in CreateAdjustRow: a disallowed partial row ends the
            // call before any exception is requested.
            if ((!calcOption.AllowPartAhead && adjustData.AdjType == ((int)Enu_MrpAdjustType.RemindStart).ToString("d2"))
                || (!calcOption.AllowPartDelay && adjustData.AdjType == ((int)Enu_MrpAdjustType.DelayStart).ToString("d2")))
            {
                return;
            }

            // 构造例外信息并绑定调整行
            MrpExceptionContext mrpExceptionContext = mrpGlobalDataContext.GetOrCreateExceptionRow(
                supplyRowView.RelationInterId,
                supplyRowView.RelationEntryId,
                supplyRowView.RelationFormId_Id,
                MrpExceptionGroup.STrixon
                );

            var exceptionData = (C.ExceptionData)mrpExceptionContext.ExceptionRow;
            exceptionData.MaterialId = supplyRowView.MaterialId_Id;
            exceptionData.MTONO = supplyRowView.MtoNo;
            exceptionData.OrgId = supplyRowView.SupplyOrgId_Id;
            exceptionData.AuxPropId = supplyRowView.AuxPropId_Id;
            exceptionData.BaseUnitId = supplyRowView.BaseUnitID_Id;
            exceptionData.BomId = supplyRowView.BomId_Id;
            // The header takes the supply's BaseQty and CancelSupply as exception type, as in
            // CreateAdjustRow.
            exceptionData.BaseBillQty = supplyRowView.BaseQty;
            exceptionData.ExceptionType = ((int)Enu_MrpExceptionCode.CancelSupply).ToString("d2");
            exceptionData.ExceptionGroup = (long)MrpExceptionGroup.STrixon;
            exceptionData.RelationFormId_Id = supplyRowView.RelationFormId_Id;
            exceptionData.RelationInterId = supplyRowView.RelationInterId;
            exceptionData.RelationEntryId = supplyRowView.RelationEntryId;
            exceptionData.RelationBillNo = supplyRowView.RelationBillNo;

            exceptionData.ERelationEntrySeq = supplyRowView.RelationEntrySeq;
            exceptionData.ComputeId = mrpGlobalDataContext.ComputeId;

            // The boolean result is ignored and no MrpAdjustRelation entry is written, so an older
            // row bound to the same reserve entry is not replaced here.
            AddAdjustRow(mrpExceptionContext, adjustContext.MrpAdjustRow);
        }

        #region 辅助类

        /// <summary>
        /// 按工作日历取指定日期在目标组织上的日历表中的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="calObj"></param>
        /// <param name="demandDate"></param>
        /// <returns></returns>
        private static DateTime? GetDateInTargetOrg(Context ctx, CalendarCacheObject calObj, DateTime demandDate)
        {
            DynamicObject date = null;
            // 需求组织 的日历 获取指定日期的数据
            if (!calObj.TryGetWorkDateEntityRow(demandDate, out date))
            {
                // A date without a work-date row gives null, which then makes BuildAdjustContext's
                // day comparison fail.
                return null;
            }
            var rowC = (WorkCalData)date;
            // The row's Day is returned as the date on this calendar; ctx is not used.
            return rowC.Day;
        }

        /// <summary>
        /// 依据需求数量，需求单位，重置调整行有关信息
        /// </summary>
        /// <param name="adjustContext">调整行上下文</param>
        /// <param name="materialData">物料数据</param>
        /// <param name="supplyItem">供应数据</param>
        /// <param name="dLinkQty">挂接数量</param>
        private static void ResetAdjustRowInfo(this MrpAdjustContext adjustContext
            , DynamicObject materialData
            , DynamicObject supplyItem
            , decimal dLinkQty)
        {
            var materialRow = (C.MaterialData)materialData;
            var supplyRow = (C.SupplyData)supplyItem;
            var adjustData = (C.MrpAdjustData)adjustContext.MrpAdjustRow;

            // 到需求日期的数量
            adjustData.BaseAdjQty = dLinkQty;

            // Dates and days are copied from the context built by BuildAdjustContext; the type and
            // quantity are decided by the switch below.
            adjustData.StartDate = adjustContext.PlanStartDate;
            adjustData.AdjStartDate = adjustContext.AdjStartDate;

            adjustData.Datetime = adjustContext.FinishDate;
            // 调整到的的日期
            adjustData.AdjDatetime = adjustContext.AdjFinishDate;
            // 调整天数
            adjustData.AdjDays = adjustContext.AdjDays;

            decimal baseZQL = supplyRow.BaseQty;
            // 判定最终的供应调整建议类型
            switch (adjustContext.AdjustMenuType)
            {
                // Whole shift when the linked quantity equals BaseQty or the material disallows
                // partial ahead; the whole BaseQty is then adjusted. Example: BaseQty 100, linked
                // 40 and partial allowed give RemindStart 40; partial not allowed gives
                // RemindFinish 100.
                case Enu_MrpAdjustMenu.KdAhead:
                    // 计算提前落在工作日历不允许部分调整的日期
                    if (dLinkQty == baseZQL
                        || !materialRow.AllowPartAhead)
                    {
                        // 整体提前
                        adjustData.AdjType = ((int)Enu_MrpAdjustType.RemindFinish).ToString("d2");
                        adjustData.BaseAdjQty = baseZQL;
                    }
                    else
                    {
                        // 部分提前
                        adjustData.AdjType = ((int)Enu_MrpAdjustType.RemindStart).ToString("d2");
                        adjustData.BaseAdjQty = dLinkQty;
                    }
                    break;
                // Same rule for delays with AllowPartDelay: DelayFinish with the full BaseQty, or
                // DelayStart with the linked quantity.
                case Enu_MrpAdjustMenu.KdDelay:
                    // 计算延后落在工作日历不允许部分调整的日期
                    if (dLinkQty == baseZQL
                        || !materialRow.AllowPartDelay)
                    {
                        adjustData.AdjType = ((int)Enu_MrpAdjustType.DelayFinish).ToString("d2");
                        adjustData.BaseAdjQty = baseZQL;
                    }
                    else
                    {
                        adjustData.AdjType = ((int)Enu_MrpAdjustType.DelayStart).ToString("d2");
                        adjustData.BaseAdjQty = dLinkQty;
                    }
                    break;
                // Any other menu type, KdNone included, yields NoDataException; BuildAdjustContext
                // itself only produces KdAhead or KdDelay.
                default:
                    adjustData.AdjType = ((int)Enu_MrpAdjustType.NoDataException).ToString("d2");
                    break;
            }
        }
        #endregion
    }
}
