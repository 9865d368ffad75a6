/*
 * Restores and backs up per-organization stock data for stock closing, moving rows between live
 * tables and their backup copies. Both methods read the caller's temp table, which holds one row
 * per organization with an action date and a last backup date. Organizations that fail the date
 * checks are marked as failed in the shared result list, and later steps work only on those still
 * marked successful. Each method counts the rows to move and writes a per-organization success
 * message. It then queues a delete and a loop of paged insert-and-delete statements, plus cleanup
 * and statistics statements for backup, and runs them all in one batch call at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Resource;
using IxbeNo.SCM.Contracts;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Utils;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 库存关帐服务类
    /// </summary>
    public partial class StockCloseService : IStockCloseService
    {
        /// <summary>
        /// 还原数据
        /// </summary>
        private List<long> RestoreInvBal(Context ctx, string tempTableName, int tmpDataCount, List<StockOrgOperateResult> rets)
        {
            // Copies backed-up balance rows dated on or after each organization's action date from
            // T_STK_INVBALBAK back into T_STK_INVBAL, and removes them from the backup. Returns
            // the ids of organizations that passed validation, or null when none did; the entries
            // in rets are updated in place.
            string msgTags1 = ResManager.LoadKDString("还原数据失败，执行日期不能大于最近备份日期。", "004001030029626", SubSystemType.SCM);
            string msgTags2 = ResManager.LoadKDString("还原数据失败，还未执行过备份操作。", "004001030029627", SubSystemType.SCM);
            string msgTags = "";

            DateTime issueDate;
            string checkSql = string.Format("select * from {0} ", tempTableName);
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, checkSql))
            {
                while (dr.Read())
                {
                    // Reset for each row so that a message from a previous organization is not
                    // carried over to one that passes.
                    msgTags = ""; 
                    issueDate = Convert.ToDateTime(dr["FACTIONDATE"]);
                    // A null last backup date means no backup exists, so the restore fails.
                    // Otherwise the action date must not be later than the last backup date: an
                    // action date one day after the last backup fails, while an equal date passes.
                    if (!(dr["FLASTBACKDATE"] is DBNull))
                    {
                        if (issueDate > Convert.ToDateTime(dr["FLASTBACKDATE"]))
                        {
                            msgTags = msgTags1;
                        }
                    }
                    else
                    {
                        msgTags = msgTags2;
                    }
                    if (string.IsNullOrWhiteSpace(msgTags))
                    {
                        continue;
                    }
                    // First throws if the temp table holds an organization that has no entry in
                    // rets, so the caller must build both from the same organizations.
                    StockOrgOperateResult result = rets.First(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                    result.OperateSuccess = false;
                    result.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = msgTags });
                }
                dr.Close();
            }
            // Only organizations still marked successful go on; entries that were already false
            // before this call are dropped too, because the filter cannot tell them apart.
            List<long> stockOrgIds = rets.Where(p => p.OperateSuccess).Select(p => p.StockOrgID).ToList();
            if (stockOrgIds.Count < 1)
            {
                return null;
            }

            // 获取可操作的库存组织
            string ids = "";
            bool IsNeedTmpTab = false;
            // Up to nine ids are inlined as a literal list, so 101,102,103 becomes IN
            // (101,102,103). Ten or more are passed as one table-valued parameter and split in
            // SQL, with the distinct count given to the cardinality hint.
            if (stockOrgIds.Count < 10)
            {
                ids = string.Join(",", stockOrgIds.Distinct());
            }
            else
            {
                ids = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", stockOrgIds.Distinct().Count());
                IsNeedTmpTab = true;
            }

            // The list stays empty in the inline case but is still passed to every statement
            // below, so @FID is bound only when ids holds the subquery form.
            List<SqlParam> para = new List<SqlParam>();
            if (IsNeedTmpTab)
            {
                para.Add(new SqlParam("@FID", KDDbType.udt_inttable, stockOrgIds.Distinct().ToArray())
                {
                });
            }
            long dataCount = 0;
            long count = 0;
            // Counts, per organization, the backup rows whose balance date is on or after that
            // organization's action date; these are the same rows the delete and inserts below
            // move.
            checkSql = string.Format(@"SELECT /*+ cardinality(T1 {0})*/ COUNT(1) FCOUNT,T0.FSTOCKORGID FORGID
