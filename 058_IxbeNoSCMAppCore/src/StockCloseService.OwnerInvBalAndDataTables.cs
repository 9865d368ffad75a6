/*
 * Prepares owner-level opening stock data for stock closing, reads backup and data-volume
 * information per stock organization, and dispatches backup, restore or delete of the stock data
 * tables. InitOwnerInvBalTmpTable fills a session table with one row per owner and stock
 * organization, holding a start date and the latest stock close date up to a cut-off.
 * CheckStartDateForOwnersStockOrg, FillOwnerPreDataFromInvBal and GetOwnerOrgDateInfo each read
 * that table's columns by name. STKDataTableOperate creates a session table of organizations and
 * dates, runs the matching delete, backup or restore step, updates the last-backup record when any
 * organization was processed, and drops the session table before returning the shared result list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core;
using IxbeNo.SCM.Common.BusinessEntity;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Utils;
using Kingdee.BOS.Core.Const;

namespace IxbeNo.SCM.App.Core
{
    public partial class StockCloseService : IStockCloseService
    {
        /// <summary>
        /// Builds a table whose columns come from GetCloseInvBalTmpSql and adds indexes on
        /// FMATERIALID and FCOMBINEID. The CREATE TABLE must stay first in the batch, because both
        /// CREATE INDEX statements need the table to exist.
        /// </summary>
        private void BuildInvBalTmpTable(Context ctx, string tempTableName)
        {
            string strSql = string.Format(" CREATE TABLE {0} {1} ", tempTableName, GetCloseInvBalTmpSql(ctx));
            List<string> lstSQL = new List<string>();
            lstSQL.Add(strSql);
            Guid newID = Guid.NewGuid();
            // The "N" format gives 32 hex digits with no hyphens. The first 22 form a random
            // suffix, so index names from repeated calls or different tables do not clash.
            string cuid = newID.ToString("N").Substring(0, 22);
            strSql = string.Format(" CREATE INDEX IDX_MAT{0} ON {1} ({2}) ", cuid, tempTableName, "FMATERIALID");
            lstSQL.Add(strSql);
            newID = Guid.NewGuid();
            cuid = newID.ToString("N").Substring(0, 22);
            strSql = string.Format(" CREATE INDEX IDX_CID{0} ON {1} ({2}) ", cuid, tempTableName, "FCOMBINEID");
            lstSQL.Add(strSql);

            // 避免在事务中中创建全局临时表，进行事务隔离
            using (KDTransactionScope tran = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                // Runs the three statements in list order as one batch with a 120-second timeout.
                // It runs inside the suppressing scope, so it is not part of any caller's
                // transaction.
                DBUtils.ExecuteBatchWithTime(ctx, lstSQL, lstSQL.Count, 120);
                tran.Complete();
            }
        }

        /// <summary>
        /// 按业务范围初始化OwnerId的初始化日
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="owners"></param>
        /// <param name="endDate"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private int InitOwnerInvBalTmpTable(Context ctx, List<OwnerRelateStockOrg> owners, DateTime endDate, out string tableName)
        {
            // Creates a session table of owner and stock organization pairs and fills it. The
            // start date is one day before each stock organization's enable date, and the close
            // date is the latest STK close at or before endDate. Returns the number of rows
            // inserted.
            StringBuilder strSql = new StringBuilder();
            List<long> allStockOrgs = new List<long>();
            int rowCount = 0;
            // Both date columns are nullable on purpose. A NULL start date is what
            // CheckStartDateForOwnersStockOrg reports, and a NULL close date makes the
            // organization fall back to its start date in GetOwnerOrgDateInfo.
            string sessTplSql = "(FOWNERORGID INT NOT NULL DEFAULT(0), \r\n" +
                              "                              FSTOCKORGID INT NOT NULL DEFAULT(0),\r\n" +
                              "                              FSTARTDATE DATETIME NULL,\r\n" +
                              "                              FSTKCLOSEDATE DATETIME NULL)";
            // CreateSessionTemplateTable returns the real table name. That name goes back through
            // the out parameter and also names the DataTable below, so BulkInserts writes into
            // this table.
            tableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_DATEOWNERBALORGINFO", sessTplSql);

            // Collects distinct stock organization ids across all owners, so enable dates are
            // fetched in one batch call. Non-positive ids are not filtered here; they are skipped
            // only when rows are built.
            foreach (OwnerRelateStockOrg it in owners)
            {
                foreach (long org in it.StockOrgIds)
                {
                    if (!allStockOrgs.Contains(org))
                    {
                        allStockOrgs.Add(org);
                    }
                }
            }
            // 为业务范围每个OwnerID初始化启用日，结账日
            StartStockService stockSvc = new StartStockService();
            // The returned dictionary is keyed by the organization id as a string, as the
            // TryGetValue call below shows. It may be null, which the loop guards against.
            Dictionary<string, object> batchStockDates = stockSvc.GetBatchStockDate(ctx, allStockOrgs);
            DataTable tempDt = new DataTable(tableName);
            tempDt.Columns.Add(new DataColumn { ColumnName = "FOWNERORGID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
            tempDt.Columns.Add(new DataColumn { ColumnName = "FSTOCKORGID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
            tempDt.Columns.Add(new DataColumn { ColumnName = "FSTARTDATE", DataType = typeof(DateTime), AllowDBNull = true });
            tempDt.Columns.Add(new DataColumn { ColumnName = "FSTKCLOSEDATE", DataType = typeof(DateTime), AllowDBNull = true });
            // TryGetValue resets this to null when the key is missing, so one organization's date
            // is never carried into the next row. When the dictionary is null it stays null, and
            // no row gets a start date.
            object objStockDate = null;
            foreach (OwnerRelateStockOrg it in owners)
            {
                foreach (long org in it.StockOrgIds)
                {
                    // Ids of zero or below produce no row.
                    if (org <= 0)
                    {
                        continue;
                    }
                    if (batchStockDates != null)
                    {
                        batchStockDates.TryGetValue(org.ToString(), out objStockDate);
                    }
                    DataRow newRow = tempDt.NewRow();
                    newRow["FOWNERORGID"] = it.OwnerOrgId;
                    newRow["FSTOCKORGID"] = org;
                    // Example: a stock organization enabled on day D gets FSTARTDATE D-1. With no
                    // date found the column stays DBNull, and the organization is later reported
                    // as lacking an enable date.
                    if (objStockDate != null)
                    {
                        // 前初始化到的日期
                        newRow["FSTARTDATE"] = Convert.ToDateTime(objStockDate).AddDays(-1);
                    }
                    tempDt.Rows.Add(newRow);
                }
            }
            // The same owner and organization pair listed twice produces two rows. A count of zero
            // skips both the bulk insert and the close-date update.
            rowCount = tempDt.Rows.Count;
            if (rowCount > 0)
            {
                DBUtils.BulkInserts(ctx, tempDt);
                strSql.Clear();
                // A correlated UPDATE sets each row's FSTKCLOSEDATE to the latest STK close date,
                // at or before endDate, of that row's stock organization. Example: closes on days
                // 10, 20 and 30 with endDate day 25 give day 20. An organization with no such
                // close gets NULL.
                strSql.AppendFormat("UPDATE {0} SET (FSTKCLOSEDATE) = (SELECT T1.FCLOSEDATE FROM ", tableName);
                // 累计出最近的结账日期（库存：倒推+期初）
                strSql.AppendFormat("  (SELECT MAX(FCLOSEDATE) AS FCLOSEDATE,FORGID FROM {0} WHERE FCATEGORY = 'STK' AND FCLOSEDATE <= @EndDate  GROUP BY FORGID) T1 ", "T_STK_CLOSEPROFILE");
                strSql.AppendFormat(" WHERE FSTOCKORGID = T1.FORGID)");
                List<SqlParam> paramList = new List<SqlParam>();
                paramList.Add(new SqlParam("@EndDate", KDDbType.DateTime, endDate));
                DBUtils.ExecuteWithTime(ctx, strSql.ToString(), paramList, 120);
            }
            return rowCount;
        }

        /// <summary>
        /// Lists session-table rows whose FSTARTDATE is NULL, together with the stock
        /// organization's number and its name in the user's locale. For each row it marks the
        /// matching result entry failed and appends an error of type 2 naming that organization.
        /// One owner with several such organizations collects one message per organization.
        /// </summary>
        private void CheckStartDateForOwnersStockOrg(Context ctx, string tmpTableName, List<StockOrgOperateResult> ret)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("SELECT T0.FOWNERORGID, T0.FSTOCKORGID,T1.FNUMBER,T2.FNAME FROM {0} T0 ", tmpTableName);
            strSql.AppendFormat(" INNER JOIN {0} T1 ON T0.FSTOCKORGID = T1.FORGID\n ", "T_ORG_ORGANIZATIONS");
            // LEFT JOIN keeps an organization that has no name in the user's locale. In that case
            // the message below uses an empty string for the name.
            strSql.AppendFormat("LEFT JOIN {0} T2 ON T1.FORGID = T2.FORGID AND T2.FLOCALEID = @LocaleID\n", "T_ORG_ORGANIZATIONS_L");
            strSql.AppendLine(" WHERE T0.FSTARTDATE IS NULL ");
            StockOrgOperateResult opOrgInfo = null;
            // 找出初始化日期为空的库存组织
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql.ToString(), new SqlParam("@LocaleID", DbType.Int32, ctx.UserLocale.LCID)))
            {
                while (reader.Read())
                {
                    // The result entry is matched by comparing its StockOrgID with the row's
                    // FOWNERORGID, so here the result list is keyed by owner organization id. Rows
                    // with no matching entry are silently ignored.
                    opOrgInfo = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(reader["FOWNERORGID"]));
                    if (opOrgInfo != null)
                    {
                        opOrgInfo.OperateSuccess = false;
                        opOrgInfo.ErrInfo.Add(new OperateErrorInfo
                        {
                            ErrType = 2,
                            ErrObjType = "",
                            ErrObjKeyField = "",
                            ErrObjKeyID = "",
                            ErrMsg = string.Format(ResManager.LoadKDString("库存组织{0}{1}还未设置启用日期！", "004001030001903", SubSystemType.SCM), reader["FNUMBER"], (reader["FNAME"] is DBNull) ? "" : reader["FNAME"])
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 从账存表获取当日的期初数存入预处理表中
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpDataTableName"></param>
        /// <param name="endDate"></param>
        /// <param name="tempTableName"></param>
        private void FillOwnerPreDataFromInvBal(Context ctx, string tmpDataTableName, DateTime endDate, string tempTableName)
        {
            // Copies closing balances into the pre-processing table as opening balances. Only
            // balance rows of type 0 are copied, with owner type BD_OwnerOrg, an owner equal to
            // the row's owner, and a balance date equal to the stock organization's latest close
            // date. Organizations with a NULL close date match nothing and add no rows.
            StringBuilder strSql = new StringBuilder();

            strSql.AppendFormat("INSERT INTO {0} (", tmpDataTableName);
            strSql.Append("FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,");
            strSql.Append("FSTOCKLOCID,FMATERIALID,FBOMID,FAUXPROPID,FMTONO,FPROJECTNO,");
            strSql.Append("FBASEUNITID,FSECUNITID,FSTOCKSTATUSID,FLOT,FPRODUCEDATE,FEXPIRYDATE,");
            strSql.AppendLine("FBASEBEGQTY,FSECBEGQTY)");

            // 查库存组织的单据范围内的账存
            strSql.Append(" SELECT T1.FSTOCKORGID,T1.FOWNERTYPEID,T1.FOWNERID,T1.FKEEPERTYPEID,T1.FKEEPERID,T1.FSTOCKID,");
            strSql.Append("T1.FSTOCKLOCID,T1.FMATERIALID,T1.FBOMID,T1.FAUXPROPID,T1.FMTONO,T1.FPROJECTNO,");
            strSql.Append("T1.FBASEUNITID,T1.FSECUNITID,T1.FSTOCKSTATUSID,T1.FLOT,T1.FPRODUCEDATE,T1.FEXPIRYDATE,");
            // The balance's end quantities fill FBASEBEGQTY and FSECBEGQTY. The closing stock of
            // the close date becomes the opening stock of the next period.
            strSql.AppendLine("T1.FBASEENDQTY,T1.FSECENDQTY ");
            strSql.AppendFormat(" FROM {0} T1 INNER JOIN {1} T2 ", "T_STK_INVBAL", tempTableName);
            // Equality on the close date means only the balance snapshot taken exactly on that
            // close date is read.
            strSql.AppendLine(" ON T1.FSTOCKORGID = T2.FSTOCKORGID AND T1.FBALDATE = T2.FSTKCLOSEDATE AND T1.FBALTYPE=0 ");
            strSql.AppendLine(" AND T1.FOWNERID = T2.FOWNERORGID WHERE T1.FOWNERTYPEID = 'BD_OwnerOrg' ");

            DBUtils.ExecuteWithTime(ctx, strSql.ToString(), null, 120);
        }

        /// <summary>
        /// 获取所有库存中各个库存组织的逆向和正向日期范围
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="endDate"></param>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        private List<OrgDate> GetOwnerOrgDateInfo(Context ctx, DateTime endDate, string tempTableName)
        {
            // Groups the session table by stock organization and builds one date range per
            // organization, ending at endDate. The latest close date is used when present,
            // otherwise the earliest start date. Organizations with neither are left out of the
            // list.
            List<OrgDate> dateInfo = new List<OrgDate>();
            // MIN and MAX ignore NULLs across owners. Example: owner A with close day 20 and owner
            // B with no close, under the same organization, give a begin date of day 20.
            string sql = string.Format("SELECT FSTOCKORGID,MIN(FSTARTDATE) AS FSTARTDATE, MAX(FSTKCLOSEDATE) AS FSTKCLOSEDATE FROM {0} GROUP BY FSTOCKORGID", tempTableName);
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql))
            {
                while (reader.Read())
                {
                    if (!(reader["FSTKCLOSEDATE"] is DBNull))   // 有结账记录，从结账日开始逆推
                    {
                        dateInfo.Add(new OrgDate { OrgId = Convert.ToInt64(reader["FSTOCKORGID"]), BeginDate = Convert.ToDateTime(reader["FSTKCLOSEDATE"]), EndDate = endDate });
                        continue;
                    }
                    if (!(reader["FSTARTDATE"] is DBNull))      // 无最近结账日，但有库存组织启用日期，用初始化日逆推
                    {
                        dateInfo.Add(new OrgDate { OrgId = Convert.ToInt64(reader["FSTOCKORGID"]), BeginDate = Convert.ToDateTime(reader["FSTARTDATE"]), EndDate = endDate });
                        continue;
                    }
                }
            }

            return dateInfo;
        }

        /// <summary>
        /// 获取负库存校验结果中各货主对应的库存组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ownerOrgIds"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public Dictionary<long, List<long>> GetAccountMinusForOrgs(Context ctx, List<long> ownerOrgIds, string trans)
        {
            // Maps each owner to the stock organizations in which the negative-stock check of
            // transaction trans found results. Only the given owners are included, and owners with
            // no results have no key.
            Dictionary<long, List<long>> ret = new Dictionary<long, List<long>>();

            // The owner ids travel as one integer-table parameter, expanded by fn_StrSplit. The
            // cardinality hint is set to the number of distinct ids. ORDER BY makes each owner's
            // list come out in ascending stock organization order.
            string sql = string.Format(" SELECT DISTINCT T.FOWNERID,T.FSTOCKORGID FROM T_STK_INVMINUSCHECKRESULT T " +
                         "\r\n\t\t                    INNER JOIN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b) OW ON T.FOWNERID = OW.FID" +
                         "\r\n\t\t                    WHERE T.FTRANSID = @Trans ORDER BY T.FOWNERID,T.FSTOCKORGID ", ownerOrgIds.Distinct().Count());
            List<SqlParam> paramVars = new List<SqlParam>();
            paramVars.Add(new SqlParam("@FID", KDDbType.udt_inttable, ownerOrgIds.Distinct().ToArray()));
            paramVars.Add(new SqlParam("@Trans", KDDbType.String, trans));
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramVars))
            {
                while (reader.Read())
                {
                    // DISTINCT in the query already removes repeated pairs. The Contains checks
                    // still keep each list free of duplicates while appending.
                    if (ret.Keys.Contains(Convert.ToInt64(reader["FOWNERID"])))
                    {
                        if (!ret[Convert.ToInt64(reader["FOWNERID"])].Contains(Convert.ToInt64(reader["FSTOCKORGID"])))
                        {
                            ret[Convert.ToInt64(reader["FOWNERID"])].Add(Convert.ToInt64(reader["FSTOCKORGID"]));
                        }
                    }
                    else
                    {
                        ret.Add(Convert.ToInt64(reader["FOWNERID"]), new List<long>() { Convert.ToInt64(reader["FSTOCKORGID"]) });
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// 获取各库存组织最近的备份日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="categoey"></param>
        /// <param name="funcMark"></param>
        /// <param name="orgIds"></param>
        /// <returns></returns>
        public Dictionary<long, DateTime> GetStockLastBackupDate(Context ctx, string categoey, string funcMark, List<long> orgIds)
        {
            // Returns null, not an empty dictionary, when category, key or organization list is
            // missing. Callers must test for null.
            if (string.IsNullOrWhiteSpace(categoey)
                || string.IsNullOrWhiteSpace(funcMark)
                || orgIds == null || orgIds.Count < 1)
            {
                return null;
            }
            string fids = "";
            bool paramsIn = false;
            // Fewer than 10 ids are inlined as a literal list; otherwise they are passed as a
            // table parameter. The test counts before Distinct. Example: ids {5,5,7} inline as
            // "5,7", while 12 ids with 4 distinct still take the parameter path.
            if (orgIds.Count < 10)
            {
                fids = string.Join(",", orgIds.Distinct());
            }
            else
            {
                fids = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", orgIds.Distinct().Count());
                paramsIn = true;
            }
            Dictionary<long, DateTime> dRet = new Dictionary<long, DateTime>();
            // Gives each organization's latest backup date for the given category and key.
            // Organizations with no backup record return no row and get no dictionary entry.
            string sql = string.Format("SELECT FORGID,MAX(FBACKUPDATE) FBACKUPDATE FROM T_STK_BACKUPPROFILE \r\n" +
                                       "WHERE FCATEGORY = @Category AND FKEY = @Key AND FORGID IN ({0}) GROUP BY FORGID ", fids);
            List<SqlParam> paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@Category", KDDbType.String, categoey));
            paramList.Add(new SqlParam("@Key", KDDbType.String, funcMark));
            if (paramsIn)
            {
                paramList.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            }
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramList))
            {
                while (reader.Read())
                {
                    // A non-DateTime value, such as a NULL from MAX, is skipped. Indexer
                    // assignment overwrites instead of throwing if an organization appears twice.
                    if (reader[1] is DateTime)
                    {
                        dRet[Convert.ToInt64(reader[0])] = Convert.ToDateTime(reader[1]);
                    }
                }
                reader.Close();
            }
            return dRet;
        }

        /// <summary>
        /// "InvBal",库存余额，"InvLog",库存流水"LockLog",即时锁库存流水，"LotTrace",物料批次跟踪记录
        /// "BalOccurLog"余额调整单分录流水"BalResultLog"余额调整单结果流水"，返回记录数及最早一条记录时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isBak"></param>
        /// <param name="funcMark"></param>
        /// <param name="orgIds"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetStkOpTableDataInfos(Context ctx, bool isBak, string funcMark, List<long> orgIds)
        {
            // Returns null for an empty id list or an unrecognized funcMark. Otherwise it returns
            // one row per organization that has data, holding the row count, the earliest date and
            // the organization id.
            if (orgIds == null || orgIds.Count < 1)
            {
                return null;
            }
            string strIds = "";
            bool paramsIn = false;
            if (orgIds.Count < 10)
            {
                strIds = string.Join(",", orgIds.Distinct());
            }
            else
            {
                strIds = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", orgIds.Distinct().Count());
                paramsIn = true;
            }

            string tblName = "";
            string tblDate = "";
            string tblOrgId = "";
            string extendCondition = "";
            // Each case picks the live or backup table by isBak, the date column and the
            // organization column. Organizations with no rows in the chosen table are absent from
            // the result.
            switch (funcMark)
            {
                case "InvBal":
                    tblName = isBak ? "T_STK_INVBALBAK" : "T_STK_INVBAL";
                    tblDate = "FBALDATE";
                    tblOrgId = "FSTOCKORGID";
                    break;
                case "InvLog":
                    tblName = isBak ? "T_STK_INVENTORYLOGBAK" : "T_STK_INVENTORYLOG";
                    tblOrgId = "T1.FSTOCKORGID";
                    // The stock organization is read through T_STK_INVENTORY, joined on
                    // FINVENTORYID. The date column is qualified with the log table name so it
                    // stays unambiguous across the join.
                    extendCondition = string.Format(" JOIN T_STK_INVENTORY T1 ON {0}.FINVENTORYID = T1.FID ", tblName);
                    tblDate = tblName + ".FUPDATETIME";
                    break;
                case "LockLog":
                    tblName = isBak ? "T_STK_LOCKSTOCKLOGBAK" : "T_STK_LOCKSTOCKLOG";
                    tblOrgId = "FSTOCKORGID";
                    tblDate = "FOPERATEDATE";
                    break;
                case "LotTrace":
                    tblName = isBak ? "T_BD_LOTMASTERBILLTRACEBAK" : "T_BD_LOTMASTERBILLTRACE";
                    // For lot tracing, the organization is the lot master's FUSEORGID, reached
                    // through the join on FLOTID.
                    tblOrgId = "T1.FUSEORGID";
                    tblDate = string.Format("{0}.FBILLDATE", tblName);
                    extendCondition = string.Format(" JOIN T_BD_LOTMASTER T1 ON {0}.FLOTID = T1.FLOTID ", tblName);
                    break;
                case "BalOccurLog":
                    tblName = isBak ? "T_STK_STKBALOCCURLOGBAK" : "T_STK_STKBALOCCURLOG";
                    tblOrgId = "FSTOCKORGID";
                    tblDate = "FCREATETIME";
                    break;
                case "BalResultLog":
                    tblName = isBak ? "T_STK_STKBALRESULTLOGBAK" : "T_STK_STKBALRESULTLOG";
                    tblOrgId = "FSTOCKORGID";
                    tblDate = "FCREATETIME";
                    break;
                default:
                    return null;
            }
            // Example: "LockLog", isBak true and ids {1,2} give SELECT COUNT(1) FDATACOUNT,
            // MIN(FOPERATEDATE) FMINDATETIME, FSTOCKORGID FORGID FROM T_STK_LOCKSTOCKLOGBAK WHERE
            // FSTOCKORGID IN (1,2) GROUP BY FSTOCKORGID.
            string sql = string.Format("SELECT COUNT(1) FDATACOUNT,MIN({0}) FMINDATETIME,{1} FORGID FROM {2} {3} WHERE {1} IN ({4}) GROUP BY {1}", tblDate, tblOrgId, tblName, extendCondition, strIds);
            List<SqlParam> paramList = new List<SqlParam>();
            if (paramsIn)
            {
                paramList.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            }
            // The parameter array is empty when the ids were inlined, because the SQL then has no
            // @FID.
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, paramList.ToArray());
        }

        /// <summary>
        /// 其它关账类型的执行入口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operationNumber">操作类型：备份或还原</param>
        /// <param name="funcMark">"InvBal",库存余额，"InvLog",库存流水"LockLog",即时锁库存流水，"LotTrace",物料批次跟踪记录</param>
        /// "BalOccurLog"余额调整单分录流水"BalResultLog"余额调整单结果流水"
        /// <param name="orgInfos">库存操作的类型，库存组织和业务关账日</param>
        /// <returns></returns>
        #region <interface>

        public List<StockOrgOperateResult> STKDataTableOperate(Context ctx, string operationNumber, string funcMark, List<KeyValuePair<long, DateTime>> orgInfos)
        {
            // Returns null for an empty input. It also returns null for an unrecognized funcMark,
            // but only on the backup or restore path. "Delete" goes to DeleteSTKDataTableData for
            // any funcMark. "BackUp" backs up, and any other operation number restores.
            if (orgInfos == null || orgInfos.Count < 1)
            {
                return null;
            }
            int orgTotal = orgInfos.Count;
            List<string> sqlLst = null;
            string cacheFix = "";
            List<StockOrgOperateResult> ret = new List<StockOrgOperateResult>();
            string tmpTableName = "";
            // Delete does not branch by table kind. The session table is created, used and dropped
            // inside one SessionScope, and no transaction scope is opened here.
            if (operationNumber == "Delete")
            {
                using (SessionScope session = new SessionScope())
                {
                    // 初始化创建临时表，提供库存组织和业务关账日（及根据业务关账日算出的起始日）
                    tmpTableName = InitSTKDataTableData(ctx, funcMark, operationNumber, orgInfos, ret);
                    DeleteSTKDataTableData(ctx, tmpTableName, funcMark, ret, orgTotal);
                    if (!string.IsNullOrWhiteSpace(tmpTableName))
                    {
                        DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                    }
                }
            }
            else
            {
                // 备份和恢复操作：返回记录数组，如果余额表有数据则同步更新月结表中相应余额表记录中的最近备份日期
                List<long> backupedOrgs = null;
                // Every case follows the same order: build the session table, back up or restore,
                // record the last backup date, then drop the table. InvBal and LotTrace also wrap
                // these steps in one required transaction.
                switch (funcMark)
                {
                    case "InvBal":  // 库存余额表
                        using (KDTransactionScope trans = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                        {
                            using (SessionScope session = new SessionScope())
                            {
                                tmpTableName = InitSTKDataTableData(ctx, funcMark, operationNumber, orgInfos, ret);
                                if (operationNumber == "BackUp")
                                {
                                    backupedOrgs = BackupInvBal(ctx, tmpTableName, orgTotal, ret);
                                }
                                else
                                {
                                    backupedOrgs = RestoreInvBal(ctx, tmpTableName, orgTotal, ret);
                                }
                                // The last-backup-date record is touched only when the step
                                // reports at least one processed organization. A null or empty
                                // list leaves it as it was.
                                if (backupedOrgs != null && backupedOrgs.Count > 0)
                                {
                                    UpdateStockLastBackupDate(ctx, tmpTableName, orgTotal, funcMark, operationNumber, backupedOrgs);
                                }
                                if (!string.IsNullOrWhiteSpace(tmpTableName))
                                {
                                    DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                                }
                            }
                            // Complete is reached only after the session table is dropped. An
                            // exception in any earlier step leaves the scope incomplete.
                            trans.Complete();
                        }
                        // The statements from GetReindexStat, for both the live and backup balance
                        // tables, run only after the transaction scope has been disposed. They run
                        // as one batch with a 120-second timeout.
                        sqlLst = new List<string>();
                        cacheFix = CommonFunction.GetReindexStat(ctx, "T_STK_INVBAL");
                        sqlLst.Add(cacheFix);
                        cacheFix = CommonFunction.GetReindexStat(ctx, "T_STK_INVBALBAK");
                        sqlLst.Add(cacheFix);
                        DBUtils.ExecuteBatchWithTime(ctx, sqlLst, sqlLst.Count, 120);

                        break;
                    // The log kinds follow the same sequence inside a SessionScope but without a
                    // surrounding transaction scope.
                    case "InvLog":  // 库存流水
                        using (SessionScope session = new SessionScope())
                        {
                            tmpTableName = InitSTKDataTableData(ctx, funcMark, operationNumber, orgInfos, ret);
                            if (operationNumber == "BackUp")
                            {
                                backupedOrgs = BackupInvLog(ctx, tmpTableName, orgTotal, ret);
                            }
                            else
                            {
                                backupedOrgs = RestoreInvLog(ctx, tmpTableName, orgTotal, ret);
                            }
                            if (backupedOrgs != null && backupedOrgs.Count > 0)
                            {
                                UpdateStockLastBackupDate(ctx, tmpTableName, orgTotal, funcMark, operationNumber, backupedOrgs);
                            }
                            if (!string.IsNullOrWhiteSpace(tmpTableName))
                            {
                                DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                            }
                        }
                        break;
                    case "LockLog":     // 即时锁库存流水
                        using (SessionScope session = new SessionScope())
                        {
                            tmpTableName = InitSTKDataTableData(ctx, funcMark, operationNumber, orgInfos, ret);
                            if (operationNumber == "BackUp")
                            {
                                backupedOrgs = BackupLockLog(ctx, tmpTableName, orgTotal, ret);
                            }
                            else
                            {
                                backupedOrgs = RestoreLockLog(ctx, tmpTableName, orgTotal, ret);
                            }
                            if (backupedOrgs != null && backupedOrgs.Count > 0)
                            {
                                UpdateStockLastBackupDate(ctx, tmpTableName, orgTotal, funcMark, operationNumber, backupedOrgs);
                            }
                            if (!string.IsNullOrWhiteSpace(tmpTableName))
                            {
                                DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                            }
                        }
                        break;
                    case "LotTrace":    // 物料批次跟踪记录
                        using (KDTransactionScope trans = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                        {
                            using (SessionScope session = new SessionScope())
                            {
                                tmpTableName = InitSTKDataTableData(ctx, funcMark, operationNumber, orgInfos, ret);
                                if (operationNumber == "BackUp")
                                {
                                    backupedOrgs = BackupLotTrace(ctx, tmpTableName, orgTotal, ret);
                                }
                                else
                                {
                                    backupedOrgs = RestoreLotTrace(ctx, tmpTableName, orgTotal, ret);
                                }
                                if (backupedOrgs != null && backupedOrgs.Count > 0)
                                {
                                    UpdateStockLastBackupDate(ctx, tmpTableName, orgTotal, funcMark, operationNumber, backupedOrgs);
                                }
                                if (!string.IsNullOrWhiteSpace(tmpTableName))
                                {
                                    DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                                }
                            }
                            trans.Complete();
                        }
                        // As with InvBal, the statements from GetReindexStat for the live and
                        // backup lot-trace tables run after the transaction block has finished.
                        sqlLst = new List<string>();
                        cacheFix = CommonFunction.GetReindexStat(ctx, "T_BD_LOTMASTERBILLTRACE");
                        sqlLst.Add(cacheFix);
                        cacheFix = CommonFunction.GetReindexStat(ctx, "T_BD_LOTMASTERBILLTRACEBAK");
                        sqlLst.Add(cacheFix);
                        DBUtils.ExecuteBatchWithTime(ctx, sqlLst, sqlLst.Count, 120);
                        break;
                    case "BalOccurLog": // 余额调整单分录流水
                        using (SessionScope session = new SessionScope())
                        {
                            tmpTableName = InitSTKDataTableData(ctx, funcMark, operationNumber, orgInfos, ret);
                            if (operationNumber == "BackUp")
                            {
                                backupedOrgs = BackupBalOccurLog(ctx, tmpTableName, orgTotal, ret);
                            }
                            else
                            {
                                backupedOrgs = RestoreBalOccurLog(ctx, tmpTableName, orgTotal, ret);
                            }
                            if (backupedOrgs != null && backupedOrgs.Count > 0)
                            {
                                UpdateStockLastBackupDate(ctx, tmpTableName, orgTotal, funcMark, operationNumber, backupedOrgs);
                            }
                            if (!string.IsNullOrWhiteSpace(tmpTableName))
                            {
                                DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                            }
                        }
                        break;
                    case "BalResultLog":    // 余额调整单结果流水
                        using (SessionScope session = new SessionScope())
                        {
                            tmpTableName = InitSTKDataTableData(ctx, funcMark, operationNumber, orgInfos, ret);
                            if (operationNumber == "BackUp")
                            {
                                backupedOrgs = BackupBalResultLog(ctx, tmpTableName, orgTotal, ret);
                            }
                            else
                            {
                                backupedOrgs = RestoreBalResultLog(ctx, tmpTableName, orgTotal, ret);
                            }
                            if (backupedOrgs != null && backupedOrgs.Count > 0)
                            {
                                UpdateStockLastBackupDate(ctx, tmpTableName, orgTotal, funcMark, operationNumber, backupedOrgs);
                            }
                            if (!string.IsNullOrWhiteSpace(tmpTableName))
                            {
                                DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                            }
                        }
                        break;
                    default:
                        return null;
                }
            }
            // Returns the result list that InitSTKDataTableData and the chosen operation step
            // filled per organization.
            return ret;
        }
        #endregion <interface>
    }
}
