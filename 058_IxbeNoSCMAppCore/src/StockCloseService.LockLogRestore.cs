/*
 * Moves rows between live tables and their backup tables for the stock organizations listed in a
 * temporary table: lock-stock log rows are restored from backup into the live table, and lot
 * bill-trace rows are copied into backup and deleted from live. Both methods first validate each
 * temp-table row's action date and last backup date, and record failures in the matching result.
 * They then build an IN list from the surviving IDs, count rows per organization for the success
 * messages, and run one batch of paged insert-then-delete pairs. Each returns the IDs that passed,
 * or null if none did.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Contracts;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.App.Utils;


namespace IxbeNo.SCM.App.Core
{
    public partial class StockCloseService : IStockCloseService
    {
        /// <summary>
        /// 还原锁定日志历史表数据
        /// </summary>
        private List<long> RestoreLockLog(Context ctx, String tempTableName, int tmpDataCount, List<StockOrgOperateResult> rets)
        {
            // The temp table is read row by row; each row carries an organization (FORGID), the
            // requested action date and the last backup date, which may be DB null.
            string msg1 = ResManager.LoadKDString("还原数据失败，执行日期不能大于最近备份日期！", "004001030029630", SubSystemType.SCM);
            string msg2 = ResManager.LoadKDString("还原数据失败，还未执行过备份操作。", "004001030029627", SubSystemType.SCM);
            string msg = "";
            string sql = $"select * from {tempTableName} ";
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql))
            {
                while (dr.Read())
                {
                    msg = "";
                    DateTime dt;
                    dt = Convert.ToDateTime(dr["FACTIONDATE"]);
                    // Restore may only go back as far as the last backup: a null last backup date
                    // fails with msg2, and an action date later than it fails with msg1; an equal
                    // date passes.
                    if (!(dr["FLASTBACKDATE"] is System.DBNull))
                    {
                        if (dt > Convert.ToDateTime(dr["FLASTBACKDATE"]))
                        {
                            msg = msg1;
                        }
                    }
                    else
                    {
                        msg = msg2;
                    }
                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        // First throws if rets has no entry for this FORGID, so every organization
                        // in the temp table must have a result; a failing row only marks that one
                        // result as failed.
                        var res = rets.First(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                        res.OperateSuccess = false;
                        res.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = msg });
                    }
                }

                dr.Close();
            }

            // Only results still marked successful go on, including any not represented in the
            // temp table that were successful on entry.
            List<long> dic = rets.Where(p => p.OperateSuccess).Select(p => p.StockOrgID).ToList();
            if (dic.Count < 1)
            {
                return null;
            }
            string fidlist = "";
            bool useIdTableParam = false;
            // With fewer than 10 IDs the list is inlined, e.g. [5, 7] yields "5,7" and the queries
            // read IN (5,7); with 10 or more the IN clause becomes a subquery over @FID, passed as
            // an integer table parameter, with the distinct count as a cardinality hint.
            if (dic.Count < 10)
            {
                fidlist = string.Join(",", dic.Distinct());
            }
            else
            {
                fidlist = $@" SELECT /*+ cardinality(b {dic.Distinct().Count()})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ";
                useIdTableParam = true;
            }
            var param = new List<SqlParam>();
            if (useIdTableParam)
            {
                param.Add(new SqlParam("@FID", KDDbType.udt_inttable, dic.Distinct().ToArray()));
            }

            long totalPage = 0;
            // Counts, per organization, the backup rows dated on or after its action date; these
            // are the rows the restore moves, and their sum becomes totalPage for the paging
            // calculation.
            sql = $@"SELECT /*+ cardinality(T1 {tmpDataCount})*/ COUNT(1) FCOUNT,T0.FSTOCKORGID FORGID
