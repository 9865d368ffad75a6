/*
 * Writes purchase-receipt quantities back to requirement orders through reserve links whose supply
 * side is a purchase order. GetLinkRoBill traces each receipt entry back to its purchase order
 * entries. It then finds the reserve links supplied by those entries and loads the linked
 * requirement orders. For every receipt entry it returns one write-down item per matching reserve
 * link. GetReserveWriteDownInfo takes resource-list arguments, puts them in a session temp table,
 * and returns requirement-order reserve rows grouped by each argument's key in priority order.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService.WriteDownHelper
{
    /// <summary>
    /// 采购入库单
    /// </summary>
    public class SCMInStockWriteDownHelper : AbstractWtiteDownHelper
    {
        /// <summary>
        /// 目标单FormId
        /// </summary>
        public override string DestFormId
        {
            get
            {
                // The purchase order is the supply side looked up in the reserve links, and its
                // entry table is the source that receipt entries are traced back to.
                return FormIdConst.PUR_PurchaseOrder;
            }
        }

        /// <summary>
        /// 源单FormId
        /// </summary>
        public override string SourceFormId
        {
            get
            {
                return FormIdConst.STK_InStock;
            }
        }

        /// <summary>
        /// 获取需求关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds"></param>
        /// <returns></returns>
        public override Dictionary<long, IEnumerable<ROWriteDownItem>> GetLinkRoBill(Context ctx, IEnumerable<long> entryIds)
        {
            Dictionary<long, IEnumerable<ROWriteDownItem>> returnRoItems = new Dictionary<long, IEnumerable<ROWriteDownItem>>();
            // Receipt entries are the target and purchase order entries are the source in the
            // trace-instance lookup.
            string tTable = "T_STK_INSTOCKENTRY";
            string sTable = "T_PUR_POORDERENTRY";
            //生成生成目标单的分录ids
            IEnumerable<DynamicObject> instanceRows = GetInstanceEntry(ctx, entryIds, tTable, sTable);
            // Without trace rows no receipt entry can be linked, so the result is empty rather
            // than holding one empty list per entry.
            if (ListUtils.IsEmpty(instanceRows))
            {
                return returnRoItems;
            }
            Dictionary<long, List<long>> result = FindSrcEntryIds(entryIds, sTable, tTable, instanceRows);

            // Flattens every traced purchase order entry id; for example {1000: [2000, 3000],
            // 1001: [3000]} becomes [2000, 3000].
            var srcPorderEntryIds = result.SelectMany(ss => ss.Value).Distinct().ToArray();
            //查询需求关系中对应分录关系的id

            if (ListUtils.IsEmpty(srcPorderEntryIds))
                return returnRoItems;

            List<SqlParam> paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@FID", KDDbType.udt_inttable, srcPorderEntryIds));
            paramList.Add(new SqlParam("@DestFormId", KDDbType.AnsiStringFixedLength, DestFormId));
            // Selects the reserve links that have at least one entry supplied by one of these
            // purchase order entries; FSUPPLYFORMID is matched against DestFormId, which is the
            // purchase order form.
            string sql = string.Format($@"SELECT T0.FID FROM T_PLN_RESERVELINKENTRY t0
                                        inner join table(fn_StrSplit(@FID, ',', 1)) T1 on t0.FSUPPLYENTRYID = T1.FID 
                                        WHERE t0.FSUPPLYFORMID = @DestFormId ");

            // Loads those reserve links as full objects using the reserve-link metadata, so each
            // one can be cast to ReserveLinkView below.
            IEnumerable<DynamicObject> reserveRows = MFGDataManagerUtil.LoadDataWithCache(ctx, ReserveLinkMetadata(ctx).BusinessInfo.GetDynamicObjectType(), sql, true, null, paramList.ToArray());

            List<object> roBillIds = new List<object>();
            List<KeyValuePair<ReserveLinkView, Dictionary<string, List<ReserveLinkView.Entity>>>> entrys = new List<KeyValuePair<ReserveLinkView, Dictionary<string, List<ReserveLinkView.Entity>>>>();
            //List<KeyValuePair<需求关系,Dictionary<供给分录ID,List<供给关系>>>>
            foreach (var reserveRow in reserveRows)
            {
                ReserveLinkView reserveLinkRow = (ReserveLinkView)reserveRow;
                // Only reserve links whose demand form is the requirement order are kept; the
                // comparison is exact and case-sensitive.
                if (reserveLinkRow.DemandFormID_Id.Equals(FormIdConst.PLN_REQUIREMENTORDER))
                {
                    Dictionary<string, List<ReserveLinkView.Entity>> entrs = new Dictionary<string, List<ReserveLinkView.Entity>>();
                    // A blank demand id is not collected, so no requirement order is loaded for
                    // that link and it produces no write-down item later.
                    if (!string.IsNullOrWhiteSpace(reserveLinkRow.DemandInterID))
                    {
                        roBillIds.Add(reserveLinkRow.DemandInterID);
                    }
                    foreach (ReserveLinkView.Entity roEntrys in reserveLinkRow.EntityList)
                    {
                        // Within each link, only entries supplied by a purchase order are grouped,
                        // keyed by supply entry id as a string, case-insensitively on the form id.
                        if (StringUtils.EqualsIgnoreCase(roEntrys.SupplyFormID_Id, FormIdConst.PUR_PurchaseOrder))
                        {
                            var roEntrys1 = new List<ReserveLinkView.Entity>();
                            if (entrs.TryGetValue(roEntrys.SupplyEntryID, out roEntrys1))
                            {
                                roEntrys1.Add(roEntrys);
                            }
                            else
                            {
                                roEntrys1 = new List<ReserveLinkView.Entity>();
                                roEntrys1.Add(roEntrys);
                                entrs[roEntrys.SupplyEntryID] = roEntrys1;
                            }
                        }
                    }
                    // A link with no purchase-order entries is still added, with an empty map, and
                    // then matches nothing.
                    entrys.Add(new KeyValuePair<ReserveLinkView, Dictionary<string, List<ReserveLinkView.Entity>>>(reserveLinkRow, entrs));
                }
            }

            //获取需求单
            var roBills = new Dictionary<string, DynamicObject>();
            if (!ListUtils.IsEmpty(roBillIds))
            {
                // Loads each distinct requirement order once and keys it by its Id as a string,
                // matching DemandInterID in the loop below.
                IEnumerable<DynamicObject> roRows = MFGDataManagerUtil.LoadDataWithCache(ctx, roBillIds.Distinct().ToArray(), RequirementMetadata(ctx).BusinessInfo.GetDynamicObjectType());
                roBills = roRows.ToDictionary(p => Convert.ToString(p["Id"]));
            }

            foreach (var entryId in entryIds)
            {
                var currReroWriteDowns = new List<ROWriteDownItem>();
                // Every requested entry id gets a list, even an empty one; the ids must be
                // distinct, because Add throws on a repeated key.
                returnRoItems.Add(entryId, currReroWriteDowns);

                List<long> initDownIds = new List<long>();
                if (result.TryGetValue(entryId, out initDownIds))
                {
                    foreach (var billEntryId in initDownIds)
                    {
                        foreach (var roObject in entrys)
                        {
                            var roObject1 = new List<ReserveLinkView.Entity>();
                            // The purchase order entry id is turned into a string to match the
                            // string keys built above.
                            if (roObject.Value.TryGetValue(billEntryId.ToString(), out roObject1))
                            {
                                DynamicObject roBill = null;
                                // A link is skipped when its requirement order was not loaded.
                                if (roBills.TryGetValue(roObject.Key.DemandInterID, out roBill))
                                {
                                    var roItem = new ROWriteDownItem(roBill);
                                    roItem.ReserveId = roObject.Key.Id;
                                    // The quantity is the sum of the link's supply quantities from
                                    // that purchase order entry; for example, entries with
                                    // BaseSupplyQty 5 and 3 for entry 2000 give WriteDownQty 8 and
                                    // DemandEntryId 2000.
                                    roItem.WriteDownQty = roObject1.Sum(e => e.BaseSupplyQty);
                                    roItem.WriteDownType = Enu_WriteDownType.HeadToEnd;
                                    roItem.ReserveProprity = roObject.Key.Priority;
                                    roItem.DemandEntryId = billEntryId;
                                    currReroWriteDowns.Add(roItem);
                                }
                            }
                        }
                    }
                }
            }

            return returnRoItems;
        }

        /// <summary>
        ///  通过资源清单信息获取供需关系的信息，返回key：key为MTRLId+AUXPROPID+DESTID+SRCID的组合，value 满足key的供需关系集合（按优先级排序）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="reserveArgs">通过资源清单信息</param>
        /// <returns></returns>
        public override Dictionary<string, IEnumerable<DynamicObject>> GetReserveWriteDownInfo(Context ctx, List<GetReserveArgs> reserveArgs)
        {
            Dictionary<string, IEnumerable<DynamicObject>> result = new Dictionary<string, IEnumerable<DynamicObject>>();
            // The temp table is created inside this session scope and dropped before the scope
            // ends.
            using (new SessionScope())
            {

                #region 构建资源清单的组织映射临时表

                // The string FKEY column carries each argument's key through the join, so the
                // query rows can be grouped back by key.
                string createSql = @"(FSRCID INT,FDESTID INT,FMTRLID INT,FAUXPROPID INT,FKEY varchar(36))";

                string table = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_WriteOrgMap", createSql);

                System.Data.DataTable dt = new System.Data.DataTable(table);
                System.Data.DataColumn dc = new System.Data.DataColumn("FSRCID", typeof(int));
                dt.Columns.Add(dc);

                dc = new System.Data.DataColumn("FDESTID", typeof(long));

                dt.Columns.Add(dc);
                dc = new System.Data.DataColumn("FMTRLID", typeof(long));
                dt.Columns.Add(dc);
                dc = new System.Data.DataColumn("FAUXPROPID", typeof(long));
                dt.Columns.Add(dc);
                dc = new System.Data.DataColumn("FKEY", typeof(string));
                dt.Columns.Add(dc);

                // Each resource-list argument becomes one temp-table row holding material, source
                // organization, destination organization, auxiliary property and key.
                foreach (var idIntModel in reserveArgs)
                {
                    System.Data.DataRow row = dt.NewRow();
                    row.BeginEdit();
                    row["FMTRLID"] = idIntModel.MtrlId;
                    row["FSRCID"] = idIntModel.SrcOrgId;
                    row["FDESTID"] = idIntModel.DestOrgId;
                    row["FAUXPROPID"] = idIntModel.AuxPropId;
                    row["FKEY"] = idIntModel.Key;
                    row.EndEdit();
                    dt.Rows.Add(row);
                }
                #endregion

                // With no arguments, nothing is inserted or queried, and the method returns an
                // empty dictionary after dropping the table.
                if (dt.Rows.Count > 0)
                {
                    #region 物料编码批量填充临时数据表
                    DBUtils.BulkInserts(ctx, dt);
                    // Indexes the source and destination organization columns used in the join
                    // below.
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, table, "FSRCID,FDESTID", "IDX_TM_PLN_WriteOrgMap");
                    #endregion

                    List<SqlParam> paramters = new List<SqlParam>();
                    paramters.Add(new SqlParam("@ReserveType", KDDbType.AnsiStringFixedLength, "0"));
                    paramters.Add(new SqlParam("@DemandFormId", KDDbType.AnsiStringFixedLength, FormIdConst.PLN_REQUIREMENTORDER));
                    paramters.Add(new SqlParam("@IsClosed", KDDbType.AnsiStringFixedLength, "A"));
                    paramters.Add(new SqlParam("@DocumentStatus", KDDbType.AnsiStringFixedLength, "C"));
                    paramters.Add(new SqlParam("@RemainBaseQty", KDDbType.Decimal, 0));

                    System.Text.StringBuilder sw = new System.Text.StringBuilder();
                    #region 查询需求关系语句
                    sw.AppendLine(@" SELECT RO.FID as fid,T0.FID as freserveId,T0.FBASEDEMANDQTY as fbaseqty,T0.FPRIORITY AS fpriority,t4.FKey FROM T_PLN_REQUIREMENTORDER RO");
                    sw.AppendLine(@" INNER JOIN");
                    // Reserve links of the type whose code is the @ReserveType value are excluded,
                    // and only links whose demand form is the requirement order are kept.
                    sw.AppendLine(@" T_PLN_RESERVELINK T0 ON T0.fdemandinterid = RO.FID and T0.FRESERVETYPE<>@ReserveType and T0.FDEMANDFORMID = @DemandFormId ");
                    // A requirement order matches an argument only when material, auxiliary
                    // property, supply organization (source) and demand organization (destination)
                    // all agree.
                    sw.AppendFormat(@" INNER JOIN {0} T4 ON RO.FMATERIALID = T4.FMTRLID AND RO.FDEMANDORGID = T4.FDESTID AND RO.FSUPPLYORGID = T4.FSRCID AND RO.FAUXPROPID = T4.FAUXPROPID ", table);

                    // Filters on the closed flag and document status codes and requires remaining
                    // base quantity above zero.
                    sw.AppendLine(@" WHERE RO.FISCLOSED = @IsClosed AND RO.FDOCUMENTSTATUS = @DocumentStatus AND RO.FREMAINBASEQTY>@RemainBaseQty ");
                    // Rows are sorted by reserve type, then by priority from highest, then by firm
                    // finish date; each group below keeps this order.
                    sw.AppendLine(@" ORDER BY T0.FRESERVETYPE,T0.FPRIORITY DESC,RO.FFIRMFINISHDATE ");
                    #endregion
                    DynamicObjectCollection queryRows = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sw.ToString(), null, null, System.Data.CommandType.Text, paramters.ToArray());

                    // Groups by the key column, so each argument key maps to its rows in query
                    // order; keys with no match are absent from the result.
                    var queryGroupRows = queryRows.GroupBy(o => o["FKEY"].ToString());

                    foreach (var queryGroupRow in queryGroupRows)
                    {
                        result.Add(queryGroupRow.Key, queryGroupRow.ToList());
                    }

                }
                // The temp table is dropped whether or not any rows were queried.
                DBUtils.DropSessionTemplateTable(ctx, table);
            }

            return result;
        }
    }
}
