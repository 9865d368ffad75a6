/*
 * Refreshes in-memory reservation rows before analysis: relation rows (RLEDatas) are checked
 * against their supply documents, then reservation rows (RLDatas) against their demand documents,
 * in that order inside OnExecute. Both passes group rows by source form and pick the matching
 * field map from the option. They then query that form with the rows' ids passed as a table-valued
 * parameter joined to the header or entry key. An unfiltered query supplies sequence numbers and
 * fallback bill numbers. When the map has a filter, a second filtered query decides which rows get
 * the executed quantity and which are marked FExpType "B".
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.LogicUnit
{
    /// <summary>
    /// 预留订单更新数据处理
    /// </summary>
    public class UpdateDataLogicUnit
    {
        /// <summary>
        /// 更新预留订单已执行数量和供需单据编号(已过滤无效数据的分组)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rdaOption"></param>
        /// <param name="option"></param>
        public void OnExecute(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option)
        {
            //1.更新预留关系已执行数量、供需单据编号
            this.UpdateRLEData(ctx, rdaOption, option);
            //2.更新预留已执行数量、需求单据编号
            this.UpdateRLData(ctx, rdaOption, option);
        }

        /// <summary>
        /// Updates each supply-side relation row in place, one query group per distinct supply form
        /// and entity key; nothing is returned and rows whose group has no field map are left
        /// untouched.
        /// </summary>
        void UpdateRLEData(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option)
        {
            // With no relation rows there is nothing to query, so the pass ends before any
            // database access.
            if (ListUtils.IsEmpty(rdaOption.RLEDatas))//预留关系为空
                return;
            // Groups by "formId|trimmedEntityKey", e.g. "PLN_PLANORDER|FEntity"; the dictionary
            // values are the groups themselves, and grouping first guarantees unique keys.
            var listRLEData = rdaOption.RLEDatas.GroupBy(g => $"{g.GetDynamicValue<string>("FSUPPLYFORMID")}|{Convert.ToString(g["FSUPPLYENTITYKEY"]).Trim()}").ToDictionary(d => d.Key);
            foreach (var mRLEData in listRLEData)
            {
                // The key is split back into form and entity key; this relies on neither part
                // containing a '|' character.
                var strs = mRLEData.Key.Split('|');
                var formId = strs[0];
                var supplyEntityKey = strs[1];
                // Planned orders can have several maps per form, so they are narrowed by target
                // entry key: a non-blank entity key must equal TgtEntryKey, and a blank one only
                // matches maps whose TgtEntryKey is blank. Other forms match on FormId alone, and
                // the first hit wins.
                var ffMap = rdaOption.SFFMaps.Where(w => formId.EqualsIgnoreCase("PLN_PLANORDER") ?
                !ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyEntityKey) ? formId.EqualsIgnoreCase(w.FormId) && supplyEntityKey.EqualsIgnoreCase(w.TgtEntryKey) : formId.EqualsIgnoreCase(w.FormId) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.TgtEntryKey) : formId.EqualsIgnoreCase(w.FormId)).FirstOrDefault();
                // Without a map the form's fields are unknown, so the whole group keeps its
                // current values.
                if (ObjectUtils.IsNullOrEmpty(ffMap))
                    continue;
                var filterParams = new QueryBuilderParemeter();
                filterParams.FormId = formId;
                filterParams.SelectItems = this.GetSelectItems(ffMap);
                var joinTableDesc = new ExtJoinTableDescription();
                // The id list becomes a derived table aliased TT whose FID column is joined to the
                // map's key column, limiting the query to the documents referenced by this group.
                joinTableDesc.TableNameAs = "TT";
                //过滤执行表
                joinTableDesc.FieldName = "FID";
                var sqlPars = new List<SqlParam>();
                // A blank entry id field means the map points at the document header, so the join
                // uses the header id; otherwise entry ids are joined.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ffMap.FEntryId))
                {
                    //单据头
                    if (formId.EqualsIgnoreCase("STK_Inventory"))
                    {
                        //即时库存的所有单据编号会转化为64位
                        var fInterIds = mRLEData.Value.Select(s => s.GetDynamicValue<string>("FSUPPLYINTERID")).Distinct().ToArray();
                        // Inventory ids are passed as strings in a varchar table parameter, unlike
                        // other headers, which use numeric ids.
                        joinTableDesc.TableName = string.Format("({0})", StringUtils.GetSqlWithCardinality(fInterIds.Length, "@pkIds", 2));
                        joinTableDesc.ScourceKey = ffMap.FID;
                        sqlPars.Add(new SqlParam("@pkIds", KDDbType.udt_varchartable, fInterIds));
                    }
                    else
                    {
                        // Other header-level forms join on the numeric supply id, de-duplicated so
                        // each document appears once in the parameter table.
                        var fIds = mRLEData.Value.Select(s => s.GetDynamicValue<long>("FINTSUPPLYID")).Distinct().ToArray();
                        joinTableDesc.TableName = string.Format("({0})", StringUtils.GetSqlWithCardinality(fIds.Length, "@pkIds", 1));
                        joinTableDesc.ScourceKey = ffMap.FID;
                        sqlPars.Add(new SqlParam("@pkIds", KDDbType.udt_inttable, fIds));
                    }
                }
                else
                {
                    //单据体
                    var fEntryIds = mRLEData.Value.Select(s => s.GetDynamicValue<long>("FINTSUPPLYENTRYID")).Distinct().ToArray();
                    // Entry-level maps join the distinct numeric entry ids to the map's entry key
                    // column instead of the header id.
                    joinTableDesc.TableName = string.Format("({0})", StringUtils.GetSqlWithCardinality(fEntryIds.Length, "@EntryIds", 1));
                    joinTableDesc.ScourceKey = ffMap.FEntryId;
                    sqlPars.Add(new SqlParam("@EntryIds", KDDbType.udt_inttable, fEntryIds));
                }
                // The join must be added before the first query, and it stays in place for the
                // filtered query that reuses the same parameters.
                filterParams.ExtJoinTables.Add(joinTableDesc);
                // This first query carries no filter, so it returns every referenced document
                // regardless of status; it is the source for sequence numbers and default bill
                // numbers.
                var baseDatas = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, filterParams, sqlPars);
                // Rows are keyed as "FormId|FID|FEntryId", e.g. "PRD_MO|100|200", or
                // "STK_Inventory|abc|" for header maps where FEntryId is selected as ''; only the
                // first row per key is kept.
                var listBaseData = baseDatas.GroupBy(g => string.Format("{0}|{1}|{2}", g.GetDynamicValue<string>("FormId"), g.GetDynamicValue<string>("FID"), Convert.ToString(g["FEntryId"]).Trim())).ToDictionary(d => d.Key, v => v.First());
                // Without a map filter the unfiltered rows also act as the executable set, so
                // every found row gets its executed quantity.
                var listDbData = listBaseData;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ffMap.Filter))
                {
                    // The same query object is reused, so the filtered query keeps the id join and
                    // parameters and only adds the map's filter clause.
                    filterParams.FilterClauseWihtKey = ffMap.Filter;
                    //只有计划订单需要过滤未关闭的投料单、委外订单
                    var joinTableDescOther = new ExtJoinTableDescription();
                    // The map's form id is upper-cased, so the cases match regardless of how the
                    // form id is cased; any other form is filtered by ffMap.Filter alone.
                    switch (ffMap.FormId.ToUpperInvariant())
                    {
                        // Production material lists are additionally joined to their production
                        // order entry through FMOENTRYID, and only entries with FSTATUS below '6'
                        // pass.
                        case "PRD_PPBOM":
                            //计划订单
                            joinTableDescOther.TableName = "T_PRD_MOENTRY_A";
                            joinTableDescOther.TableNameAs = "PM";
                            joinTableDescOther.ScourceKey = "FMOENTRYID";
                            joinTableDescOther.FieldName = "FENTRYID";
                            filterParams.FilterClauseWihtKey = StringUtils.JoinFilterString(filterParams.FilterClauseWihtKey, " PM.FSTATUS<'6'");
                            filterParams.ExtJoinTables.Add(joinTableDescOther);
                            break;
                        // Subcontract material lists join the subcontract requisition entry
                        // through FSUBREQENTRYID under the same FSTATUS below '6' condition.
                        case "SUB_PPBOM":
                            //委外订单
                            joinTableDescOther.TableName = "T_SUB_REQORDERENTRY";
                            joinTableDescOther.TableNameAs = "SRE";
                            joinTableDescOther.ScourceKey = "FSUBREQENTRYID";
                            joinTableDescOther.FieldName = "FENTRYID";
                            filterParams.FilterClauseWihtKey = StringUtils.JoinFilterString(filterParams.FilterClauseWihtKey, " SRE.FSTATUS<'6'");
                            filterParams.ExtJoinTables.Add(joinTableDescOther);
                            break;
                    }
                    // Runs with the same sqlPars as the first query, because the id-join
                    // parameters are still referenced by the unchanged TT join.
                    var filterDatas = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, filterParams, sqlPars);
                    // Built with the same key format as the unfiltered set, so a row's key can be
                    // looked up in both dictionaries.
                    listDbData = filterDatas.GroupBy(g => string.Format("{0}|{1}|{2}", g.GetDynamicValue<string>("FormId"), g.GetDynamicValue<string>("FID"), Convert.ToString(g["FEntryId"]).Trim())).ToDictionary(d => d.Key, v => v.First());
                }
                //依次更新对应的预留关系信息
                foreach (var mRled in mRLEData.Value)
                {
                    // Rebuilds the query key from the row's supply form, supply inter id and
                    // trimmed entry id; the form part must match the literal FormId selected for
                    // the map, or the lookup misses.
                    var dbKey = $"{mRled.GetDynamicValue<string>("FSUPPLYFORMID")}|{mRled.GetDynamicValue<string>("FSUPPLYINTERID")}|{Convert.ToString(mRled["FSUPPLYENTRYID"]).Trim()}";
                    // A row absent from the executable set is flagged FExpType "B" and keeps its
                    // existing executed quantity; a found row takes the quantity read from the
                    // database.
                    if (!listDbData.TryGetValue(dbKey, out DynamicObject dbData))
                    {
                        //过滤掉没有关闭的
                        mRled["FExpType"] = "B";
                    }
                    else
                    {
                        //已执行数量
                        mRled["FBaseBusinessQty"] = dbData.GetDynamicValue<decimal>("FBaseBusinessQty");
                    }
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ffMap.FBillNo))
                    {
                        //单据编号
                        mRled["FSUPPLYBILLNO"] = dbData.GetDynamicValue<string>("FBillNo");
                    }
                    // Sequence and fallback bill number come from the unfiltered set, so rows
                    // flagged "B" above still receive them when their document exists.
                    if (listBaseData.TryGetValue(dbKey, out DynamicObject baseData))
                    {
                        //单据序号
                        mRled["FBillSeq"] = baseData.GetDynamicValue<int>("FSeq");
                        //赋值[计划订单,委外申请单,采购申请单]默认供需单据编号
                        var supplyBillNo = mRled.GetDynamicValue<string>("FSUPPLYBILLNO");
                        // The bill number is only filled when still blank, so a value already on
                        // the row is kept.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyBillNo))
                            mRled["FSUPPLYBILLNO"] = baseData.GetDynamicValue<string>("FBillNo");
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the supply pass for reservation rows, using demand fields and demand maps;
        /// rows are updated in place.
        /// </summary>
        void UpdateRLData(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option)
        {
            // An empty reservation list skips the demand pass entirely.
            if (ListUtils.IsEmpty(rdaOption.RLDatas))//预留关系为空
                return;
            // Demand rows are grouped by form id only, so each form uses a single map and no
            // entry-key narrowing applies.
            var listRLData = rdaOption.RLDatas.GroupBy(g => string.Format("{0}", g.GetDynamicValue<string>("FDEMANDFORMID"))).ToDictionary(d => d.Key);
            foreach (var mRLData in listRLData)
            {
                // Picks the first demand map whose FormId equals the group's form, ignoring case;
                // without one the group is skipped unchanged.
                var ffMap = rdaOption.DFFMaps.Where(w => mRLData.Key.EqualsIgnoreCase(w.FormId)).FirstOrDefault();
                if (ObjectUtils.IsNullOrEmpty(ffMap))
                    continue;
                var filterParams = new QueryBuilderParemeter();
                filterParams.FormId = mRLData.Key;
                filterParams.SelectItems = this.GetSelectItems(ffMap);
                var joinTableDesc = new ExtJoinTableDescription();
                joinTableDesc.TableNameAs = "TT";
                //过滤执行表
                joinTableDesc.FieldName = "FID";
                var sqlPars = new List<SqlParam>();
                // Same header-versus-entry choice as the supply pass, driven by whether the demand
                // map has an entry id field.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ffMap.FEntryId))
                {
                    //单据头
                    if (mRLData.Key.EqualsIgnoreCase("STK_Inventory"))
                    {
                        //即时库存的所有单据编号会转化为64位
                        var fInterIds = mRLData.Value.Select(s => s.GetDynamicValue<string>("FDEMANDINTERID")).Distinct().ToArray();
                        // Inventory demand ids are passed as strings; other header forms use the
                        // numeric FINTDEMANDID.
                        joinTableDesc.TableName = string.Format("({0})", StringUtils.GetSqlWithCardinality(fInterIds.Length, "@pkIds", 2));
                        joinTableDesc.ScourceKey = ffMap.FID;
                        sqlPars.Add(new SqlParam("@pkIds", KDDbType.udt_varchartable, fInterIds));
                    }
                    else
                    {
                        var fIds = mRLData.Value.Select(s => s.GetDynamicValue<long>("FINTDEMANDID")).Distinct().ToArray();
                        joinTableDesc.TableName = string.Format("({0})", StringUtils.GetSqlWithCardinality(fIds.Length, "@pkIds", 1));
                        joinTableDesc.ScourceKey = ffMap.FID;
                        sqlPars.Add(new SqlParam("@pkIds", KDDbType.udt_inttable, fIds));
                    }
                }
                else
                {
                    //单据体
                    var fEntryIds = mRLData.Value.Select(s => s.GetDynamicValue<long>("FINTDEMANDENTRYID")).Distinct().ToArray();
                    // Entry-level demand maps join distinct FINTDEMANDENTRYID values to the map's
                    // entry key column.
                    joinTableDesc.TableName = string.Format("({0})", StringUtils.GetSqlWithCardinality(fEntryIds.Length, "@EntryIds", 1));
                    joinTableDesc.ScourceKey = ffMap.FEntryId;
                    sqlPars.Add(new SqlParam("@EntryIds", KDDbType.udt_inttable, fEntryIds));
                }
                filterParams.ExtJoinTables.Add(joinTableDesc);
                // Unfiltered demand query, kept as the source of sequence numbers and fallback
                // demand bill numbers.
                var baseDatas = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, filterParams, sqlPars);
                var listBaseData = baseDatas.GroupBy(g => string.Format("{0}|{1}|{2}", g.GetDynamicValue<string>("FormId"), g.GetDynamicValue<string>("FID"), Convert.ToString(g["FEntryId"]).Trim())).ToDictionary(d => d.Key, v => v.First());
                var listDbData = listBaseData;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ffMap.Filter))
                {
                    // The map filter is applied to the already-joined query, so it narrows the
                    // same referenced documents.
                    filterParams.FilterClauseWihtKey = ffMap.Filter;
                    //只有计划订单需要过滤未关闭的投料单、委外订单
                    var joinTableDescOther = new ExtJoinTableDescription();
                    switch (ffMap.FormId.ToUpperInvariant())
                    {
                        case "PRD_PPBOM":
                            //计划订单
                            joinTableDescOther.TableName = "T_PRD_MOENTRY_A";
                            joinTableDescOther.TableNameAs = "PM";
                            joinTableDescOther.ScourceKey = "FMOENTRYID";
                            joinTableDescOther.FieldName = "FENTRYID";
                            filterParams.FilterClauseWihtKey = StringUtils.JoinFilterString(filterParams.FilterClauseWihtKey, " PM.FSTATUS<'6'");
                            filterParams.ExtJoinTables.Add(joinTableDescOther);
                            break;
                        case "SUB_PPBOM":
                            //委外订单
                            joinTableDescOther.TableName = "T_SUB_REQORDERENTRY";
                            joinTableDescOther.TableNameAs = "SRE";
                            joinTableDescOther.ScourceKey = "FSUBREQENTRYID";
                            joinTableDescOther.FieldName = "FENTRYID";
                            filterParams.FilterClauseWihtKey = StringUtils.JoinFilterString(filterParams.FilterClauseWihtKey, " SRE.FSTATUS<'6'");
                            filterParams.ExtJoinTables.Add(joinTableDescOther);
                            break;
                    }
                    // The filtered demand query decides which reservation rows receive an executed
                    // quantity.
                    var filterDatas = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, filterParams, sqlPars);
                    listDbData = filterDatas.GroupBy(g => string.Format("{0}|{1}|{2}", g.GetDynamicValue<string>("FormId"), g.GetDynamicValue<string>("FID"), Convert.ToString(g["FEntryId"]).Trim())).ToDictionary(d => d.Key, v => v.First());
                }
                //依次更新对应的预留关系信息
                foreach (var mRLd in mRLData.Value)
                {
                    // Key built from demand form, demand inter id and trimmed demand entry id, in
                    // the same "FormId|FID|FEntryId" shape as the query results.
                    var dbKey = $"{mRLd.GetDynamicValue<string>("FDEMANDFORMID")}|{mRLd.GetDynamicValue<string>("FDEMANDINTERID")}|{Convert.ToString(mRLd["FDEMANDENTRYID"]).Trim()}";
                    // Unmatched demand rows are flagged FExpType "B"; matched rows take the
                    // queried executed quantity.
                    if (!listDbData.TryGetValue(dbKey, out DynamicObject dbData))
                    {
                        //过滤掉没有关闭的
                        mRLd["FExpType"] = "B";
                    }
                    else
                    {
                        //已执行数量
                        mRLd["FBaseBusinessQty"] = dbData.GetDynamicValue<decimal>("FBaseBusinessQty");
                    }
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ffMap.FBillNo))
                    {
                        //单据编号
                        mRLd["FDEMANDBILLNO"] = dbData.GetDynamicValue<string>("FBillNo");
                    }
                    // Fills FBillSeq and, when still blank, FDEMANDBILLNO from the unfiltered set.
                    if (listBaseData.TryGetValue(dbKey, out DynamicObject baseData))
                    {
                        //单据序号
                        mRLd["FBillSeq"] = baseData.GetDynamicValue<int>("FSeq");
                        //赋值[计划订单,委外申请单,采购申请单]默认供需单据编号
                        var demandBillNo = mRLd.GetDynamicValue<string>("FDEMANDBILLNO");
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandBillNo))
                            mRLd["FDEMANDBILLNO"] = baseData.GetDynamicValue<string>("FBillNo");
                    }
                }
            }
        }

        /// <summary>
        /// Builds the six columns both queries return; the map's field names are spliced into the
        /// select text. Blank optional fields get fallbacks: FEntryId becomes the literal '',
        /// FBillNo falls back to the FID field, and FSeq becomes 0. For example, a map without an
        /// entry field yields keys ending in "|".
        /// </summary>
        List<SelectorItemInfo> GetSelectItems(DSFormFieldMap ffMap)
        {
            //表单标识,内码,单据编号,序号,已执行数量
            return SelectorItemInfo.CreateItems(new string[] {
                $"'{ffMap.FormId}' AS FormId",
                $"{ffMap.FID} AS FID",
                $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(ffMap.FEntryId) ? "''" : ffMap.FEntryId)} AS FEntryId",
                $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(ffMap.FBillNo) ? ffMap.FID : ffMap.FBillNo)} AS FBillNo",
                $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(ffMap.FSeq) ? "0" : ffMap.FSeq)} AS FSeq",
                $"{ffMap.FBaseBusinessQty} AS FBaseBusinessQty"
            });
        }
    }
}
