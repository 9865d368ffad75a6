/*
 * Reads and writes VMI consumption data. It batch-updates consumed quantities on entry rows, maps
 * supplier and material ids between organizations through their shared master ids, loads purchase
 * price units, and collects the ids of VMI transfer and feed bills that are still unconsumed
 * within a finish-date window. Keys reach SQL in one of three ways: as a DataTable through
 * BatchSqlParam, as an integer-table parameter expanded by fn_StrSplit, or staged in a session
 * temp table. The two bill-id methods read unconsumed entry ids, load their business-flow links
 * into temp tables, join those links back to production or subcontract orders, and drop the link
 * tables before their SessionScope ends.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseService : IPurchaseService
    {
        /// <summary>
        /// Writes consumed totals back to purchase order entries. Every dictionary must hold
        /// ConsumesumQty, BaseConsumesumQty and EntryID keys. A missing key throws
        /// KeyNotFoundException while the table is filled, so no row is updated for that call.
        /// </summary>
        public void UpdatePurOrderBill(Context ctx, List<Dictionary<string, object>> args)
        {
            // These column names are the source names used by the set and where expressions below,
            // so renaming one means renaming it there too.
            DataTable tb = new DataTable();
            tb.Columns.Add("FCONSUMESUMQTY");
            tb.Columns.Add("FBASECONSUMESUMQTY");
            tb.Columns.Add("FEntryID");
            foreach (var item in args)
            {
                DataRow row = tb.NewRow();
                row["FCONSUMESUMQTY"] = item["ConsumesumQty"];
                row["FBASECONSUMESUMQTY"] = item["BaseConsumesumQty"];
                row["FEntryID"] = item["EntryID"];
                tb.Rows.Add(row);
            }

            // Columns were added without a type, so values are held as strings. The KDDbType given
            // for each expression converts them to Decimal or Int64 in the single batched update
            // matched on FEntryID.
            BatchSqlParam sqlpara = new BatchSqlParam("t_PUR_POOrderEntry", tb);
            sqlpara.AddSetExpression("FCONSUMESUMQTY", KDDbType.Decimal, "FCONSUMESUMQTY");
            sqlpara.AddSetExpression("FBASECONSUMESUMQTY", KDDbType.Decimal, "FBASECONSUMESUMQTY");
            sqlpara.AddWhereExpression("FEntryID", KDDbType.Int64, "FEntryID");
            DBUtils.BatchUpdate(ctx, sqlpara);
        }

        /// <summary>
        /// Same row building as UpdatePurOrderBill, but the caller picks the table. That table must
        /// have FCONSUMESUMQTY, FBASECONSUMESUMQTY and FEntryID columns.
        /// </summary>
        public void UpdateConsumeQty(Context ctx, List<Dictionary<string, object>> args, String updateTable)
        {
            DataTable tb = new DataTable();
            tb.Columns.Add("FCONSUMESUMQTY");
            tb.Columns.Add("FBASECONSUMESUMQTY");
            tb.Columns.Add("FEntryID");
            foreach (var item in args)
            {
                DataRow row = tb.NewRow();
                row["FCONSUMESUMQTY"] = item["ConsumesumQty"];
                row["FBASECONSUMESUMQTY"] = item["BaseConsumesumQty"];
                row["FEntryID"] = item["EntryID"];
                tb.Rows.Add(row);
            }

            BatchSqlParam sqlpara = new BatchSqlParam(updateTable, tb);
            sqlpara.AddSetExpression("FCONSUMESUMQTY", KDDbType.Decimal, "FCONSUMESUMQTY");
            sqlpara.AddSetExpression("FBASECONSUMESUMQTY", KDDbType.Decimal, "FBASECONSUMESUMQTY");
            sqlpara.AddWhereExpression("FEntryID", KDDbType.Int64, "FEntryID");
            DBUtils.BatchUpdate(ctx, sqlpara);
        }

        /// <summary>
        /// Returns entry id, number and localized data value for the entries of one assistant-data
        /// group, selected by a fixed FID. Because the locale filter sits in WHERE on the
        /// left-joined text table, entries with no text in localeId are left out.
        /// </summary>
        public DynamicObjectCollection GetMulAssistantForVmiMaterialConsumeBill(Context ctx, int localeId)
        {
            string sql = @" select a.fentryid,a.fnumber,b.fdatavalue from T_BAS_ASSISTANTDATAENTRY a
 left join T_BAS_ASSISTANTDATAENTRY_l b on a.fentryid = b.fentryid
 WHERE FID = '0050569402c18a4311e328b2bf25d6dc' and b.flocaleid = @localeId ";


            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new SqlParam("@localeId", DbType.Int32, localeId));
        }

        /// <summary>
        /// 获取物料ID
        /// </summary>
        public DynamicObject GetMaterialId(Context ctx, long mainOrgId, long materialId)
        {
            List<SqlParam> lstSqlParm = new List<SqlParam>();
            // Self-join on fmasterid maps a material in any organization to the copy of the same
            // master material used by mainOrgId. The only column returned is that copy's
            // fmaterialid.
            string strSql = @" select b.fmaterialid  from t_BD_material a  left join t_BD_material b on a.fmasterid = b.fmasterid  where b.Fuseorgid = @useorgid and a.fmaterialid=@materialid";
            lstSqlParm.Add(new SqlParam("@useorgid", KDDbType.Int64, mainOrgId));
            lstSqlParm.Add(new SqlParam("@materialid", KDDbType.Int64, materialId));


            DynamicObjectCollection mutilPurPriceList = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, lstSqlParm.ToArray());
            // No match gives null. With several matches, the first row in the order the database
            // returns is used.
            if (mutilPurPriceList == null || mutilPurPriceList.Count() == 0)
            {
                return null;
            }

            return mutilPurPriceList.FirstOrDefault();
        }
        /// <summary>
        /// 获取供应商
        /// </summary>
        public DynamicObjectCollection GetSupplierMastIdList(Context ctx, long purchaseOrgId, long[] supplierIdLongList)
        {
            // Null or empty input returns null without a query.
            if (supplierIdLongList == null || supplierIdLongList.Length == 0)
            {
                return null;
            }

            // If suppliers are shared across organizations, ids are matched as given with no
            // organization filter. Otherwise only rows used by purchaseOrgId are returned.
            var isShareOrgSupplier = CommonService.IsBaseDataShare(ctx, "BD_Supplier");
            string strSql = null;
            List<SqlParam> lstSqlParm = new List<SqlParam>();
            if (isShareOrgSupplier)
            {
                // The array length fills the cardinality hint so the optimizer can estimate the
                // size of the rows fn_StrSplit expands from @FID.
                strSql = string.Format(" select distinct a.Fmasterid, a.Fuseorgid,a.Fsupplierid from t_BD_Supplier a where exists (select /*+ cardinality(b {0})*/1 from TABLE(fn_StrSplit(@FID,',',1)) b where b.FID = a.fsupplierid )", supplierIdLongList.Length);
            }
            else
            {
                strSql = string.Format(" select distinct a.Fmasterid, a.Fuseorgid,a.Fsupplierid from t_BD_Supplier a where a.Fuseorgid = @Fuseorgid and exists (select /*+ cardinality(b {0})*/1 from TABLE(fn_StrSplit(@FID,',',1)) b where b.FID = a.fsupplierid )", supplierIdLongList.Length);
                lstSqlParm.Add(new SqlParam("@Fuseorgid", KDDbType.Int64, purchaseOrgId));
            }

            // @FID is added last in both branches. The non-shared SQL also needs @Fuseorgid, which
            // was added above.
            lstSqlParm.Add(new SqlParam("@FID", KDDbType.udt_inttable, supplierIdLongList));

            return DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, lstSqlParm.ToArray());
        }

        /// <summary>
        /// 获取供应商
        /// </summary>
        public DynamicObjectCollection GetSupplierMastIdList(Context ctx, long purchaseOrgId, String[] args)
        {
            // Each element is "useOrgId#supplierId": index 0 is read as the using organization and
            // index 1 as the supplier. An element with no '#' throws IndexOutOfRangeException at
            // array[1].
            if (args == null || args.Length == 0)
            {
                return null;
            }

            DynamicObjectCollection resultList = null;
            var isShareOrgSupplier = CommonService.IsBaseDataShare(ctx, "BD_Supplier");
            if (isShareOrgSupplier)
            {
                // Shared mode: for "100#2001" the row holds only f1 = 2001, and the organization
                // part is ignored.
                DataTable dtlst = new DataTable();
                dtlst.Columns.Add("f1");
                foreach (var table in args)
                {
                    var array = table.Split(new char[] { '#' });
                    DataRow row = dtlst.NewRow();
                    row[0] = array[1];
                    dtlst.Rows.Add(row);
                }

                BatchSqlParam sqlDataParam = new BatchSqlParam("t_BD_Supplier", dtlst);
                sqlDataParam.AddWhereExpression("f1", KDDbType.Int64, "Fsupplierid");
                // Fsupplierid is aliased Pursupplierid so callers read the same column name that
                // the non-shared branch returns.
                resultList = DBUtils.ExecuteDynamicObject(ctx, sqlDataParam, " Fuseorgid, Fmasterid , Fsupplierid as Pursupplierid ");
            }
            else
            {
                // Non-shared mode: for "100#2001" the row becomes useorgId = 100, supplierId =
                // 2001, purchaseOrgId = the argument.
                DataTable dtlst = new DataTable();
                dtlst.Columns.Add("useorgId");
                dtlst.Columns.Add("supplierId");
                dtlst.Columns.Add("purchaseOrgId");
                foreach (var table in args)
                {
                    var array = table.Split(new char[] { '#' });
                    DataRow row = dtlst.NewRow();
                    row[0] = array[0];
                    row[1] = array[1];
                    row[2] = purchaseOrgId;
                    dtlst.Rows.Add(row);
                }

                // Alias a is the consuming organization's supplier. b is the copy with the same
                // master id, and the where expression on b.fuseorgid limits it to the purchasing
                // organization. Suppliers with no copy there yield no row.
                BatchSqlParam sqlDataParam = new BatchSqlParam("t_BD_Supplier", dtlst);
                sqlDataParam.TableAliases = "a";
                sqlDataParam.AddJoinExpression(" left join t_BD_Supplier b on a.fmasterid = b.fmasterid ");
                sqlDataParam.AddWhereExpression("useorgId", KDDbType.Int64, "Fuseorgid", "a");
                sqlDataParam.AddWhereExpression("supplierId", KDDbType.Int64, "Fsupplierid", "a");
                sqlDataParam.AddWhereExpression("purchaseOrgId", KDDbType.Int64, "fuseorgid", "b");
                resultList = DBUtils.ExecuteDynamicObject(ctx, sqlDataParam, " distinct a.Fuseorgid as ComsunOrgId, a.Fmasterid, a.Fsupplierid as ComsunSupplierid  ,b.Fsupplierid as Pursupplierid ");
            }

            return resultList;
        }

        /// <summary>
        /// Maps "consumeOrgId#materialId" pairs to the same master material's copy in
        /// purchaseOrgId. The pairs are staged in a session temp table and joined rather than sent
        /// as a batch parameter.
        /// </summary>
        public DynamicObjectCollection GetMaterialMastIdList(Context ctx, long purchaseOrgId, String[] args)
        {
            if (args == null || args.Length == 0)
            {
                return null;
            }

            // SessionScope keeps the temp table and the queries below on one database session.
            using (SessionScope sp = new SessionScope())
            {
                // The call returns the real temp table name. That name must be used in place of
                // the requested one in every later statement.
                string tmpPurVmiMListTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_PUR_VMIMATERIALFILTER", @"(
                                   FCOMSUMORGID         int                  not null default 0,
                                   FCOMSUMMATERIALID    int                  not null default 0,
                                   PURORGID             int                  not null default 0
                                )");

                // One parameterized insert per pair, run together in a single ExecuteBatch.
                string strInsertItemSql = "insert into " + tmpPurVmiMListTableName + " (FCOMSUMORGID,FCOMSUMMATERIALID,PURORGID) values (@FCOMSUMORGID,@FCOMSUMMATERIALID,@PURORGID);";
                List<SqlObject> lstInsertSqlObject = new List<SqlObject>();
                foreach (var table in args)
                {
                    var array = table.Split(new char[] { '#' });
                    var lstSqlParm = new List<SqlParam>() {
                        new SqlParam("@FCOMSUMORGID", DbType.Int64, array[0]),
                        new SqlParam("@FCOMSUMMATERIALID", DbType.Int64, array[1]),
                        new SqlParam("@PURORGID", DbType.Int64, purchaseOrgId)
                    };
                    SqlObject mpl = new SqlObject(strInsertItemSql, lstSqlParm);
                    lstInsertSqlObject.Add(mpl);
                }

                DBUtils.ExecuteBatch(ctx, lstInsertSqlObject);

                // The staged row count is read back only to fill the cardinality hint.
                var insertCount = DBUtils.ExecuteScalar<long>(ctx, string.Format("SELECT COUNT(1) FROM {0}", tmpPurVmiMListTableName), 0L);

                // a is the material row in the consuming organization, and b is its master copy in
                // the purchasing organization. Rows return as COMSUMMATERIALID / PURMATERIALID
                // pairs with their organizations.
                string strSql = @" select /*+ cardinality(tm {1})*/ a.FMASTERID, a.FUSEORGID as COMSUMORGID,b.fuseorgid as PURORGID ,a.FMATERIALID as COMSUMMATERIALID ,b.FMATERIALID as PURMATERIALID
from T_BD_MATERIAL a left join T_BD_MATERIAL b on a.fmasterid=b.fmasterid
inner join {0} tm on a.FUSEORGID = tm.FCOMSUMORGID and a.FMATERIALID = tm.FCOMSUMMATERIALID and b.fuseorgid = tm.PURORGID  ";
                // {0} is the temp table name and {1} the row count. For 3 staged pairs the hint
                // reads cardinality(tm 3).
                strSql = string.Format(strSql, tmpPurVmiMListTableName, insertCount);

                return DBUtils.ExecuteDynamicObject(ctx, strSql);
            }
        }

        /// <summary>
        /// Returns the purchase price unit for each material used by purchaseOrgId. The inner joins
        /// leave out materials with no purchase record.
        /// </summary>
        public DynamicObjectCollection GetMtrlPurPriceIdList(Context ctx, long purchaseOrgId, long[] lstMaterialIds)
        {
            if (lstMaterialIds == null || lstMaterialIds.Length == 0)
            {
                return null;
            }

            // Duplicates are removed before counting and before sending. For ids [5, 5, 7] the
            // hint is 2 and @FID carries {5, 7}.
            var strSql = string.Format(@" select a.fmaterialid as MATERIALID ,b.fpurchasepriceunitid as PURCHASEPRICEUNITID
                            from T_BD_MATERIAL a 
                            inner join T_BD_MATERIALPURCHASE b on a.fmaterialid=b.fmaterialid
                            inner join (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID,',',1)) tmp ) c on a.fmaterialid=c.fid 
                            where a.fuseorgid= @purchaseorgid ", lstMaterialIds.Distinct().Count());


            List<SqlParam> lstSqlParm = new List<SqlParam>();
            lstSqlParm.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstMaterialIds.Distinct().ToArray()));
            lstSqlParm.Add(new SqlParam("@purchaseorgid", KDDbType.Int64, purchaseOrgId));

            return DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, lstSqlParm.ToArray());
        }

        /// <summary>
        /// Returns the comma-joined FIDs of VMI transfer-in bills that are still unconsumed and
        /// linked to finished production or subcontract orders. The result is an empty string when
        /// nothing matches.
        /// </summary>
        public string GetTransferDirectRelatedToOrderIdList(Context ctx, DateTime[] dateTimes, String[] proConditions)
        {
            // SqlDateTime.MinValue is used because SQL datetime cannot hold DateTime.MinValue.
            // When dateTimes is non-empty it must have two elements: a begin date and an end date.
            DateTime beginDate = SqlDateTime.MinValue.Value;
            DateTime endDate = DateTime.MaxValue;
            if (dateTimes != null && dateTimes.Length > 0)
            {
                beginDate = dateTimes[0];
                endDate = dateTimes[1];
            }

            var result = new List<string>();
            using (SessionScope sp = new SessionScope())
            {
                // Selects VMI transfer-in entries whose consumed flag is '0'. Only these entries
                // have their flow links loaded below.
                string strTransferSql = @"SELECT T1.FEntryID
                                FROM T_STK_STKTRANSFERINENTRY T1
                                INNER JOIN T_STK_STKTRANSFERIN T2 ON T2.FID = T1.FID 
                                INNER JOIN T_STK_STKTRANSFERINENTRY_T T3 ON T3.FENTRYID = T1.FENTRYID 
                                WHERE T3.FIsConsumeSum='0' and T2.FBIZTYPE='VMI' ";
                var entryIds = GetEntryIds(ctx, strTransferSql);
                // Loads the business-flow instances and history for those entries into session
                // temp tables. qryResult gives the temp table names.
                var args = new ReadInstDatasWithHisArgs("STK_TransferDirect", "FBillEntry", entryIds.ToArray());
                var service = ServiceHelper.GetService<IBusinessFlowDataService>();
                var qryResult = service.LoadInstDatasWithHis(ctx, args);

                StringBuilder builder = new StringBuilder();
                builder.AppendLine(" select distinct t6.fid ");
                builder.AppendLine(" from T_PRD_MO T ");
                builder.AppendLine(" inner join T_PRD_MOENTRY_A T1 on t1.fid=t.fid  ");
                builder.AppendLine(" inner join T_PRD_MOENTRY t2 on  t2.fid=t.fid  ");
                builder.AppendLine(" inner join t_bd_material tm on tm.fmaterialid=t2.fmaterialid");
                builder.AppendLine(" inner join T_PRD_PPBOM t3 on t3.FMOEntryID=t2.fentryid ");
                builder.AppendLine(" inner join T_PRD_PPBOMENTRY t4 on t4.fid=t3.fid ");
                // The link table ties PPBOM entries (source) to transfer-in entries (target,
                // stored as 'T_STK_STKTRANSFERINENTRY1'). This connects production orders to the
                // transfer bills.
                builder.AppendLine(string.Format(" inner join  {0} tb on tb.fsid=t4.fentryid  ", qryResult.TmpTableEntry));
                builder.AppendLine(" and tb.fttablename='T_STK_STKTRANSFERINENTRY1' and tb.fstablename='T_PRD_PPBOMENTRY' ");
                builder.AppendLine(" inner join T_STK_STKTRANSFERINENTRY t5 on t5.fentryid=tb.ftid ");
                builder.AppendLine(" inner join T_STK_STKTRANSFERIN t6 on t5.fid=t6.fid ");
                builder.AppendLine(" inner join T_STK_STKTRANSFERINENTRY_t t7 on t7.fentryid=t5.fentryid ");
                builder.AppendLine(" where t1.fstatus='5' and t7.FIsConsumeSum='0' and t6.FBIZTYPE='VMI' ");
                // Dates are written as invariant-culture literals. Both ends of the finish-date
                // range are inclusive.
                builder.AppendLine(string.Format(CultureInfo.InvariantCulture, " and  ( {0} >= convert(DATETIME, '{1:yyyy-MM-dd HH:mm:ss}')) and ({0} <= convert(DateTime, '{2:yyyy-MM-dd HH:mm:ss}') ) "
                    , "t1.FFINISHDATE", beginDate, endDate));
                // Elements 0-1 go with material number in both queries, 2-3 with the production
                // order bill number here, and 4-5 with the subcontract request bill number below.
                // A non-empty array needs at least six elements.
                if (proConditions != null && proConditions.Length > 0)
                {
                    AppendCondition(builder, proConditions[0], proConditions[1], "tm", "fnumber");
                    AppendCondition(builder, proConditions[2], proConditions[3], "t", "fbillno");
                }

                // Same chain for subcontract requests: request entry, then subcontract PPBOM
                // entry, then linked transfer-in entry.
                StringBuilder subReqBuilder = new StringBuilder();
                subReqBuilder.AppendLine(" select distinct t6.fid ");
                subReqBuilder.AppendLine(" from T_SUB_REQORDER T ");
                subReqBuilder.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY T1 ON t1.fid = t.fid ");
                subReqBuilder.AppendLine(" inner join t_bd_material tm on tm.fmaterialid=t1.fmaterialid");
                subReqBuilder.AppendLine(" INNER JOIN T_SUB_PPBOM  T3 ON t3.FSubReqEntryId = t1.fentryid ");
                subReqBuilder.AppendLine(" INNER JOIN T_SUB_PPBOMENTRY T4 ON t4.fid = t3.fid ");
                subReqBuilder.AppendLine(string.Format(" inner join  {0} tb on tb.fsid=t4.fentryid  ", qryResult.TmpTableEntry));
                subReqBuilder.AppendLine(" and tb.fttablename='T_STK_STKTRANSFERINENTRY1' and tb.fstablename='T_SUB_PPBOMENTRY' ");
                subReqBuilder.AppendLine(" inner join T_STK_STKTRANSFERINENTRY t5 on t5.fentryid=tb.ftid ");
                subReqBuilder.AppendLine(" inner join T_STK_STKTRANSFERIN t6 on t5.fid=t6.fid ");
                subReqBuilder.AppendLine(" inner join T_STK_STKTRANSFERINENTRY_t t7 on t7.fentryid=t5.fentryid ");
                subReqBuilder.AppendLine(" where t1.fstatus='5' and t7.FIsConsumeSum='0' and t6.FBIZTYPE='VMI' ");
                subReqBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, " and  ( {0} >= convert(DATETIME, '{1:yyyy-MM-dd HH:mm:ss}')) and ({0} <= convert(DateTime, '{2:yyyy-MM-dd HH:mm:ss}') ) "
                   , "t1.FFINISHDATE", beginDate, endDate));
                if (proConditions != null && proConditions.Length > 0)
                {
                    AppendCondition(subReqBuilder, proConditions[0], proConditions[1], "tm", "fnumber");
                    AppendCondition(subReqBuilder, proConditions[4], proConditions[5], "t", "fbillno");
                }

                // UNION ALL keeps duplicates, so a FID reached through both branches appears twice
                // in the result.
                var sql = builder.ToString() + " union all " + subReqBuilder.ToString();
                DynamicObjectCollection resultList = DBUtils.ExecuteDynamicObject(ctx, sql);
                foreach (var item in resultList)
                {
                    result.Add(Convert.ToString(item["FID"]));
                }

                // All four link temp tables are dropped inside the scope once the query is done.
                DBUtils.DropSessionTemplateTable(ctx, qryResult.TmpTableMasterIds);
                DBUtils.DropSessionTemplateTable(ctx, qryResult.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, qryResult.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, qryResult.TmpTableAmount);
            }

            return String.Join(",", result);
        }

        /// <summary>
        /// Reads the first column of every row as Int64. The reader is disposed before the list is
        /// returned.
        /// </summary>
        private List<long> GetEntryIds(Context ctx, string strSql)
        {
            List<long> entryIds = new List<long>();
            using (var reader = DBUtils.ExecuteReader(ctx, strSql))
            {
                while (reader.Read())
                {
                    entryIds.Add(Convert.ToInt64(reader[0]));
                }
            }
            return entryIds;
        }

        /// <summary>
        /// Returns the comma-joined FIDs of VMI subcontract feed bills whose consumed flag is '0'
        /// and that trace back to finished subcontract requests in the date range.
        /// </summary>
        public string GetSubFeedMtrlIdList(Context ctx, DateTime[] dateTimes, String[] proConditions)
        {
            DateTime beginDate = SqlDateTime.MinValue.Value;
            DateTime endDate = DateTime.MaxValue;
            if (dateTimes != null && dateTimes.Length > 0)
            {
                beginDate = dateTimes[0];
                endDate = dateTimes[1];
            }

            var result = new List<string>();
            using (SessionScope sp = new SessionScope())
            {
                // Unconsumed entries of VMI feed bills, which are the entries whose links are
                // loaded.
                string strTransferSql = @"SELECT T1.FENTRYID
                                FROM T_SUB_FEEDMTRLENTRY T1
                                INNER JOIN T_SUB_FEEDMTRLENTRY_Q T2 ON T1.FENTRYID = T2.FENTRYID
                                INNER JOIN T_SUB_FEEDMTRL T3 ON T3.FID = T1.FID 
                                WHERE T2.FConsome='0' AND T3.FVmiBusiness=1 ";
                var entryIds = GetEntryIds(ctx, strTransferSql);
                var args = new ReadInstDatasWithHisArgs("SUB_FEEDMTRL", "FEntity", entryIds.ToArray());
                var service = ServiceHelper.GetService<IBusinessFlowDataService>();
                var qryResult = service.LoadInstDatasWithHis(ctx, args);

                // tb picks the flow row whose target is a PPBOM entry and that is the instance's
                // first node. tb2 picks a row in the same instance that targets a feed entry, so
                // each feed bill is tied to the PPBOM that started its flow.
                var strSql = string.Format(@" select  distinct t7.fid
                            from T_SUB_REQORDER T
                            INNER JOIN T_SUB_REQORDERENTRY T1 ON t1.fid = t.fid
                            INNER JOIN T_SUB_PPBOM  T3 ON t3.FSubReqEntryId = t1.fentryid
                            INNER JOIN T_SUB_PPBOMENTRY T4 ON t4.fid = t3.fid
                            inner join t_bd_material tm on tm.fmaterialid=t4.fmaterialid
                            inner join  {0} tb on tb.ftid=t4.fentryid
                            inner join {0} tb2 on tb.finstanceid = tb2.finstanceid
                            inner join T_SUB_FEEDMTRLENTRY t5 on tb2.ftid = t5.fentryid
                            inner join T_SUB_FEEDMTRLENTRY_Q t6 on t5.fentryid = t6.fentryid 
                            inner join T_SUB_FEEDMTRL t7 on t5.fid = t7.fid
                            where tb.fttablename = 'T_SUB_PPBOMENTRY' and tb.ffirstnode = 1
                            and tb2.fttablename = 'T_SUB_FEEDMTRLENTRY' 
                            and t1.fstatus=5 and t6.FConsome='0' and t7.FVmiBusiness=1 ", qryResult.TmpTableEntry);
                StringBuilder builder = new StringBuilder();
                builder.Append(strSql);
                builder.AppendLine(string.Format(CultureInfo.InvariantCulture, " and  ( {0} >= convert(DATETIME, '{1:yyyy-MM-dd HH:mm:ss}')) and ({0} <= convert(DateTime, '{2:yyyy-MM-dd HH:mm:ss}') ) "
                   , "t1.FFINISHDATE", beginDate, endDate));
                // Only elements 0-3 are read here: material number and subcontract request bill
                // number.
                if (proConditions != null && proConditions.Length > 0)
                {
                    AppendCondition(builder, proConditions[0], proConditions[1], "tm", "fnumber");
                    AppendCondition(builder, proConditions[2], proConditions[3], "t", "fbillno");
                }
                DynamicObjectCollection resultList = DBUtils.ExecuteDynamicObject(ctx, builder.ToString());
                foreach (var item in resultList)
                {
                    result.Add(Convert.ToString(item["FID"]));
                }

                // The link temp tables are dropped before the scope ends, as in the transfer
                // variant.
                DBUtils.DropSessionTemplateTable(ctx, qryResult.TmpTableMasterIds);
                DBUtils.DropSessionTemplateTable(ctx, qryResult.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, qryResult.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, qryResult.TmpTableAmount);
            }

            return String.Join(",", result);
        }
    }
}
