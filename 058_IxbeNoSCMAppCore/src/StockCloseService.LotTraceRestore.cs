/*
 * Moves batch-trace rows and stock-balance occurrence log rows between live tables and their
 * backup tables, for the stock organizations listed in a caller-filled temp table. Both methods
 * work the same way. They check each temp row's dates and mark the matching result failed. They
 * count the affected rows of the orgs still marked successful and write that count as a message.
 * Then they queue a pre-delete plus paged insert/delete statements, run together in one batch.
 * Restore copies backed-up trace rows back to the live table. Backup moves old log rows into the
 * backup table and adds reindex/statistics statements.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core;
using IxbeNo.SCM.App.Utils;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Core
{
    public partial class StockCloseService : IStockCloseService
    {
        #region 还原

        /// <summary>
        /// 恢复保质期明细数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempTableName"></param>
        /// <param name="tmpDataCount"></param>
        /// <param name="rets"></param>
        /// <returns></returns>
        private List<long> RestoreLotTrace(Context ctx, string tempTableName, int tmpDataCount, List<StockOrgOperateResult> rets)
        {
            //还原数据失败，执行日期不能大于最近备份日期。
            var invalidDateMsg1 = ResManager.LoadKDString("还原数据失败，执行日期不能大于最近备份日期。", "004001030029626", SubSystemType.SCM);
            //还原数据失败，还未执行过备份操作
            var invalidDateMsg2 = ResManager.LoadKDString("还原数据失败，还未执行过备份操作。", "004001030029627", SubSystemType.SCM);
            var tmpStr = "";
            var strSql = string.Format("select * from {0} ", tempTableName);

            // Each temp-table row is checked by itself; a failure only marks that org's result and
            // never stops the loop, so several orgs can fail in one call.
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSql))
            {
                while (dr.Read())
                {
                    tmpStr = "";
                    var actionDate = Convert.ToDateTime(dr["FACTIONDATE"]);// 执行日期

                    // Restore needs a previous backup: a NULL last-backup date fails with the
                    // "never backed up" message. Otherwise an action date later than the last
                    // backup date fails, because backed-up rows only go up to that date.
                    if (!(dr["FLASTBACKDATE"] is DBNull))// 最近备份日期
                    {
                        if (actionDate > Convert.ToDateTime(dr["FLASTBACKDATE"]))
                        {
                            tmpStr = invalidDateMsg1;// 还原数据失败，执行日期不能大于最近备份日期。
                        }
                    }
                    else
                    {
                        tmpStr = invalidDateMsg2;// 还原数据失败，还未执行过备份操作
                    }

                    if (!string.IsNullOrWhiteSpace(tmpStr))
                    {
                        // First throws if rets has no entry for this FORGID, so the caller must
                        // supply a result for every org in the temp table.
                        var tempResult = rets.First(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));

                        tempResult.OperateSuccess = false;
                        tempResult.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = tmpStr });
                    }
                }

                dr.Close();
            }

            // Orgs marked failed before this call are also left out here, since only
            // OperateSuccess is checked. When none remain, null is returned and no SQL is run.
            var ids = rets.Where(p => p.OperateSuccess).Select(p => p.StockOrgID).ToList();
            if (ids.Count < 1)
            {
                return null;
            }
            string strWhere = "";
            var isParamtemplate = false;
            // The count is taken before Distinct. With fewer than 10 ids the filter is inlined as
            // a literal list, e.g. 101,102,103 becomes IN (101,102,103). Larger sets go through
            // the fn_StrSplit table function, bound to @FID as an integer-table parameter, which
            // keeps the SQL text short.
            if (ids.Count < 10)
            {
                strWhere = string.Join(",", ids.Distinct());
            }
            else
            {
                strWhere = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", ids.Distinct().Count());
                isParamtemplate = true;
            }
            var paramList = new List<SqlParam>();
            if (isParamtemplate)
            {
                paramList.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids.Distinct().ToArray()));
            }
            //计算总数
            var total = (long)0;
            // Counts, per org, the backup rows that would be restored: rows whose bill date is on
            // or after that org's action date. The cardinality hint passes tmpDataCount as the
            // expected temp-table row count.
            strSql = string.Format(@"SELECT /*+ cardinality(T1 {0})*/ COUNT(1) FCOUNT,T0.FORGID FORGID