FROM T_STK_INVBALBAK T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FBALDATE >= T1.FACTIONDATE
WHERE T0.FSTOCKORGID IN ({2}) GROUP BY T0.FSTOCKORGID ", tmpDataCount, tempTableName, ids);
            msgTags = ResManager.LoadKDString("还原数据成功，共还原了{0}条数据！", "004001030029628", SubSystemType.SCM);
            Dictionary<long, long> backupDataCount = new Dictionary<long, long>();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, checkSql, para))
            {
                while (dr.Read())
                {
                    count = Convert.ToInt64(dr["FCOUNT"]);
                    dataCount += count;
                    // Organizations with no matching backup rows get no entry in this dictionary.
                    backupDataCount[Convert.ToInt64(dr["FORGID"])] = count;
                }
                dr.Close();
            }
            long number = 0;
            foreach (StockOrgOperateResult result in rets)
            {
                if (!stockOrgIds.Contains(result.StockOrgID))
                    continue;

                number = 0;
                // TryGetValue leaves number at 0 for organizations that are missing, so they still
                // report success, with a count of zero.
                backupDataCount.TryGetValue(result.StockOrgID, out number);
                result.OperateSuccess = true;
                result.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = string.Format(msgTags, number) });
            }
            // Statements are only collected here; none runs until the single batch call at the
            // end, and they run in the order they were added.
            List<SqlObject> sqlList = new List<SqlObject>();
            // Live rows that share an FID with the rows about to be restored are removed first, so
            // the inserts below do not create a second row with the same FID.
            checkSql = string.Format(@"DELETE FROM T_STK_INVBAL WHERE FID IN (SELECT /*+ cardinality(T1 {0})*/ T0.FID
FROM T_STK_INVBALBAK T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FBALDATE >= T1.FACTIONDATE
WHERE T0.FSTOCKORGID IN ({2}))", tmpDataCount, tempTableName, ids);
            sqlList.Add(new SqlObject(checkSql, para));

            long pageNumber = 0, pageSize = 0;
            // Splits the total row count of all organizations into pages; the loop queues one
            // insert and one delete for each page.
            GetStkDataOperatePageInfo(ctx, dataCount, out pageNumber, out pageSize);
            // Both table counts are read once and then adjusted by pageSize per page. They are
            // used only to choose the form of the delete statement.
            long tableCount = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_INVBAL", 0);
            long bakTableCount = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_INVBALBAK", 0);
            for (int i = 0; i < pageNumber; i++)
            {
                // TOP takes the next pageSize backup rows that still match. Each page's delete
                // removes the restored rows from the backup, so the next page's TOP picks rows not
                // yet copied.
                checkSql = string.Format(@"INSERT INTO T_STK_INVBAL (FID,FBALTYPE,FBALDATE,FSTOCKORGID,FOWNERTYPEID,FOWNERID,
FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,FMATERIALID,FBOMID,FAUXPROPID,FMTONO,FPROJECTNO,FBASEUNITID,FSECUNITID,
FSTOCKSTATUSID,FLOT,FPRODUCEDATE,FEXPIRYDATE,FBASEBEGQTY,FSECBEGQTY,FBASERECEIVEQTY,FSECRECEIVEQTY,FBASESENDQTY,
FSECSENDQTY,FBASEENDQTY,FSECENDQTY)
SELECT /*+ cardinality(T1 {0})*/ TOP {1} T0.FID,T0.FBALTYPE,T0.FBALDATE,T0.FSTOCKORGID,T0.FOWNERTYPEID,T0.FOWNERID,T0.FKEEPERTYPEID,T0.FKEEPERID,
T0.FSTOCKID,T0.FSTOCKLOCID,T0.FMATERIALID,T0.FBOMID,T0.FAUXPROPID,T0.FMTONO,T0.FPROJECTNO,T0.FBASEUNITID,T0.FSECUNITID,
T0.FSTOCKSTATUSID,T0.FLOT,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FBASEBEGQTY,T0.FSECBEGQTY,T0.FBASERECEIVEQTY,
T0.FSECRECEIVEQTY,T0.FBASESENDQTY,T0.FSECSENDQTY,T0.FBASEENDQTY,T0.FSECENDQTY
FROM T_STK_INVBALBAK T0 INNER JOIN {2} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FBALDATE >= T1.FACTIONDATE
WHERE T0.FSTOCKORGID IN ({3})", tmpDataCount, pageSize, tempTableName, ids);
                sqlList.Add(new SqlObject(checkSql, para));
                // 删除备份表数据 
                if (bakTableCount >= tableCount)
                {
                    checkSql = string.Format(@"DELETE FROM T_STK_INVBALBAK WHERE FID IN (SELECT FID
FROM T_STK_INVBAL WHERE FSTOCKORGID IN ({0}))", ids);
                }
                else
                {
                    checkSql = string.Format(@"DELETE FROM T_STK_INVBALBAK WHERE EXISTS (SELECT 1
FROM T_STK_INVBAL T0 WHERE T_STK_INVBALBAK.FID = T0.FID AND T0.FSTOCKORGID IN ({0}))", ids);
                }
                sqlList.Add(new SqlObject(checkSql, para));

                // The estimates assume each page moves a full pageSize rows from the backup table
                // to the live table.
                tableCount += pageSize;
                bakTableCount -= pageSize;
            }
            // 执行Sql语句
            DBUtils.ExecuteBatchWithTime(ctx, sqlList, 240);
            // Returns the validated ids, including those of organizations that had nothing to
            // restore.
            return stockOrgIds;
        }

        /// <summary>
        /// 备份数据
        /// </summary>
        private List<long> BackupInvLog(Context ctx, string tempTableName, int tmpDataCount, List<StockOrgOperateResult> rets)
        {
            // Moves inventory log rows older than each organization's comparison date from
            // T_STK_INVENTORYLOG into T_STK_INVENTORYLOGBAK, stamping them with the action date
            // and organization. It then archives orphaned log rows and refreshes table statistics,
            // and returns the validated ids, or null when none passed.
            string msgTags1 = ResManager.LoadKDString("备份数据失败，执行日期不能大于当前日期的前三个月。", "004001030029629", SubSystemType.SCM);
            string msgTags2 = ResManager.LoadKDString("备份数据失败，执行日期需要大于最近备份日期。", "004001030029624", SubSystemType.SCM);
            string msgTags = "";

            DateTime issueDate;
            DateTime currentDate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            string checkSql = string.Format("select * from {0} ", tempTableName); 
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, checkSql))
            {
                while (dr.Read())
                {
                    msgTags = ""; 
                    issueDate = Convert.ToDateTime(dr["FACTIONDATE"]);
                    // The action date must be at least three months before today. With an action
                    // date two months back, AddMonths(3) lands after today and the backup fails.
                    // Only when that check passes must the action date also be later than the last
                    // backup date; an empty last backup date passes.
                    if (issueDate.AddMonths(3) > currentDate.Date)
                    {
                        msgTags = msgTags1;
                    }
                    else if (!(dr["FLASTBACKDATE"] is DBNull))
                    {
                        if (issueDate <= Convert.ToDateTime(dr["FLASTBACKDATE"]))
                        {
                            msgTags = msgTags2;
                        }
                    }
                    if (string.IsNullOrWhiteSpace(msgTags))
                    {
                        continue;
                    }
                    // As in the restore, First throws when an organization in the temp table has
                    // no entry in rets.
                    StockOrgOperateResult result = rets.First(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                    result.OperateSuccess = false;
                    result.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = msgTags });
                }
                dr.Close();
            }
            List<long> stockOrgIds = rets.Where(p => p.OperateSuccess).Select(p => p.StockOrgID).ToList();
            if (stockOrgIds.Count < 1)
            {
                return null;
            }

            // 获取可操作的库存组织
            string ids = "";
            bool IsNeedTmpTab = false;
            if (stockOrgIds.Count < 10)
            {
                ids = string.Join(",", stockOrgIds.Distinct());
            }
            else
            {
                ids = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", stockOrgIds.Distinct().Count());
                IsNeedTmpTab = true;
            }
            
            List<SqlParam> para = new List<SqlParam>();
            if (IsNeedTmpTab)
            {
                para.Add(new SqlParam("@FID", KDDbType.udt_inttable, stockOrgIds.Distinct().ToArray())
                {
                });
            }
            long dataCount = 0;
            long count = 0;
            // Counts, per organization, the log rows whose update time is before FCOMPDATE in the
            // temp table, reaching the organization through the inventory row that each log row
            // points to.
            checkSql = string.Format(@"SELECT /*+ cardinality(T1 {0})*/ COUNT(1) FCOUNT,T2.FSTOCKORGID FORGID
FROM T_STK_INVENTORYLOG T0 INNER JOIN T_STK_INVENTORY T2 ON T0.FINVENTORYID = T2.FID
INNER JOIN {1} T1 ON T2.FSTOCKORGID = T1.FORGID AND T0.FUPDATETIME < FCOMPDATE
WHERE T2.FSTOCKORGID IN ({2}) GROUP BY T2.FSTOCKORGID", tmpDataCount, tempTableName, ids);
            msgTags = ResManager.LoadKDString("备份数据成功，共备份了{0}条数据！", "004001030029625", SubSystemType.SCM);
            Dictionary<long, long> backupDataCount = new Dictionary<long, long>();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, checkSql, para))
            {
                while (dr.Read())
                {
                    count = Convert.ToInt64(dr["FCOUNT"]);
                    dataCount += count;
                    backupDataCount[Convert.ToInt64(dr["FORGID"])] = count;
                }
                dr.Close();
            }
            long number = 0;
            foreach (StockOrgOperateResult result in rets)
            {
                if (!stockOrgIds.Contains(result.StockOrgID))
                    continue;

                number = 0;
                backupDataCount.TryGetValue(result.StockOrgID, out number);
                result.OperateSuccess = true;
                result.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = string.Format(msgTags, number) });
            }
            // As in the restore, nothing runs until the batch call; the list order is the
            // execution order.
            List<SqlObject> sqlList = new List<SqlObject>();
            // Backup rows with the same FLOGID as the rows about to be copied are removed first,
            // so repeating a backup does not leave two copies of one log row.
            checkSql = string.Format(@"DELETE FROM T_STK_INVENTORYLOGBAK WHERE FLOGID IN (SELECT /*+ cardinality(T1 {0})*/ T0.FLOGID
FROM T_STK_INVENTORYLOG T0 INNER JOIN T_STK_INVENTORY T2 ON T0.FINVENTORYID = T2.FID
INNER JOIN {1} T1 ON T2.FSTOCKORGID = T1.FORGID AND T0.FUPDATETIME < FCOMPDATE
WHERE T2.FSTOCKORGID IN ({2}))", tmpDataCount, tempTableName, ids);
            sqlList.Add(new SqlObject(checkSql, para));

            long pageNumber = 0, pageSize = 0;
            GetStkDataOperatePageInfo(ctx, dataCount, out pageNumber, out pageSize);
            long tableCount = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_INVENTORYLOG", 0);
            long bakTableCount = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_INVENTORYLOGBAK", 0);
            for (int i = 0; i < pageNumber; i++)
            {
                // FBACKUPDATE takes the organization's action date and FORGID takes its stock
                // organization, which the following delete uses to find the rows this page copied.
                checkSql = string.Format(@"INSERT INTO T_STK_INVENTORYLOGBAK (FLOGID,FINVENTORYID,FSOURFORMID,FSOURENTITYKEY,
FSOURQTYFIELDKEY,FSOURSECQTYFIELDKEY,FSOURENTRYID,FUPDATETIME,FUPDATEBASEQTY,FUPDATEBASEUNITID,FUPDATESECQTY,
FUPDATESECUNITID,FOPERATIONNUMBER,FTRANID,FBACKUPDATE,FORGID)
SELECT /*+ cardinality(T1 {0})*/ TOP {1} T0.FLOGID,T0.FINVENTORYID,T0.FSOURFORMID,T0.FSOURENTITYKEY,T0.FSOURQTYFIELDKEY,T0.FSOURSECQTYFIELDKEY,
T0.FSOURENTRYID,T0.FUPDATETIME,T0.FUPDATEBASEQTY,T0.FUPDATEBASEUNITID,T0.FUPDATESECQTY,T0.FUPDATESECUNITID,
T0.FOPERATIONNUMBER,T0.FTRANID,T1.FACTIONDATE,T2.FSTOCKORGID
FROM T_STK_INVENTORYLOG T0 INNER JOIN T_STK_INVENTORY T2 ON T0.FINVENTORYID = T2.FID
INNER JOIN {2} T1 ON T2.FSTOCKORGID = T1.FORGID AND T0.FUPDATETIME < FCOMPDATE
WHERE T2.FSTOCKORGID IN ({3})", tmpDataCount, pageSize, tempTableName, ids);
                sqlList.Add(new SqlObject(checkSql, para));
                // The direction is the reverse of the restore: in these estimates the live log
                // shrinks and the backup grows by pageSize per page. As before, they only choose
                // between IN and EXISTS.
                if (tableCount >= bakTableCount)
                {
                    // Deleting the copied rows from the live log is what lets the next page's TOP
                    // reach rows not yet backed up.
                    checkSql = string.Format(@"DELETE FROM T_STK_INVENTORYLOG WHERE FLOGID IN (SELECT FLOGID
FROM T_STK_INVENTORYLOGBAK WHERE FORGID IN ({0})) ", ids);
                }
                else
                {
                    checkSql = string.Format(@"DELETE FROM T_STK_INVENTORYLOG WHERE EXISTS (SELECT 1
FROM T_STK_INVENTORYLOGBAK T0 WHERE T_STK_INVENTORYLOG.FLOGID = T0.FLOGID AND T0.FORGID IN ({0})) ", ids);
                }
                sqlList.Add(new SqlObject(checkSql, para));

                tableCount -= pageSize;
                bakTableCount += pageSize;
            }

            // 孤立的日志备份
            checkSql = string.Format(@"INSERT INTO T_STK_INVENTORYLOGBAK (FLOGID,FINVENTORYID,FSOURFORMID,FSOURENTITYKEY,
FSOURQTYFIELDKEY,FSOURSECQTYFIELDKEY,FSOURENTRYID,FUPDATETIME,FUPDATEBASEQTY,FUPDATEBASEUNITID,FUPDATESECQTY,
FUPDATESECUNITID,FOPERATIONNUMBER,FTRANID,FBACKUPDATE,FORGID)
SELECT T0.FLOGID,T0.FINVENTORYID,T0.FSOURFORMID,T0.FSOURENTITYKEY,T0.FSOURQTYFIELDKEY,T0.FSOURSECQTYFIELDKEY,
T0.FSOURENTRYID,T0.FUPDATETIME,T0.FUPDATEBASEQTY,T0.FUPDATEBASEUNITID,T0.FUPDATESECQTY,T0.FUPDATESECUNITID,
T0.FOPERATIONNUMBER,T0.FTRANID,NOW(),0
FROM T_STK_INVENTORYLOG T0 WHERE FINVENTORYID NOT IN (SELECT FID FROM T_STK_INVENTORY)
AND FUPDATETIME <= (SELECT /*+ cardinality(T1 {0})*/ MIN(T1.FACTIONDATE) FACTIONDATE FROM {1} T1 WHERE T1.FORGID IN ({2})) ", tmpDataCount, tempTableName, ids);
            // The insert archives log rows whose inventory row no longer exists and whose update
            // time is on or before the earliest action date among the selected organizations. They
            // get the current time as backup date and organization 0, since no inventory row links
            // them to one.
            sqlList.Add(new SqlObject(checkSql, para));
            // Removes the same orphaned rows from the live log under the same condition, so it
            // must stay after the insert.
            checkSql = string.Format(@"DELETE FROM T_STK_INVENTORYLOG WHERE FINVENTORYID NOT IN (SELECT FID FROM T_STK_INVENTORY)
AND FUPDATETIME <= (SELECT /*+ cardinality(T1 {0})*/ MIN(T1.FACTIONDATE) FACTIONDATE FROM {1} T1 WHERE T1.FORGID IN ({2})) ", tmpDataCount, tempTableName, ids);
            sqlList.Add(new SqlObject(checkSql, para));

            // 重新收集统计信息
            checkSql = CommonFunction.GetReindexStat(ctx, "T_STK_INVENTORYLOG");
            // The statements returned by GetReindexStat for both log tables are queued last, after
            // all row moves.
            sqlList.Add(new SqlObject(checkSql, para));
            checkSql = CommonFunction.GetReindexStat(ctx, "T_STK_INVENTORYLOGBAK");
            sqlList.Add(new SqlObject(checkSql, para));

            // 执行Sql语句
            DBUtils.ExecuteBatchWithTime(ctx, sqlList, 240);
            // Returns the validated ids, including those of organizations with no rows to back up.
            return stockOrgIds;
        }
    }
}
