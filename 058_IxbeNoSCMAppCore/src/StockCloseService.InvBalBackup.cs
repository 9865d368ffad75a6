/*
 * Stages per-organization stock-close parameters in a session temp table, then uses them either to
 * move inventory balance rows into T_STK_INVBALBAK or to delete dated rows from the log backup
 * tables. InitSTKDataTableData must run first. It creates and fills the temp table, adds one
 * success result per organization entry to rets, and merges in each organization's last close and
 * last backup dates. BackupInvBal then checks those dates and marks failing organizations, and it
 * moves the qualifying rows in pages sized by GetStkDataOperatePageInfo. DeleteSTKDataTableData
 * removes backup rows and backup-profile entries. Both later steps read and update the same rets
 * list and act only on organizations still marked successful.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxbeNo.Core.BD;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Utils;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 库存关账操作Service服务
    /// </summary>
    public partial class StockCloseService : IStockCloseService
    {
        /// <summary>
        /// 初始化库存操作临时表并插入数据
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="funcMark">功能分类(InvBal,InvLog,LockLog,LotTrace,BalOccurLog)</param>
        /// <param name="operateNumber">操作类型(BackUp,Delete)</param>
        /// <param name="orgInfos">库存组织主键集合(FORGID)及最大关账日期(FLASTCLOSETIME)</param>
        /// <param name="rets">存放操作结果</param>
        /// <returns>返回临时表名称</returns>
        private string InitSTKDataTableData(Context ctx, string funcMark, string operateNumber, List<KeyValuePair<long, DateTime>> orgInfos, List<StockOrgOperateResult> rets)
        {
            //一、建库存操作临时表临时表
            //1.1、库存操作临时表列定义
            string columnContent = @"(FSEQ INT NOT NULL DEFAULT(0),
FORGID INT NOT NULL DEFAULT (0),
FACTIONDATE DATETIME NULL,
FLASTCLOSEDATE DATETIME NULL,
FLASTBACKDATE DATETIME NULL,
FCOMPDATE DATETIME NULL)";
            //1.2、库存操作临时表名称
            string tempTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_DataTableOperate", columnContent);

            //二、插入库存数据到库存操作临时表
            //2.1、建库存操作临时表DataTable
            DataTable dt = new DataTable(tempTableName);
            dt.Columns.Add(new DataColumn() { ColumnName = "FSEQ", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
            dt.Columns.Add(new DataColumn() { ColumnName = "FORGID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
            dt.Columns.Add(new DataColumn() { ColumnName = "FACTIONDATE", DataType = typeof(DateTime), AllowDBNull = true });
            // These DataTable columns match the SQL column names so BulkInserts can map them.
            // FLASTCLOSEDATE and FLASTBACKDATE stay null here and are filled by the MERGE
            // statements further down.
            dt.Columns.Add(new DataColumn() { ColumnName = "FLASTCLOSEDATE", DataType = typeof(DateTime), AllowDBNull = true });
            dt.Columns.Add(new DataColumn() { ColumnName = "FLASTBACKDATE", DataType = typeof(DateTime), AllowDBNull = true });
            dt.Columns.Add(new DataColumn() { ColumnName = "FCOMPDATE", DataType = typeof(DateTime), AllowDBNull = true });

            // FSEQ numbers the rows from 1 in the order of orgInfos.
            long loop = 1;
            DataRow row = null;
            StockOrgOperateResult result;
            foreach (KeyValuePair<long, DateTime> p in orgInfos)
            {
                row = dt.NewRow();
                row["FSEQ"] = loop++;
                row["FORGID"] = p.Key;
                row["FACTIONDATE"] = p.Value;
                // FCOMPDATE is the action date plus one day. An action date at midnight of a day
                // gives midnight of the next day, so a "<= FCOMPDATE" test also takes in
                // timestamps from later in the action day itself.
                row["FCOMPDATE"] = p.Value.AddDays(1);
                dt.Rows.Add(row);

                // Every entry starts as a success with an empty, non-null ErrInfo list.
                // BackupInvBal and DeleteSTKDataTableData add messages to that list without
                // creating it.
                result = new StockOrgOperateResult();
                result.StockOrgID = p.Key;
                result.OperateSuccess = true;
                result.ErrInfo = new List<OperateErrorInfo>();
                rets.Add(result);
            }
            //2.2、运用数据库批量插入能力将DataTable插入库存临时表
            DBUtils.BulkInserts(ctx, dt);

            //三、建库存操作临时表索引
            ////3.1、创建关账组织ID索引
            string sql = string.Format("CREATE INDEX IDX_STK_DataTabOp_ORG ON {0}(FORGID)", tempTableName);
            // The FORGID index serves the joins and IN filters on organization in the later
            // statements.
            DBUtils.CreateSessionTemplateTableIndex(ctx, sql);
            ////3.2、根据操作数据和执行的不同操作，建库存临时表主键
            string keyColumn = "FACTIONDATE";
            // For InvLog or LockLog with BackUp or Delete, the clustered index goes on FCOMPDATE,
            // the column the log-table delete joins compare against. Every other combination keeps
            // it on FACTIONDATE.
            if (funcMark == "InvLog" || funcMark == "LockLog")//即时库存流水和库存锁定流水由于数据来源的不同，
            {
                //备份操作根据执行日期与关账日期比较来判断是否为备份数据，而删除操作根据执行日期与关账日期的后一天来比较判断是否为需要删除数据
                if (operateNumber == "BackUp" || operateNumber == "Delete")
                {
                    keyColumn = "FCOMPDATE";
                }
            }
            sql = string.Format(@"CREATE CLUSTERED INDEX IDX_STK_DataTabOp_ACDATE ON {0}({1})", tempTableName, keyColumn);
            DBUtils.CreateSessionTemplateTableIndex(ctx, sql);

            //四、执行SQL语句修改库存临时表，在库存操作临时表插入上次关账日期、上次备份日期
            List<SqlObject> sqlList = new List<SqlObject>();
            // The MERGE statements have no parameters, so an empty parameter list is passed with
            // each.
            List<SqlParam> dummyParam = new List<SqlParam>();
            //4.1、在库存操作临时表插入上次关账日期
            sql = String.Format(@"MERGE /*+ cardinality(T0 {0})*/ INTO {1} T0 