FROM T_STK_LOCKSTOCKLOGBAK T0 INNER JOIN {tempTableName} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FOPERATEDATE >= T1.FACTIONDATE
WHERE T0.FSTOCKORGID IN ({fidlist}) GROUP BY T0.FSTOCKORGID ";
            msg = ResManager.LoadKDString("还原数据成功，共还原了{0}条数据！", "004001030029628", SubSystemType.SCM);
            Dictionary<long, long> result = new Dictionary<long, long>();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql, param))
            {
                while (dr.Read())
                {
                    long count = Convert.ToInt64(dr["FCOUNT"]);
                    totalPage += count;
                    result[Convert.ToInt64(dr["FORGID"])] = count;
                }
                dr.Close();
            }
            // Every organization that passed gets a success message with its own count; one with
            // no qualifying rows has no entry in result, so TryGetValue leaves val at 0 and the
            // message reports zero.
            foreach (var ret in rets)
            {
                if (!dic.Contains(ret.StockOrgID))
                    continue;
                long val = 0;
                result.TryGetValue(ret.StockOrgID, out val);
                ret.OperateSuccess = true;
                ret.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = string.Format(msg, val) });
            }

            List<SqlObject> lstSql = new List<SqlObject>();
            //临时表与历史表还原交集部分进行删除
            sql = $@"DELETE FROM T_STK_LOCKSTOCKLOG WHERE FID IN (SELECT /*+ cardinality(T1 {tmpDataCount})*/ T0.FID