FROM T_BD_LOTMASTERBILLTRACEBAK T0 INNER JOIN {1} T1 ON T0.FORGID = T1.FORGID AND T0.FBILLDATE >= T1.FACTIONDATE
WHERE T0.FORGID IN ({2}) GROUP BY T0.FORGID", tmpDataCount, tempTableName, strWhere);
            //还原数据成功，共还原了{0}条数据！
            tmpStr = ResManager.LoadKDString("还原数据成功，共还原了{0}条数据！", "004001030029628", SubSystemType.SCM);
            var tmpKeyValues = new Dictionary<long, long>();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSql, paramList))
            {
                while (dr.Read())
                {
                    var tmpCount = Convert.ToInt64(dr["FCOUNT"]);
                    total += tmpCount;
                    // An org with no matching backup rows returns no group row, so it gets no
                    // dictionary entry here.
                    tmpKeyValues[Convert.ToInt64(dr["FORGID"])] = tmpCount;
                }
                dr.Close();
            }

            foreach (var result in rets)
            {
                if (!ids.Contains(result.StockOrgID))
                {
                    continue;
                }
                var tmpCount = (long)0;
                // TryGetValue leaves tmpCount at 0 for orgs missing from the dictionary, so those
                // orgs still succeed with a message reporting zero rows.
                tmpKeyValues.TryGetValue(result.StockOrgID, out tmpCount);
                result.OperateSuccess = true;
                result.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = string.Format(tmpStr, tmpCount) });
            }

            var tmpList = new List<SqlObject>();
            // Queued first, this removes live rows whose FBILLTRACEID matches a backup row about
            // to be restored. The later INSERT then cannot create duplicate trace ids in the live
            // table.
            strSql = string.Format(@"DELETE FROM T_BD_LOTMASTERBILLTRACE WHERE FBILLTRACEID IN (SELECT /*+ cardinality(T1 {0})*/ T0.FBILLTRACEID
FROM T_BD_LOTMASTERBILLTRACEBAK T0 INNER JOIN {1} T1 ON T0.FORGID = T1.FORGID AND T0.FBILLDATE >= T1.FACTIONDATE
WHERE T0.FORGID IN ({2}))", tmpDataCount, tempTableName, strWhere);
            tmpList.Add(new SqlObject(strSql, paramList));
            var direcLotBackupNum = (long)0;
            var dbLotDealPageNum = (long)0;
            // Splits the total into a number of passes and a page size. The loop below queues one
            // insert and one delete per pass, each moving at most dbLotDealPageNum rows.
            GetStkDataOperatePageInfo(ctx, total, out direcLotBackupNum, out dbLotDealPageNum);
            // 临时库中数据
            var tmpLotMasterBillTraceNum = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_BD_LOTMASTERBILLTRACE", 0);
            // 备份表中数据
            var lotMasterBillTraceBackNum = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_BD_LOTMASTERBILLTRACEBAK", 0);
            // Each pass copies TOP page-size rows from backup to live and then deletes every
            // backup row whose id now exists in the live table. The next pass's TOP therefore
            // reads rows not yet restored. Statements are only queued here, so their order in
            // tmpList is the order they run.
            for (int backupNum = 0; backupNum < direcLotBackupNum; backupNum++)
            {
                //临时库补充数据
                strSql = string.Format(@"INSERT INTO T_BD_LOTMASTERBILLTRACE (FBILLTRACEID,FLOTID,FSEQ,FBILLFORMID,FBILLNO,
FBILLID,FBILLDATE,FBILLENTRYID,FBILLSEQ,FUNITID,FQTY,FBASEUNITID,FBASEQTY,FSECUNITID,FSECQTY,FORDERTYPE,FORDERNO,FORDERSEQ,
FLOTFIELDKEY,FSTOCKDIRECT,FBILLCANCELSTATUS,FINSTOCKDATETMP)
SELECT /*+ cardinality(T1 {0})*/ TOP {1} T0.FBILLTRACEID,T0.FLOTID,T0.FSEQ,T0.FBILLFORMID,T0.FBILLNO,T0.FBILLID,T0.FBILLDATE,T0.FBILLENTRYID,T0.FBILLSEQ,
T0.FUNITID,T0.FQTY,T0.FBASEUNITID,T0.FBASEQTY,T0.FSECUNITID,T0.FSECQTY,T0.FORDERTYPE,T0.FORDERNO,T0.FORDERSEQ,
T0.FLOTFIELDKEY,T0.FSTOCKDIRECT,T0.FBILLCANCELSTATUS,T0.FINSTOCKDATETMP
FROM T_BD_LOTMASTERBILLTRACEBAK T0 INNER JOIN {2} T1 ON T0.FORGID = T1.FORGID AND T0.FBILLDATE >= T1.FACTIONDATE
WHERE T0.FORGID IN ({3})", tmpDataCount, dbLotDealPageNum, tempTableName, strWhere);
                tmpList.Add(new SqlObject(strSql, paramList));
                //删除备份表数据
                if (lotMasterBillTraceBackNum >= tmpLotMasterBillTraceNum)
                {
                    strSql = string.Format(@"DELETE FROM T_BD_LOTMASTERBILLTRACEBAK WHERE FBILLTRACEID IN (SELECT FBILLTRACEID
FROM T_BD_LOTMASTERBILLTRACE)");
                }
                else
                {
                    strSql = string.Format(@"DELETE FROM T_BD_LOTMASTERBILLTRACEBAK WHERE EXISTS (SELECT 1
FROM T_BD_LOTMASTERBILLTRACE T0 WHERE T_BD_LOTMASTERBILLTRACEBAK.FBILLTRACEID = T0.FBILLTRACEID)");
                }
                tmpList.Add(new SqlObject(strSql, paramList));
                // These are estimates only: they shift by the full page size even if a pass moves
                // fewer rows, and they only steer the choice of delete form.
                tmpLotMasterBillTraceNum = tmpLotMasterBillTraceNum + dbLotDealPageNum;
                lotMasterBillTraceBackNum = lotMasterBillTraceBackNum - dbLotDealPageNum;
            }

            // All queued statements run in one batch with a 240 timeout, after the success
            // messages were already written into rets.
            DBUtils.ExecuteBatchWithTime(ctx, tmpList, 240);

            return ids;
        }
        #endregion

        #region 备份

        /// <summary>
        ///备份库存余额发生日志数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempTableName">临时表名</param>
        /// <param name="tmpDataCount">临时表数据量</param>
        /// <param name="rets"></param>
        /// <returns></returns>
        private List<long> BackupBalOccurLog(Context ctx, string tempTableName, int tmpDataCount, List<StockOrgOperateResult> rets)
        {

            //备份数据失败，执行日期不能大于当前日期的前三个月。
            var invalidDateMsg1 = ResManager.LoadKDString("备份数据失败，执行日期不能大于当前日期的前三个月。", "004001030029629", SubSystemType.SCM);
            //备份数据失败，执行日期需要大于最近备份日期。
            var invalidDateMsg2 = ResManager.LoadKDString("备份数据失败，执行日期需要大于最近备份日期。", "004001030029624", SubSystemType.SCM);
            var tmpStr = "";
            var strSql = string.Format("select * from {0} ", tempTableName);
            // The reference date comes from the time service, not the local clock, and only its
            // date part is compared below.
            var now = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSql))
            {
                while (dr.Read())
                {
                    tmpStr = "";
                    var lastClosingDate = Convert.ToDateTime(dr["FLASTCLOSEDATE"]);// 最近结束日期
                    var actionDate = Convert.ToDateTime(dr["FACTIONDATE"]);// 执行日期

                    // The action date must be at least three months in the past: an action date
                    // two months before today fails here. Only when that passes is it compared
                    // with the last backup date, which must be strictly earlier. A NULL last
                    // backup date allows any old-enough date.
                    if (actionDate.AddMonths(3) > now.Date)
                    {
                        tmpStr = invalidDateMsg1;// 备份数据失败，执行日期不能大于当前日期的前三个月。
                    }
                    else if ((!(dr["FLASTBACKDATE"] is DBNull)) && actionDate <= Convert.ToDateTime(dr["FLASTBACKDATE"]))// 最近备份日期
                    {
                        tmpStr = invalidDateMsg2;// 备份数据失败，执行日期需要大于最近备份日期。
                    }

                    if (!string.IsNullOrWhiteSpace(tmpStr))
                    {
                        // Same lookup as in restore: a missing rets entry for a failing FORGID
                        // makes First throw.
                        var tempResult = rets.First(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));

                        tempResult.OperateSuccess = false;
                        tempResult.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = tmpStr });
                    }
                }

                dr.Close();
            }


            // The success filter and IN-list building below repeat the restore logic: null for no
            // orgs, an inline list under 10 ids, otherwise the split-function subquery with @FID.
            var ids = rets.Where(p => p.OperateSuccess).Select(p => p.StockOrgID).ToList();
            if (ids.Count < 1)
            {
                return null;
            }
            string strWhere = "";
            var isParamtemplate = false;
            if (ids.Count < 10)
            {
                strWhere = string.Join(",", ids.Distinct());
            }
            else
            {
                strWhere = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", ids.Distinct().Count());
                isParamtemplate = true;
            }
            var paramList = new List<SqlParam>();
            if (isParamtemplate)
            {
                paramList.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids.Distinct().ToArray()));
            }

            //计算总，并备份
            var total = (long)0;
            // Counts log rows created before the temp table's FCOMPDATE for each org. FCOMPDATE is
            // unqualified here and resolves against the temp table.
            strSql = string.Format(@"SELECT /*+ cardinality(T1 {0})*/ COUNT(1) FCOUNT,T0.FSTOCKORGID FORGID
FROM T_STK_STKBALOCCURLOG T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FCREATETIME < FCOMPDATE
WHERE T0.FSTOCKORGID IN ({2}) GROUP BY T0.FSTOCKORGID ", tmpDataCount, tempTableName, strWhere);
            //备份数据成功，共备份了{0}条数据！
            tmpStr = ResManager.LoadKDString("备份数据成功，共备份了{0}条数据！", "004001030029625", SubSystemType.SCM);
            var tmpKeyValues = new Dictionary<long, long>();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSql, paramList))
            {
                while (dr.Read())
                {
                    var tmpCount = Convert.ToInt64(dr["FCOUNT"]);
                    total += tmpCount;
                    tmpKeyValues[Convert.ToInt64(dr["FORGID"])] = tmpCount;
                }
                dr.Close();
            }

            foreach (var result in rets)
            {
                if (!ids.Contains(result.StockOrgID))
                {
                    continue;
                }
                var tmpCount = (long)0;
                // Orgs with nothing to back up still succeed with a count of 0.
                tmpKeyValues.TryGetValue(result.StockOrgID, out tmpCount);
                result.OperateSuccess = true;
                result.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = string.Format(tmpStr, tmpCount) });
            }

            // The first queued statement deletes backup rows whose FID matches a log row about to
            // be moved, so the paged INSERT cannot hit existing ids.
            var tmpList = new List<SqlObject>();
            //备份表删除已经转移的数据
            strSql = string.Format(@"DELETE FROM T_STK_STKBALOCCURLOGBAK WHERE FID IN (SELECT /*+ cardinality(T1 {0})*/ T0.FID
FROM T_STK_STKBALOCCURLOG T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FCREATETIME < FCOMPDATE
WHERE T0.FSTOCKORGID IN ({2}))", tmpDataCount, tempTableName, strWhere);
            tmpList.Add(new SqlObject(strSql, paramList));
            var direcLotBackupNum = (long)0;
            var dbLotDealPageNum = (long)0;
            // Gives the pass count and page size for the total, as in restore. Here the counters
            // track the live log (shrinking) and the backup table (growing).
            GetStkDataOperatePageInfo(ctx, total, out direcLotBackupNum, out dbLotDealPageNum);
            // 临时库中数据
            var tmpLotMasterBillTraceNum = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_STKBALOCCURLOG", 0);
            // 备份表中数据
            var lotMasterBillTraceBackNum = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_STKBALOCCURLOGBAK", 0);
            for (int backupNum = 0; backupNum < direcLotBackupNum; backupNum++)
            {
                //临时库补充数据
                strSql = string.Format(@"INSERT INTO T_STK_STKBALOCCURLOGBAK (FID,FUPSTOCKFLAG,FFORMID,FQTYADDOPTION,FSTOCKORGID,FMATERIALID,FLOT,
FAUXPROPID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FBASEQTY,FBASEUNITID,FSECQTY,FSECUNITID,FKEEPERID,FKEEPERTYPEID,FOWNERID,FOWNERTYPEID,FBOMID,FMTONO,
FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBILLID,FBILLNO,FBILLDATE,FBILLSTATUS,FBILLCANCELSTATUS,FCREATETIME,FBACKUPDATE,FTRANID)
SELECT /*+ cardinality(T1 {0})*/ TOP {1} T0.FID,T0.FUPSTOCKFLAG,T0.FFORMID,T0.FQTYADDOPTION,T0.FSTOCKORGID,T0.FMATERIALID,T0.FLOT,
T0.FAUXPROPID,T0.FSTOCKID,T0.FSTOCKLOCID,T0.FSTOCKSTATUSID,T0.FBASEQTY,T0.FBASEUNITID,T0.FSECQTY,T0.FSECUNITID,T0.FKEEPERID,T0.FKEEPERTYPEID,
T0.FOWNERID,T0.FOWNERTYPEID,T0.FBOMID,T0.FMTONO,T0.FPROJECTNO,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FBILLID,T0.FBILLNO,T0.FBILLDATE,T0.FBILLSTATUS,
T0.FBILLCANCELSTATUS,T0.FCREATETIME,T1.FACTIONDATE,T0.FTRANID
FROM T_STK_STKBALOCCURLOG T0 INNER JOIN {2} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FCREATETIME < T1.FCOMPDATE
WHERE T0.FSTOCKORGID IN ({3})", tmpDataCount, dbLotDealPageNum, tempTableName, strWhere);
                // FBACKUPDATE is filled from the org's action date, not the current time. The
                // paired delete then removes from the live log every row whose FID is in the
                // backup table for these orgs, so the next pass's TOP skips moved rows.
                tmpList.Add(new SqlObject(strSql, paramList));
                //删除源表数据
                if (tmpLotMasterBillTraceNum >= lotMasterBillTraceBackNum)
                {
                    strSql = string.Format(@"DELETE FROM T_STK_STKBALOCCURLOG WHERE FID IN (SELECT FID
FROM T_STK_STKBALOCCURLOGBAK WHERE FSTOCKORGID IN ({0}))", strWhere);
                }
                else
                {
                    strSql = string.Format(@"DELETE FROM T_STK_STKBALOCCURLOG WHERE EXISTS (SELECT 1
FROM T_STK_STKBALOCCURLOGBAK T0 WHERE T_STK_STKBALOCCURLOG.FID = T0.FID AND T0.FSTOCKORGID IN ({0}))", strWhere);
                }
                tmpList.Add(new SqlObject(strSql, paramList));
                // The estimates move in the opposite direction to restore. They pick IN when the
                // live log is at least as large as the backup table, and EXISTS otherwise.
                tmpLotMasterBillTraceNum = tmpLotMasterBillTraceNum - dbLotDealPageNum;
                lotMasterBillTraceBackNum = lotMasterBillTraceBackNum + dbLotDealPageNum;

            }

            // Reindex/statistics statements for both tables are queued after all moves, so they
            // run last in the same batch and reuse the same parameter list.
            strSql = CommonFunction.GetReindexStat(ctx, "T_STK_STKBALOCCURLOG");
            tmpList.Add(new SqlObject(strSql, paramList));
            strSql = CommonFunction.GetReindexStat(ctx, "T_STK_STKBALOCCURLOGBAK");
            tmpList.Add(new SqlObject(strSql, paramList));
            DBUtils.ExecuteBatchWithTime(ctx, tmpList, 240);

            // Returns the org ids that passed validation. The caller cannot tell from this value
            // how many rows each org moved; that count is only in the rets messages.
            return ids;
        }
        #endregion
    }
}
