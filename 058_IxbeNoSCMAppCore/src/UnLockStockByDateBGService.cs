/*
 * Scheduled job that releases stock reservations whose release date has arrived. Run takes a
 * process-wide lock and executes all the work in one required transaction and session scope.
 * AutoUnLockStockToday copies the due reserve link entries backed by inventory into a session temp
 * table. It then lowers or removes the reserve links, recomputes sales-order lock quantities
 * through SaleService, writes one unlock log row per temp row and drops the temp table, in that
 * order. Every step reads the same temp-table snapshot, so later steps still see entries that
 * earlier steps have deleted.
 */
using System;
using System.Collections.Generic;
using IxbeNo.Core.SCM.STK;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 库存到期自动解锁的后台服务
    /// </summary>
    public class UnLockStockByDateBGService : IScheduleService
    {
        /// <summary>
        /// Static, so all instances share it and overlapping runs in the process execute one at a
        /// time.
        /// </summary>
        private static readonly Object ExecuteObject = new Object();

        public void Run(Context ctx, Schedule schedule)
        {
            lock (ExecuteObject)
            {
                // Complete is reached only when AutoUnLockStockToday returns without an exception,
                // so the link changes, the sales-order update and the log rows are committed
                // together or not at all.
                using (KDTransactionScope scope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                {
                    using (SessionScope objSessionScope = new SessionScope())
                    {
                        this.AutoUnLockStockToday(ctx, schedule);
                    }
                    scope.Complete();
                }
            }
        }

        /// <summary>
        /// 自动将今天到期的解锁
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schedule"></param>
        private void AutoUnLockStockToday(Context ctx, Schedule schedule)
        {
            //收集数据到临时表
            string tmpDataTable = CreateUnLockTmpDataTable(ctx);
            //已存在库中需要记录的日志行数
            int tmpDataCount = DBUtils.ExecuteScalar<int>(ctx, $"SELECT COUNT(1) FCOUNT FROM {tmpDataTable} ", 0);
            // An empty snapshot drops the temp table and ends the run without touching links or
            // logs.
            if (tmpDataCount < 1)
            {
                //没有需要解锁的
                DBUtils.DropSessionTemplateTable(ctx, tmpDataTable);
                return;
            }

            //更新对应预留关系数据上的占用实际量
            this.UnLockUpdateLinkInfo(ctx, tmpDataTable, tmpDataCount);
            //修改对应的单据的锁库标志和实发数量
            this.updateLockQtySumAndLockFlag(ctx, tmpDataTable, tmpDataCount);
            //写入解锁日志
            this.WriteLockStockLog(ctx, tmpDataTable, tmpDataCount);
            //删除临时表
            DBUtils.DropSessionTemplateTable(ctx, tmpDataTable);
        }

        /// <summary>
        /// 创建存储需要解锁的信息临时表，并插入到解锁临时数据表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private string CreateUnLockTmpDataTable(Context ctx)
        {
            // Placeholder written into text columns and used as their default: empty on SQL Server
            // and one space on other databases. The same value fills the bill fields for demands
            // that are not sales orders.
            string strNotNull = "";
            if (ctx.DatabaseType != DatabaseType.SqlServer)
            {
                strNotNull = " ";
            }
            // FID holds the row's 1-based sequence from the insert below. WriteLockStockLog pairs
            // it with the allocated log ids, so it must stay dense from 1 up to the row count.
            var sql_structure = $@" (FID INT NOT NULL,
                            FLINKENTRYID                INT NOT NULL DEFAULT 0,
                            FLINKID                     INT NOT NULL DEFAULT 0,
                            FINVDETAILID                VARCHAR(36) NOT NULL DEFAULT('{strNotNull}'),
                            FOBJECTID                   VARCHAR(50) NOT NULL DEFAULT('{strNotNull}'),
                            FBILLTYPEID                 VARCHAR(36) NOT NULL DEFAULT('{strNotNull}'),
                            FBILLNO                     VARCHAR(80) NOT NULL DEFAULT('{strNotNull}'),
                            FBILLID                     VARCHAR(36) NOT NULL DEFAULT('{strNotNull}'),
                            FENTIRYKEY                  VARCHAR(80) NOT NULL DEFAULT('{strNotNull}'),
                            FBILLSEQ                    INT NOT NULL DEFAULT 0,
                            FBILLDETAILID               VARCHAR(36) NOT NULL DEFAULT('{strNotNull}'),
                            FMATERIALID                 INT NOT NULL DEFAULT 0,
                            FSTOCKORGID                 INT NOT NULL DEFAULT 0,
                            FBOMID                      INT NOT NULL DEFAULT 0,
                            FMTONO                      NVARCHAR(255) NOT NULL DEFAULT('{strNotNull}'),
                            FPROJECTNO                  NVARCHAR(80) NOT NULL DEFAULT('{strNotNull}'),
                            FAUXPROPID                  INT NOT NULL DEFAULT 0,
                            FLOT                        INT NOT NULL DEFAULT 0,
                            FLOT_TEXT                   VARCHAR(255) NOT NULL DEFAULT('{strNotNull}'),
                            FPRODUCEDATE                DATETIME NULL,
                            FEXPIRYDATE                 DATETIME NULL,
                            FSTOCKID                    INT NOT NULL DEFAULT 0,
                            FSTOCKLOCID                 INT NOT NULL DEFAULT 0,
                            FOWNERTYPEID                VARCHAR(36) NOT NULL DEFAULT('{strNotNull}'),
                            FOWNERID                    INT NOT NULL DEFAULT 0,
                            FKEEPERTYPEID               VARCHAR(36) NOT NULL DEFAULT('{strNotNull}'),
                            FKEEPERID                   INT NOT NULL DEFAULT 0,
                            FSTOCKSTATUSID              INT NOT NULL DEFAULT 0,
                            FUNITID                     INT NOT NULL DEFAULT 0,
                            FLOCKQTY                    DECIMAL(23,10) NOT NULL DEFAULT(0),
                            FBASEUNITID                 INT NOT NULL DEFAULT 0,
                            FBASELOCKQTY                DECIMAL(23,10) NOT NULL DEFAULT(0),
                            FSECUNITID                  INT NOT NULL DEFAULT 0,
                            FSECLOCKQTY                 DECIMAL(23,10) NOT NULL DEFAULT(0),
                            FDEMANDORGID                INT NOT NULL DEFAULT 0,
                            FDEMANDMATERIALID           INT NOT NULL DEFAULT 0,
                            FDEMANDBASEUNITID           INT NOT NULL DEFAULT 0,
                            FDEMANDDATETIME             DATETIME NULL,
                            FISMTO                      CHAR(1) NOT NULL DEFAULT('0'),
                            FRESERVEDATE                DATETIME NULL,
                            FRESERVEDAYS                INT NOT NULL DEFAULT (0),
                            FRELEASEDATE                DATETIME NULL
                         )";
            // The returned name is the real table name; it is passed to every later step and
            // dropped at the end.
            string tmpDataTable = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_UNLOCKSTK", sql_structure);

            // Takes reserve link entries with a release date on or before today whose supply is an
            // STK_Inventory row. FLOCKQTY is the base quantity converted to the storage unit as
            // FBASEQTY*FSTOREURNOM/FSTOREURNUM, rounded to the unit precision. For example, base
            // 12 with FSTOREURNOM 1 and FSTOREURNUM 12 gives 1, while a zero in either field keeps
            // 12. Produce and expiry dates come from the lot master when the material's
            // FISEXPPARTOFLOT is '1', and from the inventory row otherwise.
            string insert_sql = $@"INSERT INTO {tmpDataTable} (FID,FLINKENTRYID,FLINKID,FINVDETAILID,FOBJECTID,
FBILLTYPEID,FBILLNO,FBILLID,FBILLSEQ,FENTIRYKEY,FBILLDETAILID,
FMATERIALID,FSTOCKORGID,FBOMID,FMTONO,FPROJECTNO,FAUXPROPID,FLOT,
FPRODUCEDATE,FEXPIRYDATE,FSTOCKID,FSTOCKLOCID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKSTATUSID,
FUNITID,FLOCKQTY,FBASEUNITID,FBASELOCKQTY,FSECUNITID,FSECLOCKQTY,FRESERVEDATE,FRESERVEDAYS,FRELEASEDATE) 
SELECT ROW_NUMBER() OVER(ORDER BY T1.FENTRYID) AS FSEQ, T1.FENTRYID,T1.FID,T1.FSUPPLYINTERID,T2.FDEMANDFORMID,
ISNULL(TS.FBILLTYPEID,'{strNotNull}') FBILLTYPEID,ISNULL(TS.FBILLNO,'{strNotNull}') AS FBILLNO,T2.FDEMANDINTERID,ISNULL(TSE.FSEQ,0) AS FBILLSEQ, 
CASE WHEN T2.FDEMANDFORMID = 'SAL_SaleOrder' THEN 'FSALEORDERENTRY' ELSE '{strNotNull}' END AS FENTIRYKEY,
CASE WHEN T2.FDEMANDFORMID = 'SAL_SaleOrder' THEN T2.FDEMANDENTRYID ELSE '{strNotNull}' END AS FBILLDETAILID,
T1.FMATERIALID,TI.FSTOCKORGID,T1.FBOMID,T1.FMTONO,T1.FPROJECTNO,T1.FAUXPROPID,T1.FLOT,
CASE WHEN MS.FISEXPPARTOFLOT = '1' THEN BDL.FPRODUCEDATE ELSE TI.FPRODUCEDATE END AS FPRODUCEDATE,
CASE WHEN MS.FISEXPPARTOFLOT = '1' THEN BDL.FEXPIRYDATE ELSE TI.FEXPIRYDATE END AS FEXPIRYDATE,
T1.FSTOCKID,T1.FSTOCKLOCID,TI.FOWNERTYPEID,TI.FOWNERID,TI.FKEEPERTYPEID,
TI.FKEEPERID,TI.FSTOCKSTATUSID,MS.FSTOREUNITID,
TO_DECIMAL(ROUND(CASE WHEN MS.FSTOREURNUM=0 OR MS.FSTOREURNOM=0 THEN T1.FBASEQTY ELSE T1.FBASEQTY*(MS.FSTOREURNOM/MS.FSTOREURNUM) END, TUM.FPRECISION), 23,10),
T1.FBASEUNITID,T1.FBASEQTY,T1.FSECUNITID,T1.FSECQTY,
T1.FRESERVEDATE,T1.FRESERVEDAYS,T1.FRELEASEDATE
FROM T_PLN_RESERVELINKENTRY T1 INNER JOIN T_PLN_RESERVELINK T2 ON T1.FID = T2.FID
LEFT JOIN T_SAL_ORDERENTRY TSE ON T2.FDEMANDENTRYID = LTRIM(RTRIM(CONVERT(VARCHAR(36),TSE.FENTRYID )))
AND T2.FDEMANDFORMID = 'SAL_SaleOrder' LEFT JOIN T_SAL_ORDER TS ON TSE.FID = TS.FID 
INNER JOIN T_BD_MATERIALSTOCK MS ON T1.FMATERIALID = MS.FMATERIALID
INNER JOIN T_BD_UNIT TUM ON MS.FSTOREUNITID = TUM.FUNITID
LEFT JOIN T_BD_LOTMASTER BDL ON T1.FLOT = BDL.FLOTID
INNER JOIN T_STK_INVENTORY TI ON T1.FSUPPLYINTERID = TI.FID AND T1.FSUPPLYFORMID = 'STK_Inventory' 
WHERE T1.FRELEASEDATE IS NOT NULL AND T1.FRELEASEDATE <= @CurDate";
            List<SqlParam> sqlparam = new List<SqlParam>();
            // DateTime.Today is the application server's local date at midnight, not the
            // ITimeService system time used for the log date.
            sqlparam.Add(new SqlParam("@CurDate", KDDbType.DateTime, DateTime.Today));
            DBUtils.Execute(ctx, insert_sql, sqlparam);

            // "N" formats the GUID as 32 hex digits. The first 22 give a per-call index name on
            // FLINKID, the column the link statements filter on.
            var myIndex = Guid.NewGuid();
            var Index = myIndex.ToString("N").Substring(0, 22);
            insert_sql = $" CREATE INDEX IDX_LK{Index} ON {tmpDataTable} ({"FLINKID"}) ";
            DBUtils.CreateSessionTemplateTableIndex(ctx, insert_sql);
            return tmpDataTable;
        }

        /// <summary>
        /// 修改对应预留关系数据上的占用实际量、并回写订单状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpDataTable"></param>
        /// <param name="tmpDataCount"></param>
        private void UnLockUpdateLinkInfo(Context ctx, string tmpDataTable, int tmpDataCount)
        {
            // The four statements run in one batch, and their order matters. Sales-order links
            // first lose the summed released base quantity; for example, a demand of 10 with due
            // entries of 3 and 4 leaves 3. Links that drop to zero or below are deleted, then the
            // due link entries are deleted.
            List<SqlObject> sqlList = new List<SqlObject>();
            // This empty list is shared by all four statements. The temp row count and table name
            // are formatted into the SQL, with the count used only as an optimizer cardinality
            // hint.
            List<SqlParam> @params = new List<SqlParam>();
            // For sales-order links, the link demand quantity is reduced by the sum of released base
            // quantities, grouped by link.
            string l_SqlMerge = String.Format(@"MERGE INTO T_PLN_RESERVELINK IT 
USING(SELECT /*+ cardinality(T0 {0})*/ SUM(T0.FBASELOCKQTY) AS FBASEQTY,TK.FID AS FID FROM {1} T0 INNER JOIN T_PLN_RESERVELINK TK ON T0.FLINKID = TK.FID
WHERE TK.FDEMANDFORMID = 'SAL_SaleOrder' GROUP BY TK.FID) T1
ON (IT.FID = T1.FID)
WHEN MATCHED THEN UPDATE
SET IT.FBASEDEMANDQTY = IT.FBASEDEMANDQTY - T1.FBASEQTY", tmpDataCount, tmpDataTable);
            sqlList.Add(new SqlObject(l_SqlMerge, @params));

            // Restricted to links in the snapshot, so links with nonpositive demand that this run
            // did not touch are left alone.
            l_SqlMerge = String.Format(@"DELETE FROM T_PLN_RESERVELINK WHERE FBASEDEMANDQTY <= 0 
AND FID IN (SELECT /*+ cardinality(b {0})*/ FLINKID FROM {1} b) ", tmpDataCount, tmpDataTable);
            sqlList.Add(new SqlObject(l_SqlMerge, @params));

            l_SqlMerge = String.Format(@"DELETE T_PLN_RESERVELINKENTRY WHERE FENTRYID IN (SELECT /*+ cardinality(b {0})*/ FLINKENTRYID  FROM {1} b )", tmpDataCount, tmpDataTable);
            sqlList.Add(new SqlObject(l_SqlMerge, @params));

            // Runs after the entry delete, so it removes any touched link whose last entry was
            // just released, whatever its demand form.
            l_SqlMerge = String.Format(@"DELETE T_PLN_RESERVELINK WHERE EXISTS(SELECT /*+ cardinality(T0 {0})*/ 1 FROM {1} T0 WHERE T_PLN_RESERVELINK.FID = T0.FLINKID ) 
AND NOT EXISTS(SELECT 1 FROM T_PLN_RESERVELINKENTRY T1 WHERE T1.FID = T_PLN_RESERVELINK.FID)", tmpDataCount, tmpDataTable);
            sqlList.Add(new SqlObject(l_SqlMerge, @params));

            DBUtils.ExecuteBatch(ctx, sqlList);
        }

        /// <summary>
        /// 更新未预留挡板订单/领料申请单实发数量和锁库标志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpDataTable"></param>
        /// <param name="tmpDataCount"></param>
        private void updateLockQtySumAndLockFlag(Context ctx, string tmpDataTable, int tmpDataCount)
        {
            // A FBILLDETAILID equal to ' ' is read as '0' before Convert.ToInt64. Rows read this
            // way contribute 0, and repeated entry ids are not removed.
            List<long> entryIds = new List<long>();
            string l_SqlMerge = String.Format(@"SELECT (Case when FBILLDETAILID = ' ' Then '0' else FBILLDETAILID end) AS FENTRYID FROM {0} ", tmpDataTable);
            using (var i_result = DBUtils.ExecuteReader(ctx, l_SqlMerge))
            {

                while (i_result.Read())
                {
                    entryIds.Add(Convert.ToInt64(i_result["FENTRYID"]));
                }
            }
            // This is reached only after at least one temp row exists, so in this flow the list is
            // never empty and SaleService is always called.
            if (entryIds.Count > 0)
            {
                SaleService l_SaleService = new SaleService();
                l_SaleService.BatchUpdateLockQtyAndLockFlag(ctx, entryIds);
            }
        }

        /// <summary>
        /// 修改订单明细信息上的挡板订单标志为未反馈状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpDataTable"></param>
        private void ClearSeorderReserveFlag(Context ctx, string tmpDataTable)
        {
            string l_SqlMerge = string.Format(@"UPDATE {0} SET FLOCKFLAG = '0' WHERE EXISTS (SELECT 1 FROM {1} T1 
    WHERE LTRIM(RTRIM(CONVERT(VARCHAR(36),{0}.FENTRYID))) = T1.FBILLDETAILID) 
AND NOT EXISTS ( SELECT 1 FROM T_PLN_RESERVELINK T2 INNER JOIN T_PLN_RESERVELINKENTRY T3 ON T2.FID = T3.FID
    WHERE T2.FDEMANDFORMID = 'SAL_SaleOrder' AND LTRIM(RTRIM(CONVERT(VARCHAR(36),{0}.FENTRYID))) = T2.FDEMANDENTRYID 
 AND T3.FLINKTYPE = '4' AND T3.FSUPPLYFORMID = 'STK_Inventory' ) ", "T_SAL_ORDERENTRY", tmpDataTable);

            DBUtils.Execute(ctx, l_SqlMerge);
        }

        /// <summary>
        /// 将解锁的操作日志写入日志表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpDataTable"></param>
        /// <param name="tmpDataCount"></param>
        private void WriteLockStockLog(Context ctx, string tmpDataTable, int tmpDataCount)
        {
            // Allocates exactly one log id per temp row from the T_STK_LOCKSTOCKLOG sequence. The
            // insert joins the k-th id in FID order to the temp row whose FID is k.
            var dbService = ServiceHelper.GetService<IDBService>();
            var logFids = dbService.GetSequenceInt64(ctx, "T_STK_LOCKSTOCKLOG", tmpDataCount).ToArray();

            // Lock type is 'SaleOrder' for sales-order demands and 'Inv' otherwise. FLOCKSTOCKID
            // and FRESERVELINKENTRYID both take the link entry id, FBILLNO gets a space, and the
            // localized note is formatted into the SQL text.
            string l_SqlStr = String.Format(@"INSERT INTO {0} (FID,FLOCKTYPE,FOPERATETYPE,FOPERATORID,FOPERATEDATE,FSTOCKORGID,
    FOBJECTID,FBILLTYPEID,FBIZBILLNO,FBILLID,FBILLSEQ,FENTIRYKEY,FBILLDETAILID,FMATERIALID,FBOMID,FMTONO,FPROJECTNO,FAUXPROPID,
    FLOT,FPRODUCEDATE,FEXPIRYDATE,FSTOCKID,FSTOCKLOCID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKSTATUSID,FUNITID,
    FQTY,FBASEUNITID,FBASEQTY,FSECUNITID,FSECQTY,FLOCKSTOCKID,FBILLNO,FRESERVEDATE,FRESERVEDAYS,FRELEASEDATE,FRESERVELINKENTRYID,FUNLOCKNOTE) 
SELECT /*+ cardinality(T1 {1})*/ T2.FID, CASE WHEN T1.FOBJECTID = 'SAL_SaleOrder' THEN 'SaleOrder' ELSE 'Inv' END, 'UnLock', @OperatorId, @LockDate,
    T1.FSTOCKORGID,T1.FOBJECTID,T1.FBILLTYPEID,T1.FBILLNO,T1.FBILLID,T1.FBILLSEQ,T1.FENTIRYKEY,T1.FBILLDETAILID,T1.FMATERIALID,
    T1.FBOMID,T1.FMTONO,T1.FPROJECTNO,T1.FAUXPROPID,T1.FLOT,T1.FPRODUCEDATE,T1.FEXPIRYDATE,T1.FSTOCKID,T1.FSTOCKLOCID,
    T1.FOWNERTYPEID,T1.FOWNERID,T1.FKEEPERTYPEID,T1.FKEEPERID,T1.FSTOCKSTATUSID,T1.FUNITID,T1.FLOCKQTY,T1.FBASEUNITID,T1.FBASELOCKQTY,
    T1.FSECUNITID,T1.FSECLOCKQTY,T1.FLINKENTRYID,' ',T1.FRESERVEDATE,T1.FRESERVEDAYS,T1.FRELEASEDATE,T1.FLINKENTRYID,'{2}'
FROM {3} T1 INNER JOIN (SELECT /*+ cardinality(TId {4})*/ TId.FID,ROW_NUMBER() OVER(ORDER BY TId.FID) AS FSEQ FROM 
                            table(fn_StrSplit(@FID,',',1)) TId ) T2 
  ON T1.FID = T2.FSEQ ", "T_STK_LOCKSTOCKLOG", tmpDataCount,
                Kingdee.BOS.Resource.ResManager.LoadKDString("到期自动解锁", "004001030028811", Kingdee.BOS.Resource.SubSystemType.SCM), tmpDataTable, logFids.Length);
            var paramList = new List<SqlParam>();
            // The operator is the context user, and the log date is the system time from
            // ITimeService.
            paramList.Add(new SqlParam("@OperatorId", KDDbType.Int64, ctx.UserId));
            Kingdee.BOS.Contracts.ITimeService l_TimeService = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>();
            paramList.Add(new SqlParam("@LockDate", KDDbType.DateTime, l_TimeService.GetSystemDateTime(ctx)));
            // The id array is passed as one INT64_1 parameter and expanded by fn_StrSplit into
            // rows numbered by ROW_NUMBER.
            paramList.Add(new SqlParam("@FID", KDDbType.INT64_1, logFids));
            DBUtils.Execute(ctx, l_SqlStr, paramList);
        }
    }
}
