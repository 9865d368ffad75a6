/*
 * Links reservation rows to the demand they serve and loads the reserved supply documents into the
 * report's source data. For single-organization queries, it also swaps material master ids for the
 * organization's own material ids. GetReserveDetail reads sourceDataContext.Reserve and KeyDemand,
 * which must already be filled. It writes ReserveSupplyLink, Supply and KeySupply, and caps supply
 * quantities using SupReserve. For each supply form type it first maps each supply key to one
 * demand, then queries that form's rows through the data policies built by ReportFactory.
 * ConvertQueryORgMtrlIds rewrites MaterialId_Id in place on the rows passed to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.DynamicReport;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class SupplyDemandStateRptService : ISupplyDemandStateRptService
    {
        /// <summary>
        /// 获取预留关系对应的供应明细
        /// </summary>
        private void GetReserveDetail(Context ctx, DemandSupplyStateQueryParam queryParam, SourceDataContext sourceDataContext)
        {
            // 按供应单据类型分组
            Dictionary<string, IGrouping<string, DynamicObject>> formGroups = sourceDataContext.Reserve
                .GroupBy(g => g.GetDynamicValue<string>("FSUPPLYFORMID", null))
                .ToDictionary(d => d.Key);
            // Each pass handles one supply form type, so one set of ids and one set of data
            // policies is used per query.
            foreach (KeyValuePair<string, IGrouping<string, DynamicObject>> formGroup in formGroups)
            {
                // 按供应单据分组，形成SignKey
                Dictionary<string, IGrouping<string, DynamicObject>> signGroups = formGroup.Value
                    .GroupBy(g => string.Format("{0}||{1}||{2}", formGroup.Key,
                        g.GetDynamicValue<string>("FSUPPLYINTERID", null),
                        ObjectUtils.IsNullOrEmptyOrWhiteSpace(g.GetDynamicValue<string>("FSUPPLYENTRYID", null))
                            ? "0" : g.GetDynamicValue<string>("FSUPPLYENTRYID", null)))
                    .ToDictionary(d => d.Key);
                // The group key has the form "formId||interId||entryId", with "0" for a blank
                // entry id, e.g. "FORM||1001||0"; it is also the key stored in ReserveSupplyLink.
                foreach (KeyValuePair<string, IGrouping<string, DynamicObject>> kvp in signGroups)
                {
                    // 获取需求单据的序列
                    List<DynamicObject> sDoList = new List<DynamicObject>();
                    foreach (DynamicObject items in kvp.Value)
                    {
                        // Blank demand entry ids become "0", the same convention as the supply key
                        // above, so header-level demands still form a three-part key.
                        string sEntryId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(items.GetDynamicValue<string>("FDEMANDENTRYID", null))
                            ? "0" : items.GetDynamicValue<string>("FDEMANDENTRYID", null);
                        string demandKey = string.Format("{0}||{1}||{2}",
                            items.GetDynamicValue<string>("FDEMANDFORMID", null), items.GetDynamicValue<string>("FDEMANDINTERID", null), sEntryId);
                        // Reservations whose demand key is not in KeyDemand are skipped and take
                        // no part in picking the linked demand.
                        if (!sourceDataContext.KeyDemand.TryGetValue(demandKey, out DynamicObject demand))
                        {
                            continue;
                        }
                        sDoList.Add(demand);
                    }
                    // 找到匹配到的需求单据
                    var sortedSDOs = from o in sDoList
                                     orderby $"{o.GetDynamicValue<DateTime>(ResultStandar.Date, default(DateTime)).ToString("yyyy-MM-dd")}|{o.GetDynamicValue<string>(ResultStandar.FormId, null)}|{o.GetDynamicValue<string>(ResultStandar.Id, null)}|{o.GetDynamicValue<string>(ResultStandar.EntryId, null)}"
                                     select o;
                    // The sort key starts with the demand date as yyyy-MM-dd, so the earliest
                    // demand wins. Ties fall to form id, id and entry id compared as text, so id
                    // "10" sorts before "9". If no reservation in the group matched a demand,
                    // nothing is linked.
                    DynamicObject firstSdos = sortedSDOs.FirstOrDefault();
                    if (firstSdos != null)
                    {
                        //将signKey的关系对应上需求单据
                        string demandId = firstSdos.GetDynamicValue<string>(ResultStandar.Id, null);
                        string demandEid = firstSdos.GetDynamicValue<string>(ResultStandar.EntryId, null);
                        // The link joins id and entry id with a slash, e.g. "5001/3"; the tuple
                        // also carries form id, id and entry id separately.
                        string demandLink = string.Format("{0}/{1}", demandId, demandEid);
                        // Indexer assignment overwrites any earlier link for the same supply key
                        // instead of throwing.
                        sourceDataContext.ReserveSupplyLink[kvp.Key] = new Tuple<string, string, string, string>(
                            demandLink, firstSdos.GetDynamicValue<string>(ResultStandar.FormId, null), demandId, demandEid);
                    }
                }
                // 通过关系找到关联的供应单据
                string[] supplyInterIds = formGroup.Value.Where(w => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.GetDynamicValue<string>("FSUPPLYINTERID", null)))
                    .Select(s => s.GetDynamicValue<string>("FSUPPLYINTERID", null)).Distinct().ToArray();
                // Ids are gathered across the whole form group, not per supply key, so one query
                // per policy covers every reserved document of this form type.
                string[] supplyEntryIds = formGroup.Value.Where(w => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.GetDynamicValue<string>("FSUPPLYENTRYID", null)))
                    .Select(s => s.GetDynamicValue<string>("FSUPPLYENTRYID", null)).Distinct().ToArray();

                // 创建取数策略类
                DataPolicyContext dataPolicyContext = new DataPolicyContext();
                dataPolicyContext.Context = ctx;
                dataPolicyContext.QueryParameter = queryParam;
                string formKey = formGroup.Key;
                // One form type can yield several policies; each supplies its target form, select
                // fields, and the header and entry id fields used for filtering.
                var processPolicys = ReportFactory.CreateReserveSupplyDataPolicy(formKey, dataPolicyContext);
                // 准备取数
                foreach (var dataPolicy in processPolicys)
                {
                    // Entry-level policies (those with an entry id field) run only when some
                    // reservation carries a supply entry id. Header-level policies run only when
                    // none do, so for a given form group only one kind is queried.
                    if (!string.IsNullOrWhiteSpace(dataPolicy.GetEntryId) &&
                        ListUtils.IsEmpty(supplyEntryIds)) { continue; }
                    if (string.IsNullOrWhiteSpace(dataPolicy.GetEntryId) && !ListUtils.IsEmpty(supplyEntryIds)) { continue; }
                    QueryBuilderParemeter paremeter = new QueryBuilderParemeter();
                    List<SqlParam> sqlParams = new List<SqlParam>();
                    paremeter.FormId = dataPolicy.GetTargetFormId;
                    paremeter.SelectItems = SelectorItemInfo.CreateItems(dataPolicy.GetSelectItems.ToArray());
                    // The id array is passed as a varchar table parameter and split by fn_StrSplit
                    // into a joined table aliased SPA. Its FID column is matched against the
                    // policy's header id field, which limits the query to the reserved documents.
                    if (!string.IsNullOrWhiteSpace(dataPolicy.GetInterId) && !ListUtils.IsEmpty(supplyInterIds))
                    {
                        ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription();
                        extJoinTable.TableName = "TABLE(fn_StrSplit(@FINTERID,',',2))";
                        extJoinTable.TableNameAs = "SPA";
                        extJoinTable.FieldName = "FID";
                        extJoinTable.ScourceKey = dataPolicy.GetInterId;
                        paremeter.ExtJoinTables.Add(extJoinTable);
                        sqlParams.Add(new SqlParam("@FINTERID", KDDbType.udt_varchartable, supplyInterIds));
                    }
                    // Same filter for entry ids through alias SPB; when both joins are added, a
                    // row must match both lists.
                    if (!string.IsNullOrWhiteSpace(dataPolicy.GetEntryId) && !ListUtils.IsEmpty(supplyEntryIds))
                    {
                        ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription();
                        extJoinTable.TableName = "TABLE(fn_StrSplit(@FENTRYID,',',2))";
                        extJoinTable.TableNameAs = "SPB";
                        extJoinTable.FieldName = "FID";
                        extJoinTable.ScourceKey = dataPolicy.GetEntryId;
                        paremeter.ExtJoinTables.Add(extJoinTable);
                        sqlParams.Add(new SqlParam("@FENTRYID", KDDbType.udt_varchartable, supplyEntryIds));
                    }
                    // 查询
                    DynamicObjectCollection dyc = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, paremeter, sqlParams);
                    // 加入数据集，需要处理是的关系匹配
                    foreach (DynamicObject ditem in dyc)
                    {
                        // 把SignKey的关系找到对应的明细，明细再处理匹配
                        string sForm = ditem.GetDynamicValue<string>(ResultStandar.FormId, null).Trim();
                        string sEntry = ObjectUtils.IsNullOrEmptyOrWhiteSpace(ditem.GetDynamicValue<string>(ResultStandar.EntryId, null))
                            ? "0" : ditem.GetDynamicValue<string>(ResultStandar.EntryId, null).Trim();
                        // The key uses trimmed values and "0" for a blank entry id, the same shape
                        // as the sign keys, so it can find the row's reservations in SupReserve.
                        string key = string.Format("{0}||{1}||{2}", sForm, ditem.GetDynamicValue<string>(ResultStandar.Id, null).Trim(), sEntry);
                        // A row already loaded by an earlier policy or form group is skipped, so
                        // Supply holds each supply key once.
                        if (sourceDataContext.KeySupply.Keys.Contains(key)) { continue; }
                        sourceDataContext.Supply.Add(ditem);
                        sourceDataContext.KeySupply.Add(key, ditem);
                        // 使用关联信息汇总的数量来重新计算数量， 汇总数量不大于当前数量
                        List<DynamicObject> scons = new List<DynamicObject>();
                        // Rows without reservations keep their queried quantity.
                        if (!sourceDataContext.SupReserve.TryGetValue(key, out scons)) { continue; }
                        decimal sQty = ditem.GetDynamicValue<decimal>(ResultStandar.BusinessQty, 0M);
                        decimal cQty = scons.Sum(s => s.GetDynamicValue<decimal>("FBaseQty", 0M));
                        // The reserved base quantities cap the supply quantity but never raise it.
                        // With a business quantity of 100 and reservations of 30 and 20, both
                        // BusinessQty and SupplyQty become 50; with reservations totalling 120,
                        // the row stays at 100.
                        if (cQty >= sQty) { continue; }
                        // 更新了匹配的数量
                        ditem.SetDynamicObjectItemValue(ResultStandar.BusinessQty, cQty);
                        ditem.SetDynamicObjectItemValue(ResultStandar.SupplyQty, cQty);
                    }
                }
            }
        }
        /// <summary>
        /// 单组织时，获取起子组织下存在同一料号在母组织下的情况
        /// </summary>
        private void ConvertQueryORgMtrlIds(Context ctx, DemandSupplyStateQueryParam queryParam,
            List<DynamicObject> sumMtrlDSDatas)
        {
            // 非单组织取数，不需要继续处理
            if (ListUtils.IsEmpty(queryParam.OrgIds) || queryParam.OrgIds.Count != 1 ||
                ListUtils.IsEmpty(sumMtrlDSDatas)) { return; }
            // The single queried organization is the use organization the materials are looked up
            // in.
            long orgId = queryParam.OrgIds.First();
            // Zero or missing material ids are dropped, and duplicates are removed so each id is
            // sent once.
            long[] matIds = sumMtrlDSDatas.Where(w => w.GetDynamicValue<long>("MaterialId_Id", 0L) > 0)
                .Select(s => s.GetDynamicValue<long>("MaterialId_Id", 0L)).Distinct().ToArray();
            if (ListUtils.IsEmpty(matIds)) { return; }
            string sqlValue = StringUtils.GetSqlWithCardinality(matIds.Length, "@MaterialIds", 1, true);

            // Returns, for each given id that is a material master id, the material rows of that
            // master whose use organization is the queried one.
            string dsqlStr = $" SELECT TM.FMASTERID, TM.FMATERIALID FROM T_BD_MATERIAL TM INNER JOIN {sqlValue} TT ON TT.FID=TM.FMASTERID AND TM.FUSEORGID=@UseOrgId ";
            List<SqlParam> sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@MaterialIds", KDDbType.udt_inttable, matIds));
            sqlParams.Add(new SqlParam("@UseOrgId", KDDbType.Int64, orgId));
            var dydata = AppServiceContext.DBService.ExecuteDynamicObject(ctx, dsqlStr, null, null, System.Data.CommandType.Text, sqlParams.ToArray());
            if (ListUtils.IsEmpty(dydata)) { return; }
            // A master with several rows in the organization maps to the first row returned; the
            // query has no ORDER BY, so which one is not fixed.
            Dictionary<long, long> orgMatDic =
                dydata.GroupBy(g => g.GetDynamicValue<long>("FMASTERID", 0L))
                .ToDictionary(d => d.Key, v => v.Select(s => s.GetDynamicValue<long>("FMATERIALID", 0L)).First());
            long matId = 0;
            long matMasterId;
            foreach (DynamicObject item in sumMtrlDSDatas)
            {
                matMasterId = item.GetDynamicValue<long>("MaterialId_Id", 0L);
                // A row is left unchanged when its id has no entry for this organization or when
                // the organization's row is the master itself. For example, master 1001 with org
                // material 2005 is rewritten to 2005, while 1001 mapping to 1001 is kept.
                if (matMasterId == 0 || !orgMatDic.TryGetValue(matMasterId, out matId) || matMasterId == matId)
                {
                    continue;
                }
                // The change is made on the passed objects, so callers see the converted ids
                // without a return value.
                item.SetDynamicObjectItemValue("MaterialId_Id", matId);
            }
        }
    }
}