USING (SELECT MAX(FCLOSEDATE) FCLOSEDATE,FORGID FROM T_STK_CLOSEPROFILE WHERE FCATEGORY = 'STK' GROUP BY FORGID) T1
ON (T0.FORGID = T1.FORGID)
WHEN MATCHED THEN UPDATE
SET T0.FLASTCLOSEDATE = T1.FCLOSEDATE ", dt.Rows.Count, tempTableName);
            // The subquery takes each organization's latest STK close date. An organization with
            // no matching profile row keeps FLASTCLOSEDATE null, which BackupInvBal reports as
            // never closed. The row count only feeds the cardinality hint.
            sqlList.Add(new SqlObject(sql, dummyParam));
            //4.2、在库存操作临时表插入上次备份日期
            sql = String.Format(@"MERGE /*+ cardinality(T0 {0})*/ INTO {1} T0 
USING (SELECT MAX(FBACKUPDATE) FBACKUPDATE,FORGID FROM T_STK_BACKUPPROFILE WHERE FCATEGORY = 'STK' AND FKEY = '{2}' GROUP BY FORGID) T1
ON (T0.FORGID = T1.FORGID)
WHEN MATCHED THEN UPDATE
SET T0.FLASTBACKDATE = T1.FBACKUPDATE ", dt.Rows.Count, tempTableName, funcMark);
            // FKEY is matched to funcMark, so each function kind has its own latest backup date
            // per organization. funcMark is placed directly into the SQL text.
            sqlList.Add(new SqlObject(sql, dummyParam));

            // Both merges run as one batch after the bulk insert, because they update rows that
            // must already exist.
            DBUtils.ExecuteBatch(ctx, sqlList);

            // Callers pass this name back to the backup and delete methods together with the row
            // count used in cardinality hints.
            return tempTableName;
        }

        /// <summary>
        /// 删除库存数据
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tempTableName">库存临时表名称</param>
        /// <param name="funcMark">功能分类(InvBal,InvLog,LockLog,LotTrace,BalOccurLog)</param>
        /// <param name="rets">存放操作结果</param>
        /// <param name="tmpDataCount">库存临时表数据行数</param>
        private void DeleteSTKDataTableData(Context ctx, string tempTableName, string funcMark, List<StockOrgOperateResult> rets, int tmpDataCount)
        {
            //1、初始化功能分类相关变量
            string tableName = "";
            string orgColumnName = "";
            string joinCondition = "";
            string idColumnName = "";

            // The switch picks the backup table, its organization column, the date condition
            // against the temp table, and the key column used to identify rows to delete.
            switch (funcMark)
            {
                //1.1、即时库存备份数据表
                case "InvLog":
                    tableName = "T_STK_INVENTORYLOGBAK";
                    orgColumnName = "FORGID";
                    // A log row qualifies when its update time is on or before FCOMPDATE, so rows
                    // stamped during the action day are included.
                    joinCondition = " T0.FUPDATETIME <= T1.FCOMPDATE ";
                    idColumnName = "FLOGID";
                    break;
                //1.2、库存锁定流水备份表
                case "LockLog":
                    tableName = "T_STK_LOCKSTOCKLOGBAK";
                    orgColumnName = "FSTOCKORGID";
                    joinCondition = " T0.FOPERATEDATE <= T1.FCOMPDATE ";
                    idColumnName = "FID";
                    break;
                //1.3、批次跟踪备份表，取消，暂时只实现即时库存、库存锁定数据备份
                case "LotTrace":
                    // LotTrace returns before any query runs, leaving rets unchanged.
                    return;
                //1.4、出入库异动日志备份表
                case "BalOccurLog":
                    tableName = "T_STK_STKBALOCCURLOGBAK";
                    orgColumnName = "FSTOCKORGID";
                    joinCondition = " T0.FCREATETIME <= T1.FCOMPDATE ";
                    idColumnName = "FID";
                    break;
                case "BalResultLog":
                    tableName = "T_STK_STKBALRESULTLOGBAK";
                    orgColumnName = "FSTOCKORGID";
                    joinCondition = " T0.FCREATETIME <= T1.FCOMPDATE ";
                    idColumnName = "FID";
                    break;
                // Any other mark, InvBal included, also returns without touching the database.
                default:
                    return;
            }

            //2、获取执行成功的参数集合，用于in操作，10个及以上参数做临时表处理
            List<long> okIDs = rets.Where(p => p.OperateSuccess == true).Select(p => p.StockOrgID).ToList();
            // When validation or an earlier step has failed every organization, nothing is counted
            // or deleted.
            if (okIDs.Count < 1)
            {
                return;
            }
            string cardIDs = "";
            bool tempTable = false;
            // With fewer than 10 entries the IDs go straight into the IN list; for example, three
            // organizations 101, 102 and 103 give "101,102,103". With 10 or more, cardIDs becomes
            // a subquery over fn_StrSplit that reads the @FID table parameter built just below.
            // The threshold counts entries before Distinct.
            if (okIDs.Count < 10)
            {
                cardIDs = string.Join(",", okIDs.Distinct());
            }
            else
            {
                cardIDs = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", okIDs.Distinct().Count());
                tempTable = true;
            }
            List<SqlParam> FIDs = new List<SqlParam>();
            if (tempTable)
            {
                // The parameter is added only in the subquery case. The same FIDs list is still
                // passed to every statement in this method.
                FIDs.Add(new SqlParam("@FID", KDDbType.udt_inttable, okIDs.Distinct().ToArray()));
            }

            //3、统计每个组织需删除的备份数据行数
            string sql = String.Format(@"SELECT /*+ cardinality(T1 {0})*/ COUNT(1) FCOUNT,T1.FORGID
FROM {1} T0 INNER JOIN {2} T1 ON T0.{3} = T1.FORGID AND {4} 
WHERE T1.FORGID IN ({5}) GROUP BY T1.FORGID ", tmpDataCount, tableName, tempTableName, orgColumnName, joinCondition, cardIDs);

            string dataDeleteInfo = ResManager.LoadKDString("删除数据成功，共删除了{0}条数据！", "004001030029621", SubSystemType.SCM);
            Dictionary<long, long> execResult = new Dictionary<long, long>();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql, FIDs))
            {
                while (dr.Read())
                {
                    // The per-organization row counts are taken before the delete runs, and they
                    // become the figures reported to the user.
                    execResult[Convert.ToInt64(dr["FORGID"])] = Convert.ToInt64(dr["FCOUNT"]);
                }
                dr.Close();
            }
            long deleteRows=0;
            foreach (StockOrgOperateResult p in rets)
            {
                if (!okIDs.Contains(p.StockOrgID))
                {
                    continue;
                }
                deleteRows = 0;
                // An organization with no matching rows is absent from execResult, so TryGetValue
                // leaves deleteRows at 0 and the message reports zero.
                execResult.TryGetValue(p.StockOrgID, out deleteRows);
                p.OperateSuccess = true;
                // The success message is recorded before the delete batch executes, so it reflects
                // the count query rather than the rows actually removed.
                p.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = string.Format(dataDeleteInfo, deleteRows) });
            }

            //4、删除每个组织已关账冻结数据备份数据
            sql = String.Format(@"DELETE FROM {0} WHERE {1} IN (SELECT /*+ cardinality(T1 {2})*/ T0.{1}
FROM {0} T0 INNER JOIN {3} T1 ON T0.{4} = T1.FORGID AND {5}
WHERE T1.FORGID IN ({6})) ", tableName, idColumnName, tmpDataCount, tempTableName, orgColumnName, joinCondition, cardIDs);
            List<SqlObject> sqlList = new List<SqlObject>();
            // The delete repeats the count query's join inside an IN subquery on the key column,
            // so it covers the same rows that were counted.
            sqlList.Add(new SqlObject(sql, FIDs));

            sql = String.Format(@"DELETE FROM T_STK_BACKUPPROFILE WHERE FCATEGORY = 'STK' AND FKEY = '{0}' 
AND FORGID IN (SELECT /*+ cardinality(TT {2})*/ FORGID FROM {3} TT) AND NOT EXISTS (SELECT 1 FROM {1} T2 
WHERE T2.FBACKUPDATE = T_STK_BACKUPPROFILE.FBACKUPDATE AND T2.{4} = T_STK_BACKUPPROFILE.FORGID ) 
", funcMark, tableName, tmpDataCount, tempTableName, orgColumnName);
            // This removes this function kind's backup-profile entries for organizations in the
            // temp table when no backup row with the same organization and FBACKUPDATE is left. It
            // has to follow the data delete in the batch, or the rows just deleted would still
            // count as present.
            sqlList.Add(new SqlObject(sql, FIDs));
            //执行SQL语句，更新库存备份表统计表统计信息，需放在删除涉及备份数据的表信息之后执行
            sql = CommonFunction.GetReindexStat(ctx, tableName);
            // The statistics refresh comes last so that it sees the table after the deletions.
            sqlList.Add(new SqlObject(sql, FIDs));

            // All three statements run in one batch, with 240 passed as the time argument.
            DBUtils.ExecuteBatchWithTime(ctx, sqlList, 240);
        }

        /// <summary>
        /// 获取库存数据操作分页信息
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="allDataCount">总行数</param>
        /// <param name="loopCount">总循环次数</param>
        /// <param name="page">每页参数</param>
        private void GetStkDataOperatePageInfo(Context ctx, long allDataCount, out long loopCount, out long page)
        {
            //取迁移参数值
            string sql = @"SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = 'STK' AND FORGID = 0 
AND FACCOUNTBOOKID = 0 AND FKEY = 'STKDATATABLEOPERATEBATCH' AND FACCTPOLICYID = 0 AND FACCTSYSTEMID = 0";
            // The batch size comes from the STKDATATABLEOPERATEBATCH system profile value. The
            // 50000 passed here is the default used when nothing is returned.
            page = DBUtils.ExecuteScalar<long>(ctx, sql, 50000);
            //取一个下限默认值
            if (page < 1000)
            {
                // Any value below 1000, including 0 or a negative, is replaced by 50000, which
                // also keeps the division below from dividing by zero.
                page = 50000;
            }
            // This is a ceiling division. For example, 120000 rows with a page of 50000 gives 2
            // with 20000 left over, so loopCount becomes 3. Zero rows give zero loops.
            loopCount = allDataCount / page;
            if (allDataCount % page != 0)
            {
                loopCount = loopCount + 1;
            }
        }

        /// <summary>
        /// 备份即时库存数据到备份表
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tempTableName">库存临时表名称</param>
        /// <param name="tmpDataCount">库存临时表数据行数</param>
        /// <param name="rets">存放操作结果</param>
        /// <returns>备份成功的库存组织Id集合</returns>
        private List<long> BackupInvBal(Context ctx, string tempTableName, int tmpDataCount, List<StockOrgOperateResult> rets)
        {
            // The three messages correspond, in order, to the three validation failures checked in
            // the loop below.
            string notFindClose = ResManager.LoadKDString("备份数据失败，组织还未做过库存关账。", "004001030029622", SubSystemType.SCM);
            string notMoreThree = ResManager.LoadKDString("备份数据失败，执行日期不能大于关账日期的前三个月。", "004001030029623", SubSystemType.SCM);
            string notMoreDate = ResManager.LoadKDString("备份数据失败，执行日期需要大于最近备份日期。", "004001030029624", SubSystemType.SCM);

            string errInfo = "";
            string sql = string.Format("select * from {0} ", tempTableName);
            DateTime lastCloseTime, actionTime;
            StockOrgOperateResult ret = null;
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql))
            {
                while (dr.Read())
                {
                    errInfo = "";
                    // A null FLASTCLOSEDATE means the merge found no STK close profile for the
                    // organization.
                    if (dr["FLASTCLOSEDATE"] is DBNull)
                    {
                        errInfo = notFindClose;
                    }
                    else
                    {
                        lastCloseTime = Convert.ToDateTime(dr["FLASTCLOSEDATE"]);
                        actionTime = Convert.ToDateTime(dr["FACTIONDATE"]);
                        // The action date plus three months must not be later than the last close
                        // date. An action date four months before the last close passes, while one
                        // two months before fails.
                        if (actionTime.AddMonths(3) > lastCloseTime)
                        {
                            errInfo = notMoreThree;
                        }
                        else if (!(dr["FLASTBACKDATE"] is DBNull) && actionTime <= Convert.ToDateTime(dr["FLASTBACKDATE"]))
                        {
                            // A previous backup date only matters if it exists. The action date
                            // must then be strictly later than it, so repeating the same action
                            // date fails.
                            errInfo = notMoreDate;
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(errInfo))
                    {
                        // The failing temp-table row is matched back to its result by FORGID, and
                        // the result is marked as a failure with the message.
                        ret = rets.First(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                        ret.OperateSuccess = false;
                        ret.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = errInfo });
                    }
                }
                dr.Close();
            }

            //2、获取执行成功的参数集合，用于in操作，10个及以上参数做临时表处理
            List<long> okIDs = rets.Where(p => p.OperateSuccess == true).Select(p => p.StockOrgID).ToList();
            if (okIDs.Count < 1)
            {
                // The method returns null rather than an empty list when no organization passes
                // validation.
                return null;
            }
            string cardIDs = "";
            bool tempTable = false;
            // The IN-list choice works the same way as in DeleteSTKDataTableData: fewer than 10
            // entries give a literal list, and 10 or more give a table-parameter subquery.
            if (okIDs.Count < 10)
            {
                cardIDs = string.Join(",", okIDs.Distinct());
            }
            else
            {
                cardIDs = string.Format(" SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b ", okIDs.Distinct().Count());
                tempTable = true;
            }
            List<SqlParam> FIDs = new List<SqlParam>();
            if (tempTable)
            {
                FIDs.Add(new SqlParam("@FID", KDDbType.udt_inttable, okIDs.Distinct().ToArray()));
            }

            long allDataCount = 0, iTemp;

            sql = string.Format(@"SELECT /*+ cardinality(T1 {0})*/ COUNT(1) FCOUNT,T0.FSTOCKORGID FORGID
FROM T_STK_INVBAL T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FBALDATE <= T1.FACTIONDATE
WHERE T0.FSTOCKORGID IN ({2}) GROUP BY T0.FSTOCKORGID ", tmpDataCount, tempTableName, cardIDs);

            string dataBackupInfo = ResManager.LoadKDString("备份数据成功，共备份了{0}条数据！", "004001030029625", SubSystemType.SCM);
            Dictionary<long, long> execResult = new Dictionary<long, long>();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql, FIDs))
            {
                while (dr.Read())
                {
                    // allDataCount totals the qualifying balance rows across all successful
                    // organizations and drives the paging.
                    iTemp = Convert.ToInt64(dr["FCOUNT"]);
                    allDataCount += iTemp;
                    execResult[Convert.ToInt64(dr["FORGID"])] = iTemp;
                }
                dr.Close();
            }
            long backupRows = 0;
            foreach (StockOrgOperateResult p in rets)
            {
                if (!okIDs.Contains(p.StockOrgID))
                {
                    continue;
                }
                backupRows = 0;
                execResult.TryGetValue(p.StockOrgID, out backupRows);
                p.OperateSuccess = true;
                // Each organization that passed validation gets a success message with its own
                // count, or 0 when it had no qualifying rows.
                p.ErrInfo.Add(new OperateErrorInfo() { ErrMsg = string.Format(dataBackupInfo, backupRows) });
            }

            List<SqlObject> sqlList = new List<SqlObject>();
            sql = string.Format(@"DELETE FROM T_STK_INVBALBAK WHERE FID IN (SELECT /*+ cardinality(T1 {0})*/ T0.FID
FROM T_STK_INVBAL T0 INNER JOIN {1} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FBALDATE <= T1.FACTIONDATE
WHERE T0.FSTOCKORGID IN ({2}))", tmpDataCount, tempTableName, cardIDs);
            // This first statement clears any backup rows whose FID matches a row about to be
            // copied, so the inserts below never meet an existing copy of the same FID.
            sqlList.Add(new SqlObject(sql, FIDs));

            long loopCount = 0;
            long page = 0;
            // The page size from the profile becomes the TOP limit of each insert.
            GetStkDataOperatePageInfo(ctx, allDataCount, out loopCount, out page);

            // Both table counts are read once, before the batch runs, and are only adjusted
            // arithmetically inside the loop.
            long bakCount = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_INVBAL", 0);
            long bassCount = DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_STK_INVBALBAK", 0);

            for (int i = 0; i < loopCount; i++)
            {
                // Every pass queues the same INSERT of up to page rows. FACTIONDATE is stored as
                // FBACKUPDATE. The delete queued after each insert removes the copied source rows,
                // so the next insert picks up rows not yet moved.
                sql = string.Format(@"INSERT INTO T_STK_INVBALBAK (FID,FBALTYPE,FBALDATE,FSTOCKORGID,FOWNERTYPEID,FOWNERID,
FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,FMATERIALID,FBOMID,FAUXPROPID,FMTONO,FPROJECTNO,FBASEUNITID,FSECUNITID,
FSTOCKSTATUSID,FLOT,FPRODUCEDATE,FEXPIRYDATE,FBASEBEGQTY,FSECBEGQTY,FBASERECEIVEQTY,FSECRECEIVEQTY,FBASESENDQTY,
FSECSENDQTY,FBASEENDQTY,FSECENDQTY,FBACKUPDATE)
SELECT /*+ cardinality(T1 {0})*/ TOP {1} T0.FID,T0.FBALTYPE,T0.FBALDATE,T0.FSTOCKORGID,T0.FOWNERTYPEID,T0.FOWNERID,T0.FKEEPERTYPEID,T0.FKEEPERID,
T0.FSTOCKID,T0.FSTOCKLOCID,T0.FMATERIALID,T0.FBOMID,T0.FAUXPROPID,T0.FMTONO,T0.FPROJECTNO,T0.FBASEUNITID,T0.FSECUNITID,
T0.FSTOCKSTATUSID,T0.FLOT,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FBASEBEGQTY,T0.FSECBEGQTY,T0.FBASERECEIVEQTY,
T0.FSECRECEIVEQTY,T0.FBASESENDQTY,T0.FSECSENDQTY,T0.FBASEENDQTY,T0.FSECENDQTY,T1.FACTIONDATE
FROM T_STK_INVBAL T0 INNER JOIN {2} T1 ON T0.FSTOCKORGID = T1.FORGID AND T0.FBALDATE <= T1.FACTIONDATE
WHERE T0.FSTOCKORGID IN ({3})", tmpDataCount, page, tempTableName, cardIDs);
                sqlList.Add(new SqlObject(sql, FIDs));
                // While the estimated source count is at least the estimated backup count, the
                // delete uses an IN subquery; otherwise it uses a correlated EXISTS. Both forms
                // remove every source row whose FID now appears in the backup table for these
                // organizations.
                if (bakCount >= bassCount)
                {
                    sql = string.Format(@"DELETE FROM T_STK_INVBAL WHERE FID IN (SELECT FID
FROM T_STK_INVBALBAK WHERE FSTOCKORGID IN ({0}))", cardIDs);
                }
                else
                {
                    sql = string.Format(@"DELETE FROM T_STK_INVBAL WHERE EXISTS (SELECT 1
FROM T_STK_INVBALBAK T0 WHERE T_STK_INVBAL.FID = T0.FID AND T0.FSTOCKORGID IN ({0}))", cardIDs);
                }
                sqlList.Add(new SqlObject(sql, FIDs));
                // The estimates shift by one page per pass. For example, with 200000 source rows,
                // 30000 backup rows and a page of 50000, passes one and two use IN, and pass three
                // uses EXISTS once the counts reach 100000 and 130000.
                bakCount -= page;
                bassCount += page;
            }
            // Nothing is written until this call, which then runs the backup delete and every
            // insert/delete pair as one batch.
            DBUtils.ExecuteBatchWithTime(ctx, sqlList, 240);

            // The organizations that passed validation are returned, including any that had no
            // rows to copy.
            return okIDs;
        }
    }
}