FROM T_STK_LOCKSTOCKLOGBAK T0 INNER JOIN {tempTableName} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FOPERATEDATE >= T1.FACTIONDATE
WHERE T0.FSTOCKORGID IN ({fidlist}))";
            // Removing live rows whose FID appears among the rows to be restored keeps the inserts
            // below from creating a second row with the same FID.
            lstSql.Add(new SqlObject(sql, param));

            long pageSize = 0;
            long startPage = 0;
            // pageSize is used as the number of insert/delete passes and startPage as each
            // insert's TOP limit; with pageSize 3 and startPage 1000, up to 3000 rows move in
            // three passes.
            GetStkDataOperatePageInfo(ctx, totalPage, out pageSize, out startPage);
            // Table sizes are read once and then adjusted by startPage after each pass as
            // estimates, used only to choose between the IN and EXISTS forms of the delete.
            long pageCount = DBUtils.ExecuteScalar(ctx, "SELECT COUNT(1) FROM T_STK_LOCKSTOCKLOG", 0L);
            long pageCountbak = DBUtils.ExecuteScalar(ctx, "SELECT COUNT(1) FROM T_STK_LOCKSTOCKLOGBAK", 0L);
            for (int i = 0; i < pageSize; i++)
            {

                // The SELECT does not exclude rows already copied; each pass picks new rows only
                // because the delete added after it removes the copied rows from the backup table
                // before the next insert, so the order of statements in lstSql matters.
                sql = $@"INSERT INTO T_STK_LOCKSTOCKLOG (FID,FLOCKTYPE,FOPERATETYPE,FOPERATORID,
FOPERATEDATE,FSTOCKORGID,FOBJECTID,FBILLTYPEID,FBIZBILLNO,FBILLID,FBILLSEQ,FENTIRYKEY,FBILLDETAILID,FMATERIALID,
FBOMID,FMTONO,FPROJECTNO,FAUXPROPID,FLOT,FPRODUCEDATE,FEXPIRYDATE,FSTOCKID,FSTOCKLOCID,FOWNERTYPEID,FOWNERID,
FKEEPERTYPEID,FKEEPERID,FSTOCKSTATUSID,FUNITID,FQTY,FBASEUNITID,FBASEQTY,FSECUNITID,FSECQTY,FLOCKSTOCKID,
FBILLNO,FRESERVEDATE,FRESERVEDAYS,FRELEASEDATE,FREQUESTNOTE,FSUPPLYNOTE,FUNLOCKNOTE,FRESERVELINKENTRYID)
SELECT /*+ cardinality(T1 {tmpDataCount})*/ TOP {startPage} T0.FID,T0.FLOCKTYPE,T0.FOPERATETYPE,T0.FOPERATORID,T0.FOPERATEDATE,T0.FSTOCKORGID,T0.FOBJECTID,T0.FBILLTYPEID,
T0.FBIZBILLNO,T0.FBILLID,T0.FBILLSEQ,T0.FENTIRYKEY,T0.FBILLDETAILID,T0.FMATERIALID,T0.FBOMID,T0.FMTONO,T0.FPROJECTNO,
T0.FAUXPROPID,T0.FLOT,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FSTOCKID,T0.FSTOCKLOCID,T0.FOWNERTYPEID,T0.FOWNERID,
T0.FKEEPERTYPEID,T0.FKEEPERID,T0.FSTOCKSTATUSID,T0.FUNITID,T0.FQTY,T0.FBASEUNITID,T0.FBASEQTY,T0.FSECUNITID,
T0.FSECQTY,T0.FLOCKSTOCKID,T0.FBILLNO,T0.FRESERVEDATE,T0.FRESERVEDAYS,T0.FRELEASEDATE,T0.FREQUESTNOTE,
T0.FSUPPLYNOTE,T0.FUNLOCKNOTE,T0.FRESERVELINKENTRYID
FROM T_STK_LOCKSTOCKLOGBAK T0 INNER JOIN {tempTableName} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FOPERATEDATE >= T1.FACTIONDATE
WHERE T0.FSTOCKORGID IN ({fidlist})";
                lstSql.Add(new SqlObject(sql, param));
                // Both branches remove from the backup table every row whose FID is now in the
                // live table for these organizations; they differ only in form, IN when the backup
                // table is at least as large as the live one, correlated EXISTS otherwise.
                if (pageCountbak >= pageCount)
                {
                    sql = $@"DELETE FROM T_STK_LOCKSTOCKLOGBAK WHERE FID IN (SELECT FID
FROM T_STK_LOCKSTOCKLOG WHERE FSTOCKORGID IN ({fidlist}))";
                    lstSql.Add(new SqlObject(sql, param));
                }
                else
                {
                    sql = $@"DELETE FROM T_STK_LOCKSTOCKLOGBAK WHERE EXISTS (SELECT 1
FROM T_STK_LOCKSTOCKLOG T0 WHERE T_STK_LOCKSTOCKLOGBAK.FID = T0.FID AND T0.FSTOCKORGID IN ({fidlist}))";
                    lstSql.Add(new SqlObject(sql, param));
                }
                pageCount += startPage;
                pageCountbak -= startPage;
            }
            // Statements from CommonFunction.GetReindexStat for both tables are appended last, so
            // they run after all data has moved in the same batch.
            sql = CommonFunction.GetReindexStat(ctx, "T_STK_LOCKSTOCKLOG");
            lstSql.Add(new SqlObject(sql, param));
            sql = CommonFunction.GetReindexStat(ctx, "T_STK_LOCKSTOCKLOGBAK");
            lstSql.Add(new SqlObject(sql, param));
    
            // Nothing is written before this call: validation messages and counts are set first,
            // and all collected statements are then sent together with 240 as the time argument.
            DBUtils.ExecuteBatchWithTime(ctx, lstSql,240);
            return dic;
        }

        /// <summary>
        /// Copies lot bill-trace rows dated on or before each organization's action date into
        /// T_BD_LOTMASTERBILLTRACEBAK and deletes them from T_BD_LOTMASTERBILLTRACE. Each
        /// temp-table row is validated first, and the method returns the organization IDs that
        /// passed, or null when none did.
        /// </summary>
        private List<long> BackupLotTrace(Context ctx, String tempTableName, int tmpDataCount, List<StockOrgOperateResult> rets)
        {
            string msg1 = ResManager.LoadKDString("备份数据失败，执行日期不能大于当前日期的前三个月。", "004001030029629", SubSystemType.SCM);
            string msg2 = ResManager.LoadKDString("备份数据失败，执行日期需要大于最近备份日期。", "004001030029624", SubSystemType.SCM);
            string msg = "";
            ITimeService timeService = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            DateTime dtCurrent = timeService.GetSystemDateTime(ctx);

            string sql = $"select * from {tempTableName} ";
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql))
            {
                while (dr.Read())
                {
                    msg = "";
                    DateTime dt;
                    dt = Convert.ToDateTime(dr["FACTIONDATE"]);
                    // The action date must be at least three months before the system date, so one
                    // two months back fails with msg1; otherwise, if a last backup exists, the
                    // action date must be strictly later than it, and an equal date fails with
                    // msg2.
                    if (dt.AddMonths(3) > dtCurrent.Date)
                    {
                        msg = msg1;
                    }
                    else if (!(dr["FLASTBACKDATE"] is System.DBNull) && dt <= Convert.ToDateTime(dr["FLASTBACKDATE"]))
                    {
                        msg = msg2;
                    }
                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        var res = rets.First(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                        res.OperateSuccess = false;
                        res.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = msg });
                    }
                }

                dr.Close();
            }

            List<long> dic = rets.Where(p => p.OperateSuccess).Select(p => p.StockOrgID).ToList();
            if (dic.Count < 1)
            {
                return null;
            }
            string fidlist = "";
            bool idsAsTableParam = false;
            if (dic.Count < 10)
            {
                fidlist = string.Join(",", dic.Distinct());
            }
            else
            {
                fidlist = $@" SELECT /*+ cardinality(b {dic.Distinct().Count()})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ";
                idsAsTableParam = true;
            }
            var param = new List<SqlParam>();
            if (idsAsTableParam)
            {
                param.Add(new SqlParam("@FID", KDDbType.udt_inttable, dic.Distinct().ToArray()));
            }

            long totalPage = 0;
            // Trace rows are joined to T_BD_LOTMASTER by FLOTID and grouped by the lot's
            // FUSEORGID, which serves as their organization; rows with a bill date on or before
            // the action date are counted.
            sql = $@"SELECT /*+ cardinality(T1 {tmpDataCount})*/ COUNT(1) FCOUNT,T2.FUSEORGID FORGID
