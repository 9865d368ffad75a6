/*
 * Finds reserve-link records for a set of bill identifiers and loads them as DynamicObjects of the
 * link metadata's type. Most methods follow one pattern inside a SessionScope: create a session
 * temp table of (FFormId, FInterId, FEntryId) strings, fill an in-memory DataTable, bulk-insert
 * it, join it against TABLE_PLN_RESERVELINK or TABLE_PLN_RESERVELINKENTRY to collect FId values,
 * drop the temp table, then load the ids through ViewService. When an input entry id is blank, a
 * second row with a space entry id is added so that links stored at header level with a space also
 * match. GetAllRelationLink and GetAllRelationLinkForService query twice: the first query yields
 * source-bill keys, which replace the temp table's contents before a second join collects the link
 * ids.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.AppServer;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Enu_ReserveQueryType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveQueryType;

namespace  IxbeNo.MFG.PLN.App.Core.Reserve
{
    public partial class ReserveDataService: AppServerObject
    {
        #region locals
        /// <summary>
        /// 根据需求单据内码、需求单据类型，查询关联关系数据。
        /// </summary>
        /// <param name="srcBillInfo"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetReserveLinkByDemand(IEnumerable<OriBillInfo> srcBillInfo, BusinessInfo linkBusinessInfo)
        {
            IEnumerable<DynamicObject> reserveLinkData;
            // Duplicates are removed using OriBillInfo's own equality, and all later steps work on
            // this deduplicated sequence.
            IEnumerable<OriBillInfo> srcBillInfos = srcBillInfo.Distinct();
            List<object> pkIds = new List<object>();

            // Column list for the session temp table; all three keys are varchar(36), and the
            // joins below compare them as strings.
            string selectField = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
            // An empty input returns null, unlike the other lookups in this class, which return
            // empty collections, so callers must check for null.
            if (Kingdee.BOS.Util.ListUtils.IsEmpty(srcBillInfos)) return null;
            using (var scope = new SessionScope())
            {
                // The returned name is the actual session table name, and every later SQL
                // statement and the drop must use it.
                string tempTable = Kingdee.BOS.App.Data.DBUtils.CreateSessionTemplateTable(this.Context, "TM_PLN_RESERVEQUERY", selectField);
                // The DataTable is built against the temp table name so that BulkInserts knows
                // which table to fill.
                DataTable tmpTableForQuery = AppServiceContext.Utils.CreateReserveMemTable(tempTable);
                DataRow row = null;
                foreach (var item in srcBillInfos)
                {
                    row = tmpTableForQuery.NewRow();
                    // Keys are trimmed before insert, so a FormID with stray spaces still matches
                    // the link table's stored value; a null FormID, InterID or EntryID throws
                    // here.
                    row["FFormId"] = item.FormID.Trim();
                    row["FInterId"] = item.InterID.Trim();
                    row["FEntryId"] = item.EntryID.Trim();
                    tmpTableForQuery.Rows.Add(row);
                    // A blank entry id means a header-level demand, e.g. (F1, 100, "") inserts
                    // both (F1, 100, "") and (F1, 100, " "), so links holding either form of empty
                    // entry id are found.
                    if (string.IsNullOrWhiteSpace(item.EntryID))
                    {
                        row = tmpTableForQuery.NewRow();
                        row["FFormId"] = item.FormID;
                        row["FInterId"] = item.InterID;
                        row["FEntryId"] = ' ';
                        tmpTableForQuery.Rows.Add(row);
                    }
                }
                // All rows, including the extra space-entry rows, go to the database in one bulk
                // call before the join runs.
                DBUtils.BulkInserts(this.Context, tmpTableForQuery);
                // EntryId是varchar类型，不能转成数字类型
                AppServiceContext.DbUtils.BuildTemplateTableIndexSql(this.Context, tempTable, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");

                // The join matches on the three demand columns; DISTINCT collapses a link that
                // matches several temp rows into one FID.
                string sql = $@"SELECT DISTINCT T0.FID FROM {TABLE_PLN_RESERVELINK} T0 INNER JOIN {tempTable} T1 
                    ON T0.FDEMANDFORMID = T1.FFormId AND T0.FDEMANDINTERID = T1.FInterId AND T0.FDEMANDENTRYID = T1.FEntryId ";

                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sql))
                {
                    while (reader.Read())
                    {
                        // Ids are kept as boxed reader values and passed unchanged to Load.
                        pkIds.Add(reader["FId"]);
                    }
                }
                // The temp table is dropped before loading, because Load works only from the
                // collected ids.
                DBUtils.DropSessionTemplateTable(this.Context, tempTable);
            }
            // The full link objects come from Load using the object type of linkBusinessInfo, so
            // that metadata must describe TABLE_PLN_RESERVELINK.
            reserveLinkData = AppServiceContext.ViewService.Load(this.Context, pkIds.ToArray(), linkBusinessInfo.GetDynamicObjectType());



            return reserveLinkData;

        }


        /// <summary>
        /// Returns links for the given materials that have no demand bill, meaning links whose
        /// FDEMANDINTERID is '' or a single space.
        /// </summary>
        public List<DynamicObject> GetReserveLinkByMaterialWithoutDemand(IEnumerable<long> lstMaterial, BusinessInfo linkBusinessInfo)
        {
            List<DynamicObject> lstDynamicObject = new List<DynamicObject>();
            // An empty material list returns an empty list without touching the database.
            if (Kingdee.BOS.Util.ListUtils.IsEmpty(lstMaterial)) return lstDynamicObject;
            List<object> ids = new List<object>();


            // The row count passed here is the distinct material count, which must match the
            // distinct array bound to @FID below.
            string strBill = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(lstMaterial.Distinct().Count(), "@FID", 1, true);
            // Both '' and ' ' are tested because a missing demand id can be stored either way; the
            // join against the @FID table limits results to the requested materials.
            string strsql = $@"select distinct a.FId from {TABLE_PLN_RESERVELINK} a inner join  {strBill}  b on (a.FDEMANDINTERID='' or a.FDEMANDINTERID=' ') and a.FMATERIALID=b.FID ";
            // The distinct material ids are sent as one integer table parameter, so the query text
            // stays the same whatever the list size.
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(this.Context, strsql, new List<Kingdee.BOS.SqlParam> { new Kingdee.BOS.SqlParam("@FID",Kingdee.BOS.KDDbType.udt_inttable,lstMaterial.Distinct().ToArray()) }))
            {
                while (reader.Read())
                {
                    ids.Add(reader["FId"]);
                }
            }
            // The collected ids are loaded through the link metadata and copied into a List for
            // the caller.
            lstDynamicObject = AppServiceContext.ViewService.Load(this.Context, ids.ToArray(), linkBusinessInfo.GetDynamicObjectType()).ToList();
            return lstDynamicObject;

        }

        /// <summary>
        /// 根据查询类型以及需求进行查询
        /// </summary>
        /// <param name="srcBillInfo"></param>
        /// <param name="linkBusinessInfo">关联关系单据元数据信息类</param>
        /// <param name="sourceType">查询类型</param>
        /// <returns></returns>
        public DynamicObject[] GetReserveLinkByType(IEnumerable<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo> srcBillInfo,
            Kingdee.BOS.Core.Metadata.BusinessInfo linkBusinessInfo, Enu_ReserveQueryType sourceType = Enu_ReserveQueryType.KdSrcDemand)
        {
            // Looks up links by one of several relations, chosen by sourceType; the default
            // compares against the link's source-bill columns.
            List<object> pkIds = new List<object>();
            // Grouping on an anonymous (FormId, InterId, EntryID) key removes duplicates by value,
            // whatever OriBillInfo's own equality does; unlike GetReserveLinkByDemand, the values
            // are not trimmed.
            var groupResults = srcBillInfo.GroupBy(p => new { FormId = p.FormID, InterId = p.InterID, p.EntryID });

            // One builder holds the SQL for whichever branch the switch below selects.
            var querySB = new StringBuilder();
            string selectField = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";

            using (var scope = new SessionScope())
            {
                string tempTable = Kingdee.BOS.App.Data.DBUtils.CreateSessionTemplateTable(this.Context, "TM_PLN_RESERVEQUERY", selectField);
                DataTable tmpTableForQuery = AppServiceContext.Utils.CreateReserveMemTable(tempTable);
                DataRow row = null;
                foreach (var item in groupResults)
                {
                    row = tmpTableForQuery.NewRow();
                    row["FFormId"] = item.Key.FormId;
                    row["FInterId"] = item.Key.InterId;
                    row["FEntryId"] = item.Key.EntryID;
                    tmpTableForQuery.Rows.Add(row);
                    // Same blank-entry rule as GetReserveLinkByDemand: a blank EntryID also adds a
                    // row with a space entry id.
                    if (string.IsNullOrWhiteSpace(item.Key.EntryID))
                    {
                        row = tmpTableForQuery.NewRow();
                        row["FFormId"] = item.Key.FormId;
                        row["FInterId"] = item.Key.InterId;
                        row["FEntryId"] = ' ';
                        tmpTableForQuery.Rows.Add(row);
                    }
                }
                DBUtils.BulkInserts(this.Context, tmpTableForQuery);
                // The index is built only for more than 100 input items, counted before grouping,
                // so duplicates count towards the threshold.
                if (srcBillInfo.Count() > 100)
                {
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(this.Context, tempTable, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");
                }

                querySB.Clear();
                // Each case joins the temp table against a different triple of link columns; all
                // cases select FId so the reader loop below can handle any of them.
                switch (sourceType)
                {
                    // KdSrcDemand matches the link's source-bill columns fsrcformid, fsrcinterid
                    // and fsrcentryid.
                    case Enu_ReserveQueryType.KdSrcDemand:
                        querySB.AppendFormat("select DISTINCT a.FId from {0} a ", TABLE_PLN_RESERVELINK);
                        querySB.AppendFormat(" inner join {0} b ", tempTable);
                        querySB.AppendLine(" on a.fsrcformid=b.FFormId");
                        querySB.AppendLine(" and a.fsrcinterid=b.FInterId");
                        querySB.AppendLine(" and a.fsrcentryid=b.FEntryId ;");
                        break;
                    // KdDemand matches the link's demand columns.
                    case Enu_ReserveQueryType.KdDemand:
                        querySB.AppendFormat("select DISTINCT a.FId from {0} a ", TABLE_PLN_RESERVELINK);
                        querySB.AppendFormat(" inner join {0} b ", tempTable);
                        querySB.AppendLine(" on a.FDEMANDFORMID=b.FFormId");
                        querySB.AppendLine(" and a.FDEMANDINTERID=b.FInterId");
                        querySB.AppendLine(" and a.FDEMANDENTRYID=b.FEntryId ;");
                        break;
                    // KdSupply is the one case that reads TABLE_PLN_RESERVELINKENTRY, matching on
                    // the supply columns and returning that table's FId.
                    case Enu_ReserveQueryType.KdSupply:
                        querySB.AppendFormat("select DISTINCT a.FId from {0} a ", TABLE_PLN_RESERVELINKENTRY);
                        querySB.AppendFormat(" inner join {0} b ", tempTable);
                        querySB.AppendLine(" on a.FSUPPLYFORMID=b.FFormId");
                        querySB.AppendLine(" and a.FSUPPLYINTERID=b.FInterId");
                        querySB.AppendLine(" and a.FSUPPLYENTRYID=b.FEntryId ;");
                        break;
                    // KdParentDemand matches the link's parent-bill columns.
                    case Enu_ReserveQueryType.KdParentDemand:
                        querySB.AppendFormat("select DISTINCT a.FId from {0} a ", TABLE_PLN_RESERVELINK);
                        querySB.AppendFormat(" inner join {0} b ", tempTable);
                        querySB.AppendLine(" on a.FPARENTFORMID=b.FFormId");
                        querySB.AppendLine(" and a.FPARENTINTERID=b.FInterId");
                        querySB.AppendLine(" and a.FPARENTENTRYID=b.FEntryId ;");
                        break;
                    // AllType matches a header row through an EXISTS on its parent, source or
                    // demand triple, then unions in the supply match from the entry table; UNION
                    // drops repeated ids, so no DISTINCT is written.
                    case Enu_ReserveQueryType.AllType:
                        querySB.AppendFormat("select a.FId from {0} a ", TABLE_PLN_RESERVELINK);
                        querySB.AppendLine("where exists ");
                        querySB.AppendFormat("(select 1 from {0} b where  ", tempTable);

                        querySB.AppendLine("(a.FPARENTFORMID=b.FFormId");
                        querySB.AppendLine("and a.FPARENTINTERID=b.FInterId");
                        querySB.AppendLine("and a.FPARENTENTRYID=b.FEntryId)");
                        querySB.AppendLine("or ");

                        querySB.AppendLine("(a.fsrcformid=b.FFormId");
                        querySB.AppendLine("and a.fsrcinterid=b.FInterId");
                        querySB.AppendLine("and a.fsrcentryid=b.FEntryId)");
                        querySB.AppendLine("or ");


                        querySB.AppendLine("(a.FDEMANDFORMID=b.FFormId");
                        querySB.AppendLine("and a.FDEMANDINTERID=b.FInterId)");
                        querySB.AppendLine("and a.FDEMANDENTRYID=b.FEntryId)");

                        querySB.AppendLine(" union  ");
                        querySB.AppendFormat("select  a.FId from {0} a ", TABLE_PLN_RESERVELINKENTRY);
                        querySB.AppendFormat(" inner join {0} b ", tempTable);
                        querySB.AppendLine(" on a.FSUPPLYFORMID=b.FFormId");
                        querySB.AppendLine(" and a.FSUPPLYINTERID=b.FInterId");
                        querySB.AppendLine(" and a.FSUPPLYENTRYID=b.FEntryId ;");
                        break;
                    // Any other value leaves the builder empty, and that empty text is still
                    // passed to ExecuteReader.
                    default:
                        break;
                }

                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, querySB.ToString()))
                {
                    while (reader.Read())
                    {
                        pkIds.Add(reader["FId"]);
                    }

                }
                // The temp table is dropped inside the scope after all ids have been read.
                DBUtils.DropSessionTemplateTable(this.Context, tempTable);
            }
            // Ids from every branch are loaded with the same link metadata type.
            return AppServiceContext.ViewService.Load(this.Context, pkIds.ToArray(), linkBusinessInfo.GetDynamicObjectType());

        }

        /// <summary>
        /// Wraps each loaded link object in a ReserveLinkView, keeping input order; an empty input
        /// gives an empty list.
        /// </summary>
        public List<ReserveLinkView> CastDynamicObjectToReserveLinkView(IEnumerable<DynamicObject> lstDynamicobject)
        {
            List<ReserveLinkView> lstDemandView = new List<ReserveLinkView>();
            if (Kingdee.BOS.Util.ListUtils.IsEmpty(lstDynamicobject)) return lstDemandView;
            foreach (DynamicObject item in lstDynamicobject)
            {
                lstDemandView.Add(new ReserveLinkView(item));
            }
            return lstDemandView;
        }

        /// <summary>
        /// 获得与单据相关的所有关联关系
        /// </summary>
        public DynamicObject[] GetAllRelationLink(IEnumerable<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo> srcBillInfo,
             Kingdee.BOS.Core.Metadata.BusinessInfo linkBusinessInfo, bool isGetCache = false)
        {
            // Collects link ids from the second query only; rows found by the first query are used
            // only as keys.
            List<object> pkIds = new List<object>();
            // Starts as an empty array, so an empty input returns an empty array and never null.
            DynamicObject[] results = new List<DynamicObject>().ToArray();
            if (Kingdee.BOS.Util.ListUtils.IsEmpty(srcBillInfo)) return results;
            // Key format used to deduplicate source triples, e.g. form F1, inter 100, entry 5
            // gives "F1||100||5".
            string insertKey = "{0}||{1}||{2}";
            using (var scope = new SessionScope())
            {

                string selectField = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
                string tempTable = Kingdee.BOS.App.Data.DBUtils.CreateSessionTemplateTable(this.Context, "TM_PLN_RESERVEQUERY", selectField);
                DataTable tmpTableForQuery = AppServiceContext.Utils.CreateReserveMemTable(tempTable);
                DataRow row;
                // Input values are inserted as given, without trimming or deduplication.
                foreach (var item in srcBillInfo)
                {
                    row = tmpTableForQuery.NewRow();
                    row.BeginEdit();
                    row["FFormId"] = item.FormID;
                    row["FInterId"] = item.InterID;
                    row["FEntryId"] = item.EntryID;
                    row.EndEdit();
                    tmpTableForQuery.Rows.Add(row);
                    // Blank entry ids get an extra row with a space entry id, as in the other
                    // lookups.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.EntryID))
                    {
                        row = tmpTableForQuery.NewRow();
                        row.BeginEdit();
                        row["FFormId"] = item.FormID;
                        row["FInterId"] = item.InterID;
                        row["FEntryId"] = " ";
                        row.EndEdit();
                        tmpTableForQuery.Rows.Add(row);
                    }
                }
                // The bulk insert runs only when at least one row was built.
                if (tmpTableForQuery.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(this.Context, tmpTableForQuery);
                }

                // EntryId是varchar类型，不能转成数字类型
                if (srcBillInfo.Count() > 100)
                {
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(this.Context, tempTable, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");
                }

                // The reader below reads fsrcformid, fsrcinterid and fsrcentryid, so the query
                // built here over the temp table must return those columns.
                StringBuilder querySB = CreateReserveSrcQuerySql(tempTable);
                {
                    //保存符合条件的FormId、InterId、EntryId
                    HashSet<string> hsBillKeys = new HashSet<string>();
                    {
                        // An empty builder skips both queries, which leaves pkIds empty and the
                        // result an empty array.
                        if (querySB.Length > 0)
                        {
                            // A second DataTable with the same schema and target table collects
                            // the source keys found by the first query.
                            var itemTable = AppServiceContext.Utils.CreateReserveMemTable(tempTable);
                            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, querySB.ToString()))
                            {
                                string fromId;
                                string interId;
                                string entryId;
                                string key;
                                while (reader.Read())
                                {
                                    fromId = Convert.ToString(reader["fsrcformid"]);
                                    interId = Convert.ToString(reader["fsrcinterid"]);
                                    entryId = Convert.ToString(reader["fsrcentryid"]);
                                    // Null database values become empty strings through
                                    // Convert.ToString, so they still form a key such as "||||".
                                    key = string.Format(insertKey, fromId, interId, entryId);
                                    // Each source triple is added only once, however many links
                                    // return it.
                                    if (!hsBillKeys.Contains(key))
                                    {
                                        hsBillKeys.Add(key);
                                        row = itemTable.NewRow();
                                        row.BeginEdit();
                                        row["FFormId"] = fromId;
                                        row["FInterId"] = interId;
                                        row["FEntryId"] = entryId;
                                        row.EndEdit();
                                        itemTable.Rows.Add(row);
                                    }
                                }
                            }
                            // With no source keys found, the second query is skipped and the
                            // result is empty even if the first query returned rows.
                            if (itemTable.Rows.Count > 0)
                            {
                                //清空InterId临时表数据
                                if (this.Context.DatabaseType == Kingdee.BOS.DatabaseType.MS_SQL_Server)
                                {
                                    //截断临时表速度比物理删除快
                                    AppServiceContext.DBService.Execute(this.Context, string.Format("TRUNCATE TABLE {0}", tempTable));
                                }
                                else
                                {
                                    // Other databases clear the temp table with DELETE, so the
                                    // same table can be refilled with source keys.
                                    AppServiceContext.DBService.Execute(this.Context, string.Format("DELETE FROM {0}", tempTable));
                                }
                                //插入临时FormId、InterId临时表
                                Kingdee.BOS.App.Data.DBUtils.BulkInserts(this.Context, itemTable);
                                // The builder is reused for the second query after the first
                                // query's text has been run.
                                querySB.Clear();
                                //根据单行查询需求
                                querySB.AppendFormat("select  a.FId from {0} a ", TABLE_PLN_RESERVELINK);
                                // The second join matches the link table's source columns against
                                // the collected keys, returning every link that shares a source
                                // bill with the first query's results.
                                querySB.AppendFormat(" inner join {0} b ", tempTable);
                                querySB.AppendLine(" on a.fsrcformid=b.FFormId");
                                querySB.AppendLine(" and a.fsrcinterid=b.FInterId");
                                querySB.AppendLine(" and a.fsrcentryid=b.FEntryId ;");
                                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, querySB.ToString()))
                                {
                                    while (reader.Read())
                                    {
                                        // Ids may repeat here because there is no DISTINCT; they
                                        // are deduplicated before loading.
                                        pkIds.Add(reader["FId"]);
                                    }

                                }
                            }
                        }
                        // The drop sits in the same block as both queries, so it runs whether or
                        // not any query was executed.
                        DBUtils.DropSessionTemplateTable(this.Context, tempTable);
                    }
                }
            }
            // With isGetCache set, ids load through LoadWithCache; otherwise they load through a
            // plain Load.
            if (isGetCache)
            {
                // Distinct removes ids that were returned more than once by the second query.
                results = AppServiceContext.ViewService.LoadWithCache(this.Context, pkIds.Distinct().ToArray(), linkBusinessInfo.GetDynamicObjectType(), true, null).ToArray();
            }
            else
            {
                results = AppServiceContext.ViewService.Load(this.Context, pkIds.Distinct().ToArray(), linkBusinessInfo.GetDynamicObjectType()).ToArray();
            }
            return results;
        }

        /// <summary>
        /// 跨服根据来源单据查询关联关系
        /// </summary>
        /// <param name="srcBillInfo">来源单据</param>
        /// <param name="linkBusinessInfo">关联关系元数据</param>
        /// <returns></returns>
        public DynamicObject[] GetAllRelationLinkForService(IEnumerable<OriBillInfo> srcBillInfo, BusinessInfo linkBusinessInfo, bool isGetCache = false)
        {
            // Same two-pass lookup as GetAllRelationLink, but links whose first-query row has no
            // source form are kept apart and resolved by GetEmptySrcReserveLinkIds.
            List<object> lstPks = new List<object>();
            DynamicObject[] results = new List<DynamicObject>().ToArray();
            // An empty input returns an empty array before any temp table is created.
            if (Kingdee.BOS.Util.ListUtils.IsEmpty(srcBillInfo)) return results;
            string insertKey = "{0}||{1}||{2}";
            using (var scope = new SessionScope())
            {
                #region 处理关联关系
                string selectField = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
                string tempTable = Kingdee.BOS.App.Data.DBUtils.CreateSessionTemplateTable(this.Context, "TM_PLN_RESERVEQUERY", selectField);
                DataTable tmpTableForQuery = AppServiceContext.Utils.CreateReserveMemTable(tempTable);
                DataRow row;
                foreach (var item in srcBillInfo)
                {
                    row = tmpTableForQuery.NewRow();
                    row.BeginEdit();
                    row["FFormId"] = item.FormID;
                    row["FInterId"] = item.InterID;
                    row["FEntryId"] = item.EntryID;
                    row.EndEdit();
                    tmpTableForQuery.Rows.Add(row);
                    // Blank entry ids again add a matching row with a space entry id.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.EntryID))
                    {
                        row = tmpTableForQuery.NewRow();
                        row.BeginEdit();
                        row["FFormId"] = item.FormID;
                        row["FInterId"] = item.InterID;
                        row["FEntryId"] = " ";
                        row.EndEdit();
                        tmpTableForQuery.Rows.Add(row);
                    }
                }
                if (tmpTableForQuery.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(this.Context, tmpTableForQuery);
                }

                // EntryId是varchar类型，不能转成数字类型
                if (srcBillInfo.Count() > 100)
                {
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(this.Context, tempTable, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");
                }

                // Besides the three source columns, the reader below also reads FID, so this query
                // must return all four.
                StringBuilder querySB = CreateReserveSrcQuerySql(tempTable);
                {
                    //保存符合条件的FormId、InterId、EntryId
                    HashSet<string> hsBillKeys = new HashSet<string>();
                    //无来源需求的最大关联关系内码
                    List<long> maxLinkId = new List<long>();
                    {
                        if (querySB.Length > 0)
                        {
                            var itemTable = AppServiceContext.Utils.CreateReserveMemTable(tempTable);
                            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, querySB.ToString()))
                            {
                                string fromId;
                                string interId;
                                string entryId;
                                string key;
                                while (reader.Read())
                                {
                                    fromId = Convert.ToString(reader["fsrcformid"]);
                                    // A blank source form means the link has no upstream demand,
                                    // so its FID is kept instead of its source key being added to
                                    // itemTable.
                                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fromId))//补充没有上游需求的关联关系
                                    {
                                        // Convert.ToInt64 throws if FID is null or not numeric.
                                        maxLinkId.Add(Convert.ToInt64(reader["FID"]));
                                    }
                                    else
                                    {
                                        interId = Convert.ToString(reader["fsrcinterid"]);
                                        entryId = Convert.ToString(reader["fsrcentryid"]);
                                        key = string.Format(insertKey, fromId, interId, entryId);
                                        // Only rows with a source form reach here, and each triple
                                        // is added once.
                                        if (!hsBillKeys.Contains(key))
                                        {
                                            hsBillKeys.Add(key);
                                            row = itemTable.NewRow();
                                            row.BeginEdit();
                                            row["FFormId"] = fromId;
                                            row["FInterId"] = interId;
                                            row["FEntryId"] = entryId;
                                            row.EndEdit();
                                            itemTable.Rows.Add(row);
                                        }

                                    }
                                }
                            }
                            // If every first-query row had a blank source form, itemTable is empty
                            // and only ids from GetEmptySrcReserveLinkIds reach the result.
                            if (itemTable.Rows.Count > 0)
                            {
                                //清空InterId临时表数据
                                if (this.Context.DatabaseType == Kingdee.BOS.DatabaseType.MS_SQL_Server)
                                {
                                    //截断临时表速度比物理删除快
                                    AppServiceContext.DBService.Execute(this.Context, string.Format("TRUNCATE TABLE {0}", tempTable));
                                }
                                else
                                {
                                    // The temp table is emptied before the source keys are
                                    // inserted, so the second join sees only those keys.
                                    AppServiceContext.DBService.Execute(this.Context, string.Format("DELETE FROM {0}", tempTable));
                                }
                                //插入临时FormId、InterId临时表
                                Kingdee.BOS.App.Data.DBUtils.BulkInserts(this.Context, itemTable);
                                // The second query text replaces the first in the reused builder.
                                querySB.Clear();
                                //根据单行查询需求
                                querySB.AppendFormat("select  a.FId from {0} a ", TABLE_PLN_RESERVELINK);
                                querySB.AppendFormat(" inner join {0} b ", tempTable);
                                querySB.AppendLine(" on a.fsrcformid=b.FFormId");
                                querySB.AppendLine(" and a.fsrcinterid=b.FInterId");
                                querySB.AppendLine(" and a.fsrcentryid=b.FEntryId ;");
                                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, querySB.ToString()))
                                {
                                    while (reader.Read())
                                    {
                                        // Ids from the second join are gathered first; ids from
                                        // the no-source branch are appended after them.
                                        lstPks.Add(reader["FId"]);
                                    }

                                }
                            }
                        }
                        #region 补充没有上游需求的关联关系
                        // This step runs even when the second query was skipped, so links without
                        // a source bill are still returned.
                        if (!ListUtils.IsEmpty(maxLinkId))
                        {
                            // The list is replaced by whatever GetEmptySrcReserveLinkIds returns
                            // for the collected FIDs, and those ids are then added to lstPks.
                            maxLinkId = this.GetEmptySrcReserveLinkIds(maxLinkId);
                            maxLinkId.ForEach(x => lstPks.Add(x));
                        }
                        #endregion
                    }
                }
                // Here the drop is outside the query block but still inside the SessionScope,
                // after both id sources are done.
                DBUtils.DropSessionTemplateTable(this.Context, tempTable);
                #endregion
            }
            // isGetCache selects LoadWithCache over Load, as in GetAllRelationLink.
            if (isGetCache)
            {
                // Distinct runs over the combined id list, removing ids found by both the second
                // join and the no-source branch when they compare equal.
                results = AppServiceContext.ViewService.LoadWithCache(this.Context, lstPks.Distinct().ToArray(), linkBusinessInfo.GetDynamicObjectType(), true, null).ToArray();
            }
            else
            {
                results = AppServiceContext.ViewService.Load(this.Context, lstPks.Distinct().ToArray(), linkBusinessInfo.GetDynamicObjectType()).ToArray();
            }
            return results;
        }
        #endregion
    }
}
