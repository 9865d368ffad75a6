/*
 * Links production in-stock entries to the requirement orders that reserved the production order
 * entries those in-stock entries came from, and finds open requirement orders that can take
 * reserve write-downs for given material and organization combinations. GetLinkRoBill resolves
 * each in-stock entry to its production order entry through GetMoEntryIdByInstock. It then loads
 * the reserve links supplied by those order entries, loads the requirement orders those links
 * name, and builds write-down items. GetReserveWriteDownInfo fills a session temp table with
 * request keys and joins it against requirement orders and reserve links. No state is kept between
 * calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.App.AppServiceContext;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService.WriteDownHelper
{
    /// <summary>
    /// Write-down helper with the production order form as destination and the production in-stock
    /// form as source; DestFormId also filters the reserve link query in GetLinkRoBill.
    /// </summary>
    public class InStockWriteDownHelper : AbstractWtiteDownHelper
    {
        public override string DestFormId => "PRD_MO";

        public override string SourceFormId => "PRD_INSTOCK";

        /// <summary>
        ///  根据来源分录获取相关需求
        /// 1) 根据来源单据反查生产订单分录，生产订单分录更新单据可能回改生产订单
        /// 2) 通过预留关系反查需求订单
        /// </summary>
        public override Dictionary<long, IEnumerable<ROWriteDownItem>> GetLinkRoBill(Context ctx, IEnumerable<long> entryIds)
        {
            Dictionary<long, IEnumerable<ROWriteDownItem>> result = new Dictionary<long, IEnumerable<ROWriteDownItem>>();
            if (ListUtils.IsEmpty(entryIds))
            {
                return result;
            }
            // Maps each in-stock entry id to its production order entry id; entries without a
            // positive order entry id are absent. Distinct is needed because several in-stock
            // entries can share one order entry.
            Dictionary<long, long> entryDic = GetMoEntryIdByInstock(ctx, entryIds);
            long[] mfgEntryArr = entryDic.Values.Distinct().ToArray();
            // When no entry reaches a production order, the result is empty and has no keys at
            // all, unlike the loop below, which gives every input entry a key.
            if (ListUtils.IsEmpty(mfgEntryArr))
            {
                return result;
            }

            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FID", KDDbType.udt_inttable, mfgEntryArr));
            paras.Add(new SqlParam("@DestFormId", KDDbType.String, DestFormId));

            // Selects ids from reserve link entries whose supply entry is one of the production
            // order entries and whose supply form is the destination form; these ids are loaded as
            // reserve link objects on the next lines.
            var sql = String.Format(@"SELECT T0.FID FROM T_PLN_RESERVELINKENTRY t0
                                        inner join table(fn_StrSplit(@FID, ',', 1)) T1 on t0.FSUPPLYENTRYID = T1.FID 
                                        WHERE t0.FSUPPLYFORMID = @DestFormId ");
            var headEntityType = this.ReserveLinkMetadata(ctx).BusinessInfo.GetDynamicObjectType();
            var reserveLinkArr = MFGDataManagerUtil.LoadDataWithCache(ctx, headEntityType, sql, true, null, paras.ToArray());
            List<object> requireEntryIdArr = new List<object>();
            List<KeyValuePair<ReserveLinkView, Dictionary<string, List<ReserveLinkView.Entity>>>> rlList = new List<KeyValuePair<ReserveLinkView, Dictionary<string, List<ReserveLinkView.Entity>>>>();
            foreach (var obj in reserveLinkArr)
            {
                var link = (ReserveLinkView)obj;
                // Only links whose demand is a requirement order are kept; all other links are
                // dropped.
                if (link.DemandFormID_Id.Equals("PLN_REQUIREMENTORDER"))
                {
                    // newBmap groups this link's production order entries by supply entry id as a
                    // string. It holds all such entries of the link, not only those for the
                    // queried order entries.
                    var newBmap = new Dictionary<string, List<ReserveLinkView.Entity>>();
                    if (!string.IsNullOrWhiteSpace(link.DemandInterID))
                    {
                        requireEntryIdArr.Add(link.DemandInterID);
                    }

                    foreach (var entry in link.EntityList)
                    {
                        if (StringUtils.EqualsIgnoreCase(entry.SupplyFormID_Id, "PRD_MO"))
                        {
                            List<ReserveLinkView.Entity> resEntitys = new List<ReserveLinkView.Entity>();
                            // TryGetValue overwrites the list created above, so that list is used
                            // only when the key is new.
                            if (newBmap.TryGetValue(entry.SupplyEntryID, out resEntitys))
                            {
                                resEntitys.Add(entry);
                            }
                            else
                            {
                                resEntitys = new List<ReserveLinkView.Entity>();
                                resEntitys.Add(entry);
                                newBmap[entry.SupplyEntryID] = resEntitys;
                            }
                        }
                    }

                    // A link whose demand id is blank is still added here, but its requirement
                    // order is not queued for loading.
                    rlList.Add(new KeyValuePair<ReserveLinkView, Dictionary<string, List<ReserveLinkView.Entity>>>(link, newBmap));
                }
            }
            Dictionary<string, DynamicObject> roDic = new Dictionary<string, DynamicObject>();
            if (!ListUtils.IsEmpty(requireEntryIdArr))
            {
                // Requirement orders are loaded once per distinct id and keyed by their id as a
                // string, so they can be matched with the link's DemandInterID string.
                var roDos = MFGDataManagerUtil.LoadDataWithCache(ctx, requireEntryIdArr.Distinct().ToArray(), RequirementMetadata(ctx).BusinessInfo.GetDynamicObjectType(), false, null);
                roDic = roDos.ToDictionary(p => Convert.ToString(p["Id"]));
            }
            foreach (var entryId in entryIds)
            {
                var roItemList = new List<ROWriteDownItem>();
                // Each input entry that has an order entry gets a key here, with an empty list
                // when no reserve link applies.
                result.Add(entryId, roItemList);
                long moEntryId = 0;
                if (entryDic.TryGetValue(entryId, out moEntryId))
                {
                    foreach (var rl in rlList)
                    {
                        var entryDicTmp = new List<ReserveLinkView.Entity>();
                        // The order entry id is turned into a string because newBmap keys are
                        // strings.
                        if (rl.Value.TryGetValue(moEntryId.ToString(), out entryDicTmp))
                        {
                            DynamicObject req = null;
                            if (roDic.TryGetValue(rl.Key.DemandInterID, out req))
                            {
                                ROWriteDownItem item = new ROWriteDownItem(req);
                                item.ReserveId = rl.Key.Id;
                                // The quantity comes from the reserve link, not from the in-stock
                                // entry: two matching link entries with base supply quantities 30
                                // and 20 give a WriteDownQty of 50.
                                item.WriteDownQty = entryDicTmp.Sum(e => e.BaseSupplyQty);
                                item.WriteDownType = Enums.Enu_WriteDownType.WriteDownRO;
                                item.ReserveProprity = rl.Key.Priority;
                                // DemandEntryId carries the production order entry id, not a
                                // requirement order entry id.
                                item.DemandEntryId = moEntryId;
                                roItemList.Add(item);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns, for each request key, the open requirement orders that match the key's
        /// material, auxiliary property, supply organization and demand organization, along with
        /// their reserve link ids, base demand quantity and priority.
        /// </summary>
        public override Dictionary<string, IEnumerable<DynamicObject>> GetReserveWriteDownInfo(Context ctx, List<GetReserveArgs> reserveArgs)
        {
            Dictionary<string, IEnumerable<DynamicObject>> result = new Dictionary<string, IEnumerable<DynamicObject>>();
            using (var session = new SessionScope())
            {
                // The session template table holds one row per request; FKEY carries the caller's
                // key through the join so that results can be grouped by it.
                var columns = $"(FSRCID INT,FDESTID INT,FMTRLID INT,FAUXPROPID INT,FKEY varchar(36))";
                var templateTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_WriteOrgMap", columns);
                // The DataTable takes the temp table's name and column names so that BulkInserts
                // writes into that table.
                DataTable dt = new DataTable(templateTableName);
                DataColumn column = new DataColumn("FSRCID", typeof(int));
                dt.Columns.Add(column);
                column = new DataColumn("FDESTID", typeof(long));
                dt.Columns.Add(column);
                column = new DataColumn("FMTRLID", typeof(long));
                dt.Columns.Add(column);
                column = new DataColumn("FAUXPROPID", typeof(long));
                dt.Columns.Add(column);
                column = new DataColumn("FKEY", typeof(string));
                dt.Columns.Add(column);
                foreach (var item in reserveArgs)
                {
                    var row = dt.NewRow();
                    row.BeginEdit();
                    row["FMTRLID"] = item.MtrlId;
                    row["FSRCID"] = item.SrcOrgId;
                    row["FDESTID"] = item.DestOrgId;
                    row["FAUXPROPID"] = item.AuxPropId;
                    row["FKEY"] = item.Key;
                    row.EndEdit();
                    dt.Rows.Add(row);
                }
                // With no request rows the query is skipped, and the result stays empty.
                if (dt.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(ctx, dt);
                    // The index covers the two organization columns used in the join below.
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, templateTableName, "FSRCID,FDESTID", "IDX_TM_PLN_WriteOrgMap");
                    var paras = new List<SqlParam>();
                    paras.Add(new SqlParam("@ReserveType", KDDbType.String, "0"));
                    paras.Add(new SqlParam("@DemandFormId", KDDbType.String, "PLN_REQUIREMENTORDER"));
                    paras.Add(new SqlParam("@IsClosed", KDDbType.String, "A"));
                    paras.Add(new SqlParam("@DocumentStatus", KDDbType.String, "C"));
                    paras.Add(new SqlParam("@RemainBaseQty", KDDbType.Decimal, 0));
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(" SELECT RO.FID as fid,T0.FID as freserveId,T0.FBASEDEMANDQTY as fbaseqty,T0.FPRIORITY AS fpriority,T4.FKEY FROM T_PLN_REQUIREMENTORDER RO");
                    sb.AppendLine(" INNER JOIN");
                    // Reserve links of type "0" are excluded, and only links whose demand form is
                    // the requirement order are joined.
                    sb.AppendLine(" T_PLN_RESERVELINK T0 ON T0.fdemandinterid = RO.FID and T0.FRESERVETYPE <> @ReserveType and T0.FDEMANDFORMID = @DemandFormId ");
                    // Demand organization is matched to FDESTID and supply organization to FSRCID,
                    // alongside material and auxiliary property.
                    sb.AppendFormat(" INNER JOIN {0} T4 ON RO.FMATERIALID = T4.FMTRLID AND RO.FDEMANDORGID = T4.FDESTID AND RO.FSUPPLYORGID = T4.FSRCID AND RO.FAUXPROPID = T4.FAUXPROPID ", templateTableName);
                    // Only requirement orders whose closed flag is 'A', whose document status is
                    // 'C' and whose remaining base quantity is above zero are returned.
                    sb.AppendLine(" WHERE RO.FISCLOSED = @IsClosed AND RO.FDOCUMENTSTATUS = @DocumentStatus AND RO.FREMAINBASEQTY > @RemainBaseQty ");
                    // This order sets the sequence within each group: by reserve type, then higher
                    // priority first, then earlier firm finish date. LINQ GroupBy keeps that
                    // element order.
                    sb.AppendLine(" ORDER BY T0.FRESERVETYPE,T0.FPRIORITY DESC,RO.FFIRMFINISHDATE ");
                    var objs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sb.ToString(), null, null, System.Data.CommandType.Text, paras.ToArray());

                    // Requests that share a key merge into one group. A requirement order matching
                    // requests with different keys appears under each key, and keys with no match
                    // are absent.
                    var groupByKey = objs.GroupBy(o => ((object)o["FKEY"]).ToString());
                    foreach (var item in groupByKey)
                    {
                        result.Add(item.Key, item.ToList());
                    }
                }
                // The temp table is dropped inside the session scope after the query.
                DBUtils.DropSessionTemplateTable(ctx, templateTableName);
            }
            return result;
        }

        /// <summary>
        /// 入库
        /// </summary>
        private Dictionary<long, long> GetMoEntryIdByInstock(Context ctx, IEnumerable<long> entryIds)
        {
            // Maps in-stock entry id to production order entry id.
            Dictionary<long, long> entryIdDic = new Dictionary<long, long>();
            var sql = @"select t0.FEntryId,t0.FMOENTRYID from T_PRD_INSTOCKENTRY t0 
            inner join table(fn_StrSplit(@FID, ',', 1)) T1 on t0.FEntryId = T1.FID ";
            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FID", KDDbType.udt_inttable, entryIds.Distinct().ToArray()));
            using (var rdr = DBUtils.ExecuteReader(ctx, sql, paras))
            {
                while (rdr.Read())
                {
                    var entryId = Convert.ToInt64(rdr["FEntryId"]);
                    var mfgEntryId = Convert.ToInt64(rdr["FMOENTRYID"]);
                    // Rows with a zero or negative order entry id are skipped, and only the first
                    // row seen for an entry id is kept.
                    if (mfgEntryId > 0 && !entryIdDic.Keys.Contains(entryId))
                    {
                        entryIdDic.Add(entryId, mfgEntryId);
                    }
                }
            }
            return entryIdDic;
        }
    }
}