FROM T_BD_LOTMASTERBILLTRACE T0 INNER JOIN T_BD_LOTMASTER T2 ON T0.FLOTID = T2.FLOTID
INNER JOIN {tempTableName} T1 ON T2.FUSEORGID = T1.FORGID AND T0.FBILLDATE <= T1.FACTIONDATE
WHERE T2.FUSEORGID IN ({fidlist}) GROUP BY T2.FUSEORGID";
            msg = ResManager.LoadKDString("备份数据成功，共备份了{0}条数据！", "004001030029625", SubSystemType.SCM);
            Dictionary<long, long> result = new Dictionary<long, long>();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx,sql, param))
            {
                while (dr.Read())
                {
                    long count = Convert.ToInt64(dr["FCOUNT"]);
                    totalPage += count;
                    result[Convert.ToInt64(dr["FORGID"])] = count;
                }
                dr.Close();
            }
            foreach (var ret in rets)
            {
                if (!dic.Contains(ret.StockOrgID))
                    continue;
                long val = 0;
                result.TryGetValue(ret.StockOrgID, out val);
                ret.OperateSuccess = true;
                ret.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = string.Format(msg, val) });
            }

            List<SqlObject> lstSql = new List<SqlObject>();
            // Deleting backup rows that share a FBILLTRACEID with the rows about to be copied
            // keeps a repeated backup from duplicating them.
            sql = $@"DELETE FROM T_BD_LOTMASTERBILLTRACEBAK WHERE FBILLTRACEID IN (SELECT /*+ cardinality(T1 {tmpDataCount})*/ T0.FBILLTRACEID
