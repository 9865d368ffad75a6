/*
 * Moves inventory-log rows from their backup table back into the live log, and copies lock-stock
 * log rows into their backup table, for the stock organisations listed in a temp table. Both
 * methods follow the same sequence. They validate each temp-table row's action date against its
 * last backup date and mark failures in the shared rets list, then count the rows to move per
 * organisation and record a message with that count. Next they build one list of SQL statements: a
 * delete that clears duplicates from the target table, paged insert/delete pairs sized by
 * GetStkDataOperatePageInfo, and reindex statements for both tables, all run together in one batch
 * call. Each method returns the organisation IDs it processed, or null when none passed
 * validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Utils;
using IxbeNo.SCM.Common.BusinessEntity;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    public partial class StockCloseService : IStockCloseService
    {

        #region [还原备份日志]
        /// <summary>
        ///  还原备份日志
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tempTableName">临时表名</param>
        /// <param name="tmpDataCount">临时表行数</param>
        /// <param name="rets">返回结果</param>
        /// <returns>操作成功的库存组织ID列表</returns>
        private List<long> RestoreInvLog(Context ctx, string tempTableName, int tmpDataCount,
            List<StockOrgOperateResult> rets)
        {
            var errOutTime = ResManager.LoadKDString("还原数据失败，执行日期不能大于最近备份日期。", "004001030029626", SubSystemType.SCM);
            var errNoBak = ResManager.LoadKDString("还原数据失败，还未执行过备份操作。", "004001030029627", SubSystemType.SCM);
            var errInfoTemp = "";
            var sql_reader = string.Format("select * from {0} ", tempTableName);
            // 校验规则 执行日期不能大于最近备份日期
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql_reader))
            {
                while (dr.Read())
                {
                    // errInfoTemp is reset for each row so that one organisation's error is not
                    // carried over to the next.
                    errInfoTemp = "";
                    var operateDate = Convert.ToDateTime(dr["FACTIONDATE"]);
                    // A DBNull FLASTBACKDATE means the organisation has never been backed up, so
                    // the else branch rejects it. Otherwise the action date must not be later than
                    // the last backup. Example: with the last backup on day 10, an action date of
                    // day 12 fails, and day 10 passes because only a strictly later date is
                    // rejected.
                    if (!(dr["FLASTBACKDATE"] is DBNull))
                    {
                        if (operateDate > Convert.ToDateTime(dr["FLASTBACKDATE"]))
                        {
                            errInfoTemp = errOutTime;
                        }
                    }
                    else
                    {
                        errInfoTemp = errNoBak;
                    }
                    if(!string.IsNullOrWhiteSpace(errInfoTemp))
                    {
                        // First throws if the temp table holds a FORGID that has no entry in rets,
                        // so the caller must build rets for every organisation in the temp table.
                        var curRet = rets.First(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                        curRet.OperateSuccess = false;
                        curRet.ErrInfo.Add(new OperateErrorInfo()
                        {
                            ErrMsg = errInfoTemp
                        });
                    }
                }
                dr.Close();
            }

            // 校验通过的库存组织id列表
            List<long> stockOrgIds = rets.Where(p => p.OperateSuccess).Select(p => p.StockOrgID).ToList();
            // stockOrgIds keeps only entries that are still successful, which also leaves out
            // entries marked failed before this method was called. When none are left the method
            // returns null, not an empty list, so callers must check for null.
            if (stockOrgIds.Count < 1)
            {
                return null;
            }
            string filter1 = "";
            bool extParam = false;
            // Fewer than 10 organisations are written inline as a literal list, e.g. IDs 101 and
            // 102 give IN (101,102). With 10 or more, the IN clause becomes a subquery that splits
            // the @FID table parameter, and its cardinality hint carries the distinct count.
            // filter1 is reused in every statement below, so each of them is given sqlParams.
            if (stockOrgIds.Count < 10)
            {
                filter1 = string.Join(",", stockOrgIds.Distinct());
            }
            else
            {
                filter1 = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", stockOrgIds.Distinct().Count());
                extParam = true;
            }

            // 拼接Param
            List<SqlParam> sqlParams = new List<SqlParam>();
            if (extParam)
            {
                // @FID is added only in the subquery case, yet the same sqlParams list is attached
                // to every statement in the batch, including those that never reference @FID.
                sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, stockOrgIds.Distinct().ToArray()));
            }
            // 需还原的总条数
            long delNumber = 0;
            // 查询各库存组织需还原的条数
           sql_reader = string.Format(@"SELECT /*+ cardinality(T1 {0})*/ COUNT(1) FCOUNT,T0.FORGID FORGID
