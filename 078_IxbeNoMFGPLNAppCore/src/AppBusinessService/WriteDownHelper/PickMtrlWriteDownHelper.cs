/*
 * Traces pick-material entries back to the production-feed (PPBOM) entries they were created from,
 * and finds reservations on requirement orders that can be written down. GetLinkRoBill first maps
 * each pick entry to its PPBOM entry through GetPPEIdByPickMtrlEIds. It then loads the reserve
 * links whose demand is that PPBOM entry and wraps each supply entry that points at a requirement
 * order in a ROWriteDownItem. GetReserveWriteDownInfo works separately: it stages material,
 * organisation and auxiliary-property keys in a session temp table, joins them to open, audited
 * requirement orders that carry reservations, and groups the rows by caller key.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService.WriteDownHelper
{
    /// <summary>
    /// 领料单冲减
    /// </summary>
    public class PickMtrlWriteDownHelper : AbstractWtiteDownHelper
    {
        /// <summary>
        /// 源单（领料单）
        /// </summary>
        public override string SourceFormId { get { return "PRD_PickMtrl"; } }

        /// <summary>
        /// 目标单（生产投料单）
        /// </summary>
        public override string DestFormId { get { return "PRD_PPBOM"; } }

        /// <summary>
        /// 获取关联的需求
        /// </summary>
        public override Dictionary<long, IEnumerable<ROWriteDownItem>> GetLinkRoBill(Context ctx, IEnumerable<long> entryIds)
        {
            // Keyed by the input pick entry ids; an id with no link still gets an empty list once
            // the early return below is passed.
            Dictionary<long, IEnumerable<ROWriteDownItem>> dicResult = new Dictionary<long, IEnumerable<ROWriteDownItem>>();
            // Pick entries not sourced from PPBOM, or whose PPBOM entry id is not positive, are
            // absent from this map.
            Dictionary<long, long> dicPPEIdByPicmMtrlEId = GetPPEIdByPickMtrlEIds(ctx, entryIds);
            // Distinct because several pick entries can share one PPBOM entry, and the link query
            // then needs each entry only once.
            long[] ids = dicPPEIdByPicmMtrlEId.Values.Distinct().ToArray();
            // When nothing maps, the caller receives an empty dictionary, not one empty list per
            // entry id.
            if (ListUtils.IsEmpty(ids))
            {
                return dicResult;
            }
            List<SqlParam> sqlParams = new List<SqlParam>();
            // The id array goes in as a table parameter and is expanded by fn_StrSplit in the
            // join.
            sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids));
            sqlParams.Add(new SqlParam("@DestFormId", KDDbType.String, DestFormId));
            // Keeps only reserve links whose demand is a PPBOM entry from the mapped set.
            string sql = string.Format(@"SELECT t0.FID FROM T_PLN_RESERVELINK T0
                                    inner join table(fn_StrSplit(@FID, ',', 1)) T1 on t0.FDEMANDENTRYID = t1.fid 
                                    WHERE FDEMANDFORMID = @DestFormId ");
            var entitys = ReserveLinkMetadata(ctx).BusinessInfo.GetDynamicObjectType();
            var datas = MFGDataManagerUtil.LoadDataWithCache(ctx, entitys, sql, false, null, sqlParams.ToArray());
            // Groups links by demand entry, so pick entries 101 and 102 that both map to PPBOM
            // entry 9 share group 9.
            Dictionary<long, IGrouping<long, DynamicObject>> dicPPResults = datas.GroupBy(o => { return Convert.ToInt64(o["DemandEntryId"]); })
                .ToDictionary(o => o.Key);
            foreach (var id in entryIds)
            {
                List<ROWriteDownItem> lstROWriteDowns = new List<ROWriteDownItem>();
                // Added before the checks so unmatched ids still appear, and Add throws if
                // entryIds repeats an id.
                dicResult.Add(id, lstROWriteDowns);
                long ppEId = 0;
                if (!dicPPEIdByPicmMtrlEId.TryGetValue(id, out ppEId))
                {
                    continue;
                }
                if (!dicPPResults.TryGetValue(ppEId, out IGrouping<long, DynamicObject> ppResults))
                {
                    continue;
                }
                foreach (ReserveLinkView reserveLinkView in ppResults)
                {
                    foreach (ReserveLinkView.Entity entity in reserveLinkView.EntityList)
                    {
                        // Only supply entries that point at the requirement order form become
                        // write-down items; other supply types are ignored.
                        if (entity.SupplyFormID_Id.Equals("PLN_REQUIREMENTORDER"))
                        {
                            // One requirement order is loaded per supply entry by its interior id,
                            // and a missing order is skipped.
                            var roDatas = MFGDataManagerUtil.LoadDataWithCache(ctx, new object[] { entity.SupplyInterID },
                                RequirementMetadata(ctx).BusinessInfo.GetDynamicObjectType(), false, null);
                            if (roDatas.FirstOrDefault() == null) continue;
                            ROWriteDownItem roWriteDownItem = new ROWriteDownItem(roDatas.FirstOrDefault());
                            roWriteDownItem.ReserveId = entity.Id;
                            // The amount to write down is the entry's reserved base quantity.
                            roWriteDownItem.WriteDownQty = entity.BaseSupplyQty;
                            roWriteDownItem.WriteDownType = Enums.Enu_WriteDownType.Reserve;
                            roWriteDownItem.ReserveProprity = reserveLinkView.Priority;
                            // Records the PPBOM entry id, not the pick entry id that keys the
                            // result.
                            roWriteDownItem.DemandEntryId = ppEId;
                            lstROWriteDowns.Add(roWriteDownItem);
                        }
                    }
                }
            }
            return dicResult;
        }

        /// <summary>
        /// 获取领料单条目ID与生成它的生产投料单条目ID映射
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds"></param>
        /// <returns></returns>
        private Dictionary<long, long> GetPPEIdByPickMtrlEIds(Context ctx, IEnumerable<long> entryIds)
        {
            Dictionary<long, long> dicResults = new Dictionary<long, long>();
            // Only rows whose source bill type is PPBOM are read, so other pick rows never enter
            // the map.
            string sql = @"select t0.FEntryId,t0.FPPBOMENTRYID, t0.* from T_PRD_PICKMTRLDATA t0 
            inner join table(fn_StrSplit(@FID, ',', 1)) T1 on t0.FEntryId = T1.FID AND t0.FSRCBILLTYPE='PRD_PPBOM'";
            List<SqlParam> sqlParams = new List<SqlParam>();
            // Distinct keeps repeated caller ids from appearing twice in the table parameter.
            sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, entryIds.Distinct().ToArray()));
            using (IDataReader dataSet = DBUtils.ExecuteReader(ctx, sql, sqlParams))
            {
                while (dataSet.Read())
                {
                    long id = Convert.ToInt64(dataSet["FEntryId"]);
                    long ppEId = Convert.ToInt64(dataSet["FPPBOMENTRYID"]);
                    // The first positive PPBOM entry id read for a pick entry wins, and later rows
                    // for the same entry are dropped.
                    if (ppEId > 0 && !dicResults.Keys.Contains(id))
                    {
                        dicResults.Add(id, ppEId);
                    }
                }
            }
            return dicResults;
        }

        /// <summary>
        /// 获取关联的占用信息
        /// </summary>
        public override Dictionary<string, IEnumerable<DynamicObject>> GetReserveWriteDownInfo(Context ctx,
            List<GetReserveArgs> reserveArgs)
        {
            Dictionary<string, IEnumerable<DynamicObject>> dicResult = new Dictionary<string, IEnumerable<DynamicObject>>();
            // The session scope holds the temp table created below, which is created, filled,
            // queried and dropped inside it.
            using (SessionScope sessionScope = new SessionScope())
            {
                string ddl = @"(FSRCID INT,FDESTID INT,FMTRLID INT,FAUXPROPID INT,FKEY varchar(36))";
                // The returned name may differ from the template name and is the one used for
                // every later step.
                string tableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_WriteOrgMap", ddl);
                DataTable newTable = new DataTable(tableName);
                var column = new DataColumn("FSRCID", typeof(int));
                newTable.Columns.Add(column);
                column = new DataColumn("FDESTID", typeof(long));
                newTable.Columns.Add(column);
                column = new DataColumn("FMTRLID", typeof(long));
                newTable.Columns.Add(column);
                column = new DataColumn("FAUXPROPID", typeof(long));
                newTable.Columns.Add(column);
                column = new DataColumn("FKEY", typeof(string));
                newTable.Columns.Add(column);
                // Each argument becomes one row, and its Key is copied through so query rows can
                // be grouped back per argument.
                foreach (var reserveArg in reserveArgs)
                {
                    var newRow = newTable.NewRow();
                    newRow.BeginEdit();
                    newRow["FMTRLID"] = reserveArg.MtrlId;
                    newRow["FSRCID"] = reserveArg.SrcOrgId;
                    newRow["FDESTID"] = reserveArg.DestOrgId;
                    newRow["FAUXPROPID"] = reserveArg.AuxPropId;
                    newRow["FKEY"] = reserveArg.Key;
                    newRow.EndEdit();
                    newTable.Rows.Add(newRow);
                }
                // With no arguments the insert and query are skipped and an empty dictionary is
                // returned.
                if (newTable.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(ctx, newTable);
                    // Indexes the organisation pair used in the join against requirement orders.
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tableName, "FSRCID,FDESTID", "IDX_TM_PLN_WriteOrgMap");
                    // 查询占用信息，条件：
                    // 物料和组织都要匹配
                    // 需求未关闭、需求状态已审核、剩余基本数量大于0    
                    List<SqlParam> sqlParams = new List<SqlParam>();
                    sqlParams.Add(new SqlParam("@ReserveType", KDDbType.String, "0"));
                    sqlParams.Add(new SqlParam("@DemandFormId", KDDbType.String, "PLN_REQUIREMENTORDER"));
                    sqlParams.Add(new SqlParam("@IsClosed", KDDbType.String, "A"));
                    sqlParams.Add(new SqlParam("@DocumentStatus", KDDbType.String, "C"));
                    sqlParams.Add(new SqlParam("@RemainBaseQty", KDDbType.Decimal, 0M));
                    StringBuilder sbSql = new StringBuilder();
                    sbSql.AppendLine(@" SELECT RO.FID as fid,T3.FENTRYID as freserveId,T3.FBASEQTY as fbaseqty,T3.FPRIORITY AS fpriority,T4.FKEY FROM T_PLN_REQUIREMENTORDER RO");
                    sbSql.AppendLine(@" INNER JOIN");
                    sbSql.AppendLine(@" (SELECT T1.FENTRYID,T1.FBASEQTY,T1.FSUPPLYINTERID,T0.FRESERVETYPE,T0.FPRIORITY FROM T_PLN_RESERVELINK T0 INNER JOIN T_PLN_RESERVELINKENTRY T1");
                    sbSql.AppendLine(@" ON T0.FID = T1.FID AND T0.FRESERVETYPE<>@ReserveType WHERE T1.FSUPPLYFORMID = @DemandFormId ");
                    sbSql.AppendLine(@" ) T3 ON RO.FID = T3.FSUPPLYINTERID ");
                    // A requirement order matches only when all four fields agree, with the demand
                    // organisation equal to DestOrgId and the supply organisation equal to
                    // SrcOrgId. An argument with material 5, source 1, destination 2 and aux 0
                    // matches an order with FMATERIALID 5, FSUPPLYORGID 1, FDEMANDORGID 2 and
                    // FAUXPROPID 0.
                    sbSql.AppendFormat(@" INNER JOIN {0} T4 ON RO.FMATERIALID = T4.FMTRLID AND RO.FDEMANDORGID = T4.FDESTID AND RO.FSUPPLYORGID = T4.FSRCID AND RO.FAUXPROPID = T4.FAUXPROPID ",tableName);
                    // Sorts by reserve type, then higher priority first, then earlier firm finish
                    // date, giving the order in which reservations are consumed.
                    sbSql.AppendLine(@" WHERE RO.FISCLOSED = @IsClosed AND RO.FDOCUMENTSTATUS = @DocumentStatus AND RO.FREMAINBASEQTY>@RemainBaseQty ORDER BY T3.FRESERVETYPE,T3.FPRIORITY DESC,RO.FFIRMFINISHDATE ");
                    DynamicObjectCollection results = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
                    // LINQ GroupBy keeps source order inside each group, so each key's list stays
                    // sorted, and keys with no matching order are left out of the result.
                    var keyGroups = results.GroupBy(o => { return o["FKEY"].ToString(); });
                    foreach (var group in keyGroups)
                    {
                        dicResult.Add(group.Key, group.ToList());
                    }
                }
                // Dropped in every case once the scope is reached, including when no rows were
                // inserted.
                DBUtils.DropSessionTemplateTable(ctx, tableName);
            }
            return dicResult;
        }
    }
    /// <summary>
    /// Holds a requirement order together with the reservation details GetLinkRoBill attaches for
    /// writing it down.
    /// </summary>
    public class ROWriteDownItem
    {
        public ROWriteDownItem(DynamicObject roItem)
        {
            this.ROItem = roItem;
        }
        /// <summary>
        /// The requirement order object loaded in GetLinkRoBill.
        /// </summary>
        public DynamicObject ROItem { get; set; }
        /// <summary>
        /// 冲减数量
        /// </summary>
        public decimal WriteDownQty { get; set; }

        /// <summary>
        /// 冲减类型
        /// </summary>
        public Enums.Enu_WriteDownType WriteDownType { get; set; }

        /// <summary>
        /// 占用优先级
        /// </summary>
        public long ReserveProprity { get; set; }

        /// <summary>
        /// 占用ID
        /// </summary>
        public long ReserveId { get; set; }

        /// <summary>
        /// 需求单关联生产投料单条目Id
        /// </summary>
        public long DemandEntryId{get;set;}
    }
}