FROM T_BD_LOTMASTERBILLTRACE T0 INNER JOIN T_BD_LOTMASTER T2 ON T0.FLOTID = T2.FLOTID
INNER JOIN {tempTableName} T1 ON T2.FUSEORGID = T1.FORGID AND T0.FBILLDATE <= T1.FACTIONDATE
WHERE T2.FUSEORGID IN ({fidlist}))";
            lstSql.Add(new SqlObject(sql, param));

            long pageSize = 0;
            long startPage = 0;
            GetStkDataOperatePageInfo(ctx, totalPage, out pageSize, out startPage);
            long pageCount = DBUtils.ExecuteScalar(ctx, "SELECT COUNT(1) FROM T_BD_LOTMASTERBILLTRACE", 0L);
            long pageCountbak = DBUtils.ExecuteScalar(ctx, "SELECT COUNT(1) FROM T_BD_LOTMASTERBILLTRACEBAK", 0L);
            for (int i = 0; i < pageSize; i++)
            {
                // Each pass copies up to startPage rows, stamping the action date as FBACKUPDATE
                // and the lot's use organization as FORGID; that FORGID is what the following
                // delete filters on.
                sql = $@"INSERT INTO T_BD_LOTMASTERBILLTRACEBAK (FBILLTRACEID,FLOTID,FSEQ,FBILLFORMID,FBILLNO,
FBILLID,FBILLDATE,FBILLENTRYID,FBILLSEQ,FUNITID,FQTY,FBASEUNITID,FBASEQTY,FSECUNITID,FSECQTY,FORDERTYPE,FORDERNO,FORDERSEQ,
FLOTFIELDKEY,FSTOCKDIRECT,FBILLCANCELSTATUS,FINSTOCKDATETMP,FBACKUPDATE,FORGID)
SELECT /*+ cardinality(T1 {tmpDataCount})*/ TOP {startPage} T0.FBILLTRACEID,T0.FLOTID,T0.FSEQ,T0.FBILLFORMID,T0.FBILLNO,T0.FBILLID,T0.FBILLDATE,T0.FBILLENTRYID,T0.FBILLSEQ,
T0.FUNITID,T0.FQTY,T0.FBASEUNITID,T0.FBASEQTY,T0.FSECUNITID,T0.FSECQTY,T0.FORDERTYPE,T0.FORDERNO,T0.FORDERSEQ,
T0.FLOTFIELDKEY,T0.FSTOCKDIRECT,T0.FBILLCANCELSTATUS,T0.FINSTOCKDATETMP,T1.FACTIONDATE,T2.FUSEORGID
FROM T_BD_LOTMASTERBILLTRACE T0 INNER JOIN T_BD_LOTMASTER T2 ON T0.FLOTID = T2.FLOTID
INNER JOIN {tempTableName} T1 ON T2.FUSEORGID = T1.FORGID AND T0.FBILLDATE <= T1.FACTIONDATE
WHERE T2.FUSEORGID IN ({fidlist})";
                lstSql.Add(new SqlObject(sql, param));
                // The delete removes every live trace row whose ID is now in the backup table for
                // these organizations, which drops the copied rows out of the next pass's SELECT;
                // IN is used when the live table is at least as large as the backup, EXISTS
                // otherwise.
                if (pageCount >= pageCountbak)
                {
                    sql = $@"DELETE FROM T_BD_LOTMASTERBILLTRACE WHERE FBILLTRACEID IN (SELECT FBILLTRACEID
FROM T_BD_LOTMASTERBILLTRACEBAK WHERE FORGID IN ({fidlist}))";
                }
                else
                {
                    sql = $@"DELETE FROM T_BD_LOTMASTERBILLTRACE WHERE EXISTS (SELECT 1
FROM T_BD_LOTMASTERBILLTRACEBAK T0 WHERE T_BD_LOTMASTERBILLTRACE.FBILLTRACEID = T0.FBILLTRACEID AND T0.FORGID IN ({fidlist}))";
                }
                lstSql.Add(new SqlObject(sql, param));
                // The estimates move opposite to the restore: the live count shrinks and the
                // backup count grows by startPage each pass.
                pageCount -= startPage;
                pageCountbak += startPage;
            }

            // This batch carries no GetReindexStat statements, only the delete, insert and delete
            // statements built above.
            DBUtils.ExecuteBatchWithTime(ctx, lstSql, 240);
            return dic;
        }
    }
}