FROM T_STK_INVENTORYLOGBAK T0 INNER JOIN {1} T1 ON T0.FORGID = T1.FORGID AND T0.FUPDATETIME >= T1.FACTIONDATE
WHERE T0.FORGID IN ({2}) GROUP BY T0.FORGID",
                 tmpDataCount, tempTableName, filter1);
             // errInfoTemp now holds the success template, whose {0} takes the row count. The
             // count query above selects backup rows updated on or after each organisation's
             // action date, which is the same join and filter used by the delete and insert
             // statements below. Its cardinality hint passes tmpDataCount as the temp table's row
             // count.
             errInfoTemp = ResManager.LoadKDString("还原数据成功，共还原了{0}条数据！", "004001030029628", SubSystemType.SCM);
            Dictionary<long, long> opRowRows = new Dictionary<long, long>();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql_reader, sqlParams))
            {
                while (dr.Read())
                {
                    var rows = Convert.ToInt64(dr["FCOUNT"]);
                    delNumber += rows;
                    // delNumber sums the counts of all organisations and drives the paging, while
                    // opRowRows keeps each organisation's own count for its message.
                    opRowRows[Convert.ToInt64(dr["FORGID"])] = rows;
                }
                dr.Close();
            }

            foreach (var curRet in rets)
            {
                if (stockOrgIds.Contains(curRet.StockOrgID))
                {
                    long opMsgNum = 0;
                    // An organisation with no matching backup rows has no dictionary entry, so
                    // TryGetValue leaves 0 and the message reports zero rows. The success text
                    // goes into ErrInfo, the same list that holds failures.
                    opRowRows.TryGetValue(curRet.StockOrgID, out opMsgNum);
                    curRet.OperateSuccess = true;
                    curRet.ErrInfo.Add(new OperateErrorInfo()
                    {
                        ErrMsg = string.Format(errInfoTemp, opMsgNum)
                    });
                }
            }


            #region 删除日志表
            // Statements are only collected here, and no table changes until the batch runs at the
            // end. Because of that, the counts read above and below all reflect the tables before
            // any change.
            List<SqlObject> batSql = new List<SqlObject>();

            // 执行批量修改SQL 备份的日志数据需要还原至台帐
            sql_reader = string.Format(@"DELETE FROM T_STK_INVENTORYLOG WHERE FLOGID IN (SELECT /*+ cardinality(T1 {0})*/ T0.FLOGID
FROM T_STK_INVENTORYLOGBAK T0 INNER JOIN {1} T1 ON T0.FORGID = T1.FORGID AND T0.FUPDATETIME >= T1.FACTIONDATE
WHERE T0.FORGID IN ({2}))",
                 tmpDataCount, tempTableName, filter1);
            // Removes live log rows whose FLOGID is about to be copied back from backup, so the
            // paged inserts do not create a second row with the same FLOGID.
            batSql.Add(new SqlObject(sql_reader, sqlParams));

            #endregion

            // 分页将备份数据插回日志表并删除已还原的备份数据，最后重建索引
            long datePageNumber = 0;
            long datePageValue = 0;
            // GetStkDataOperatePageInfo turns the total row count into a number of pages and a
            // page size. Each page then adds one insert and one delete to the batch.
            GetStkDataOperatePageInfo(ctx, delNumber, out datePageNumber, out datePageValue);//分页获取数量
            // These table sizes are read only to choose between the IN and EXISTS forms of each
            // page's delete. After each page they are shifted by the page size as an estimate and
            // are not queried again.
            long dataRow = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_INVENTORYLOG", 0L);
            long dataBakRow = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_INVENTORYLOGBAK", 0L);
            for (int i = 0; i < datePageNumber; i++)
            {
                // Each page copies the TOP page-size backup rows that match the same join and
                // filter back into the log table. A later page picks new rows only because the
                // delete that follows removes the restored rows from the backup table.
                sql_reader = string.Format(@"INSERT INTO T_STK_INVENTORYLOG (FLOGID,FINVENTORYID,FSOURFORMID,FSOURENTITYKEY,
FSOURQTYFIELDKEY,FSOURSECQTYFIELDKEY,FSOURENTRYID,FUPDATETIME,FUPDATEBASEQTY,FUPDATEBASEUNITID,FUPDATESECQTY,
FUPDATESECUNITID,FOPERATIONNUMBER,FTRANID)
SELECT /*+ cardinality(T1 {0})*/ TOP {1} T0.FLOGID,T0.FINVENTORYID,T0.FSOURFORMID,T0.FSOURENTITYKEY,T0.FSOURQTYFIELDKEY,
T0.FSOURSECQTYFIELDKEY,T0.FSOURENTRYID,T0.FUPDATETIME,T0.FUPDATEBASEQTY,T0.FUPDATEBASEUNITID,T0.FUPDATESECQTY,
T0.FUPDATESECUNITID,T0.FOPERATIONNUMBER,T0.FTRANID
FROM T_STK_INVENTORYLOGBAK T0 INNER JOIN {2} T1 ON T0.FORGID = T1.FORGID AND T0.FUPDATETIME >= T1.FACTIONDATE
WHERE T0.FORGID IN ({3})",
                     tmpDataCount, datePageValue, tempTableName, filter1);
                batSql.Add(new SqlObject(sql_reader, sqlParams));
                // Both delete forms remove backup rows whose FLOGID now exists in the log table,
                // with no organisation filter. IN is chosen while the backup table is estimated to
                // be at least as large as the log table, EXISTS otherwise. Example: log 5000,
                // backup 8000 and page size 2000 give IN on the first page, then estimates of 7000
                // and 6000, so EXISTS from the second page on.
                if (dataBakRow >= dataRow)
                {
                    sql_reader = @"DELETE FROM T_STK_INVENTORYLOGBAK WHERE FLOGID IN (SELECT FLOGID FROM T_STK_INVENTORYLOG)";
                }
                else
                {
                    sql_reader = @"DELETE FROM T_STK_INVENTORYLOGBAK WHERE EXISTS (SELECT 1 FROM T_STK_INVENTORYLOG T0 WHERE 
T_STK_INVENTORYLOGBAK.FLOGID = T0.FLOGID)";
                }
                batSql.Add(new SqlObject(sql_reader, sqlParams));
                // The estimate shifts by a full page even when the last page moves fewer rows.
                dataRow += datePageValue;
                dataBakRow -= datePageValue;
            }
            // Reindex statements for both tables are appended last, so they run after every page
            // within the same batch.
            sql_reader = CommonFunction.GetReindexStat(ctx, "T_STK_INVENTORYLOG");
            batSql.Add(new SqlObject(sql_reader, sqlParams));
            sql_reader = CommonFunction.GetReindexStat(ctx, "T_STK_INVENTORYLOGBAK");
            batSql.Add(new SqlObject(sql_reader, sqlParams));
            // 执行批量语句
            DBUtils.ExecuteBatchWithTime(ctx, batSql, 240);
            // Returns every organisation that passed validation, whether or not any rows were
            // found for it.
            return stockOrgIds;
        }
        #endregion


        #region [备份锁库日志]
        /// <summary>
        ///  备份锁库日志
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tempTableName">临时表名</param>
        /// <param name="tmpDataCount">临时表行数</param>
        /// <param name="rets">返回结果</param>
        /// <returns>操作成功的库存组织ID列表</returns>
        private List<long> BackupLockLog(Context ctx, string tempTableName, int tmpDataCount,
            List<StockOrgOperateResult> rets)
        {
            var errOutTime = ResManager.LoadKDString("备份数据失败，执行日期不能大于当前日期的前三个月。", "004001030029629", SubSystemType.SCM);
            var errInCloseTime = ResManager.LoadKDString("备份数据失败，执行日期需要大于最近备份日期。", "004001030029624", SubSystemType.SCM);
            var errInfoTemp = "";
            // The system date comes from ITimeService, and only its date part is compared below.
            var date = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            var sql_reader = string.Format("select * from {0} ", tempTableName);
            // 校验规则 执行日期不能晚于当前日期的前三个月，且需大于最近备份日期
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql_reader))
            {
                while (dr.Read())
                {
                    errInfoTemp = "";
                    var closeDate = Convert.ToDateTime(dr["FLASTCLOSEDATE"]);
                    var operateDate = Convert.ToDateTime(dr["FACTIONDATE"]);
                    // An action date passes only if adding three months still lands on or before
                    // today. An action date exactly three months back passes, because only a
                    // strictly later result is rejected.
                    if (operateDate.AddMonths(3) > date.Date)
                    {
                        errInfoTemp = errOutTime;
                    }
                    else if (!(dr["FLASTBACKDATE"] is DBNull))
                    {
                        // Once the age check passes and a last backup date exists, the action date
                        // must be strictly later than it, so backing up again to the same date is
                        // rejected. With no earlier backup, any action date old enough passes.
                        if (operateDate <= Convert.ToDateTime(dr["FLASTBACKDATE"]))
                        {
                            errInfoTemp = errInCloseTime;
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(errInfoTemp))
                    {
                        // As in the restore path, each FORGID read from the temp table needs a
                        // matching rets entry or First throws.
                        var curRet = rets.First(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                        curRet.OperateSuccess = false;
                        curRet.ErrInfo.Add(new OperateErrorInfo()
                        {
                            ErrMsg = errInfoTemp
                        });
                    }
                }
                dr.Close();
            }

            // 校验通过的库存组织id列表
            List<long> stockOrgIds = rets.Where(p => p.OperateSuccess).Select(p => p.StockOrgID).ToList();
            // The null return and the inline-or-subquery organisation filter work the same way as
            // in RestoreInvLog.
            if (stockOrgIds.Count < 1)
            {
                return null;
            }
            string filter1 = "";
            bool extParam = false;
            if (stockOrgIds.Count < 10)
            {
                filter1 = string.Join(",", stockOrgIds.Distinct());
            }
            else
            {
                filter1 = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", stockOrgIds.Distinct().Count());
                extParam = true;
            }

            // 拼接Param
            List<SqlParam> sqlParams = new List<SqlParam>();
            if (extParam)
            {
                sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, stockOrgIds.Distinct().ToArray()));
            }
            // 需备份的总条数
            long delNumber = 0;
            // 查询各库存组织需备份的条数
           sql_reader = string.Format(@"SELECT /*+ cardinality(T1 {0})*/ COUNT(1) FCOUNT,T0.FSTOCKORGID FORGID
FROM T_STK_LOCKSTOCKLOG T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FOPERATEDATE < FCOMPDATE
WHERE T0.FSTOCKORGID IN ({2}) GROUP BY T0.FSTOCKORGID ",
                 tmpDataCount, tempTableName, filter1);
             // The rows to back up are lock log rows whose FOPERATEDATE is earlier than FCOMPDATE,
             // joined to the temp table by organisation. The same join and filter recur in the
             // delete and insert statements that follow.
             errInfoTemp = ResManager.LoadKDString("备份数据成功，共备份了{0}条数据！", "004001030029625", SubSystemType.SCM);
            Dictionary<long, long> opRowRows = new Dictionary<long, long>();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql_reader, sqlParams))
            {
                while (dr.Read())
                {
                    var rows = Convert.ToInt64(dr["FCOUNT"]);
                    delNumber += rows;
                    opRowRows[Convert.ToInt64(dr["FORGID"])] = rows;
                }
                dr.Close();
            }

            foreach (var curRet in rets)
            {
                if (stockOrgIds.Contains(curRet.StockOrgID))
                {
                    long opMsgNum = 0;
                    opRowRows.TryGetValue(curRet.StockOrgID, out opMsgNum);
                    // Organisations with no qualifying lock log rows still count as successful and
                    // report zero rows.
                    curRet.OperateSuccess = true;
                    curRet.ErrInfo.Add(new OperateErrorInfo()
                    {
                        ErrMsg = string.Format(errInfoTemp, opMsgNum)
                    });
                }
            }


            #region 删除日志表
            List<SqlObject> batSql = new List<SqlObject>();

            // 先删除备份表中已存在的待备份记录
            sql_reader = string.Format(@"DELETE FROM T_STK_LOCKSTOCKLOGBAK WHERE FID IN (SELECT /*+ cardinality(T1 {0})*/ T0.FID
FROM T_STK_LOCKSTOCKLOG T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FOPERATEDATE < FCOMPDATE
WHERE T0.FSTOCKORGID IN ({2}))",
                 tmpDataCount, tempTableName, filter1);
            // Clears backup rows that share an FID with any lock log row about to be copied, so
            // the paged inserts do not duplicate FIDs in the backup table.
            batSql.Add(new SqlObject(sql_reader, sqlParams));
   
            #endregion

            // 分页将日志数据插入备份表并删除已备份的日志数据，最后重建索引
            long datePageNumber = 0;
            long datePageValue = 0;
            // The total count sets the number of pages and the page size, as in the restore path.
            GetStkDataOperatePageInfo(ctx, delNumber, out datePageNumber, out datePageValue);//分页获取数量
            long dataRow = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_LOCKSTOCKLOG", 0L);
            long dataBakRow = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_LOCKSTOCKLOGBAK", 0L);
            for (int i = 0; i < datePageNumber; i++)
            {
                // Each page copies the TOP page-size qualifying lock log rows into the backup
                // table, writing the temp table's FACTIONDATE into FBACKUPDATE.
                sql_reader = string.Format(@"INSERT INTO T_STK_LOCKSTOCKLOGBAK (FID,FLOCKTYPE,FOPERATETYPE,FOPERATORID,
FOPERATEDATE,FSTOCKORGID,FOBJECTID,FBILLTYPEID,FBIZBILLNO,FBILLID,FBILLSEQ,FENTIRYKEY,FBILLDETAILID,FMATERIALID,
FBOMID,FMTONO,FPROJECTNO,FAUXPROPID,FLOT,FPRODUCEDATE,FEXPIRYDATE,FSTOCKID,FSTOCKLOCID,FOWNERTYPEID,FOWNERID,
FKEEPERTYPEID,FKEEPERID,FSTOCKSTATUSID,FUNITID,FQTY,FBASEUNITID,FBASEQTY,FSECUNITID,FSECQTY,FLOCKSTOCKID,
FBILLNO,FRESERVEDATE,FRESERVEDAYS,FRELEASEDATE,FBACKUPDATE,FREQUESTNOTE,FSUPPLYNOTE,FUNLOCKNOTE,FRESERVELINKENTRYID)
SELECT /*+ cardinality(T1 {0})*/ TOP {1} T0.FID,T0.FLOCKTYPE,T0.FOPERATETYPE,T0.FOPERATORID,T0.FOPERATEDATE,T0.FSTOCKORGID,T0.FOBJECTID,T0.FBILLTYPEID,
T0.FBIZBILLNO,T0.FBILLID,T0.FBILLSEQ,T0.FENTIRYKEY,T0.FBILLDETAILID,T0.FMATERIALID,T0.FBOMID,T0.FMTONO,T0.FPROJECTNO,
T0.FAUXPROPID,T0.FLOT,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FSTOCKID,T0.FSTOCKLOCID,T0.FOWNERTYPEID,T0.FOWNERID,
T0.FKEEPERTYPEID,T0.FKEEPERID,T0.FSTOCKSTATUSID,T0.FUNITID,T0.FQTY,T0.FBASEUNITID,T0.FBASEQTY,T0.FSECUNITID,
T0.FSECQTY,T0.FLOCKSTOCKID,T0.FBILLNO,T0.FRESERVEDATE,T0.FRESERVEDAYS,T0.FRELEASEDATE,T1.FACTIONDATE,T0.FREQUESTNOTE,
T0.FSUPPLYNOTE,T0.FUNLOCKNOTE,T0.FRESERVELINKENTRYID
FROM T_STK_LOCKSTOCKLOG T0 INNER JOIN {2} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FOPERATEDATE < FCOMPDATE
WHERE T0.FSTOCKORGID IN ({3})",
                     tmpDataCount, datePageValue, tempTableName, filter1);
                batSql.Add(new SqlObject(sql_reader, sqlParams));
                // The delete removes lock log rows whose FID is now in the backup table for the
                // filtered organisations. IN is used while the log table is estimated to be at
                // least as large as the backup table, EXISTS otherwise. Removing the copied rows
                // is what lets the next page's TOP select new rows.
                if (dataRow >= dataBakRow)
                {
                    sql_reader = string.Format(@"DELETE FROM T_STK_LOCKSTOCKLOG WHERE FID IN (SELECT FID
FROM T_STK_LOCKSTOCKLOGBAK WHERE FSTOCKORGID IN ({0}))",
                     filter1);
                }
                else
                {
                    sql_reader = string.Format(@"DELETE FROM T_STK_LOCKSTOCKLOG WHERE EXISTS (SELECT 1
FROM T_STK_LOCKSTOCKLOGBAK T0 WHERE T_STK_LOCKSTOCKLOG.FID = T0.FID AND T0.FSTOCKORGID IN ({0}))",
                     filter1);
                }
                batSql.Add(new SqlObject(sql_reader, sqlParams));
                // The estimate moves one page from the log table to the backup table, the reverse
                // of the restore loop.
                dataRow -= datePageValue;
                dataBakRow += datePageValue;
            }
            // Both lock tables are reindexed after all pages, within the same batch.
            sql_reader = CommonFunction.GetReindexStat(ctx, "T_STK_LOCKSTOCKLOG");
            batSql.Add(new SqlObject(sql_reader, sqlParams));
            sql_reader = CommonFunction.GetReindexStat(ctx, "T_STK_LOCKSTOCKLOGBAK");
            batSql.Add(new SqlObject(sql_reader, sqlParams));
            // 执行批量语句
            DBUtils.ExecuteBatchWithTime(ctx, batSql, 240);
            // The returned list holds the organisations that passed validation. The batch call
            // above executes every collected statement before this return.
            return stockOrgIds;
        }
        #endregion

    }
}
