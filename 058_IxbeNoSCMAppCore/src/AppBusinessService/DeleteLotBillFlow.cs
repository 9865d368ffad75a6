/*
 * When a bill is deleted, this code removes that bill's rows from the lot-to-bill trace table and
 * then recalculates the lot master records those rows pointed to. DoActionBatch collects the
 * distinct bill ids and the form id. It copies the lot ids referenced by those bills into a
 * session temp table, then deletes the trace rows; both statements go in one batch. A second batch
 * then uses the temp table to recount the trace rows each lot still has, and resets lot status,
 * supplier and date fields, cancel status and inbound date. SQL Server gets UPDATE…FROM
 * statements; any other database gets MERGE statements with optional cardinality hints.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    public class DeleteLotBillFlow : AbstractAppBusinessService
    {
        #region AbstractAppBusinessService Overriden
        private bool _noUseBrokenLot = false;
        /// <summary>
        /// 动作连接点
        /// </summary>
        public override int ActionPoint
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// 支持连接点操作，false代表不需要业务引擎实现操作及事务
        ///（与RequestBatchProcess配合使用，但RequestBatchProcess优先于SupportActionPoint生效）
        /// </summary>
        public override bool SupportActionPoint
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 业务引擎批量获取参数，避免「获取元数据」、「获取数据中心基本配置」、「获取参数配置」等功能重复调用
        /// </summary>
        /// <returns></returns>
        public override bool RequestBatchProcess
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 批量处理动作
        /// </summary>
        /// <param name="e"></param>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            // Only the Delete operation is handled, compared case-insensitively; any other
            // operation returns without touching the database.
            if (!StringUtils.EqualsIgnoreCase(e.FormOperation.Operation, "Delete"))
            {
                return;
            }
            // Without entities or business info there are no bill ids or form id to build the SQL
            // from, so nothing runs.
            if (e.DataEntities == null || e.DataEntities.Length < 1 || e.BusinessInfo == null)
            {
                return;
            }
            // Distinct keeps each bill once in the IN list or table parameter; for example,
            // entities with Id 5, 5 and 7 give [5, 7].
            long[] billIds = e.DataEntities.Select(p => Convert.ToInt64(p.DataEntity["Id"])).Distinct().ToArray();
            string billFormId = e.BusinessInfo.GetForm().Id;
            Context ctx = e.Context;
            // A blank form id also stops here, because every trace query filters on FBILLFORMID.
            if (billIds == null || billIds.Length < 1 || string.IsNullOrWhiteSpace(billFormId))
            {
                return;
            }
            ICommonService commonService = ServiceFactory.GetCommonService(base.Context);
            // When the stock parameter NoUseBrokenLot is true, GetUpdateBrokenLotSqls leaves out
            // the T_BD_LOTCODEVALUE update. Convert.ToBoolean turns a null setting into false, so
            // that update is then included.
            object noUseBrokenLotValue = commonService.GetSystemProfile(base.Context, 0, "STK_StockParameter", "NoUseBrokenLot", false);
            bool noUseBrokenLot = Convert.ToBoolean(noUseBrokenLotValue);
            using (var s = new SessionScope())
            {
                string tmpcols = " (FID INT) ";
                // The temp table has a single integer column FID that holds lot ids. Its generated
                // name is passed to every later statement and is dropped at the end.
                string tmpDbName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_DelLotBillFlowIdTemp", tmpcols);
                List<SqlObject> sqlsBatch = new List<SqlObject>();
                // 收集单据批号业务关系ID
                sqlsBatch.Add(FillBillLotIds(ctx, tmpDbName, billFormId, billIds));
                // 删除单据流程
                sqlsBatch.Add(DeleteBillFlow(ctx, tmpDbName, billFormId, billIds));
                // The insert must come before the delete, because it reads the trace rows the
                // delete removes; in the reverse order the temp table would stay empty and no lot
                // would be recalculated.
                DBUtils.ExecuteBatch(ctx, sqlsBatch);

                sqlsBatch.Clear();
                // The row count becomes the cardinality hint in the second batch. When it is 0,
                // the MERGE path leaves the hint out, but UpdateInstockDateToNull still writes
                // cardinality 0.
                long tmpDataCount = DBUtils.ExecuteScalar<long>(ctx, string.Format("SELECT COUNT(1) FROM {0}", tmpDbName));
                // 更新状态字段
                sqlsBatch.AddRange(GetUpdateBrokenLotSqls(ctx, tmpDbName, noUseBrokenLot, tmpDataCount));
                // 更新批号的入库日期
                sqlsBatch.Add(UpdateInstockDateToNull(ctx, tmpDbName, tmpDataCount));

                // These statements run after the trace rows are gone, so every count they make
                // reflects only the bills that still reference each lot.
                DBUtils.ExecuteBatch(ctx, sqlsBatch);
                // The temp table is dropped only after both batches have run, since every
                // statement in them reads it.
                DBUtils.DropSessionTemplateTable(base.Context, tmpDbName);
            }
        }
        #endregion

        #region internal
        /// <summary>
        /// 生成删除所有单据关联单据的SQL
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tmpDbName"></param>
        /// <param name="billFormId"></param>
        /// <param name="billIds"></param>
        /// <returns></returns>
        private SqlObject DeleteBillFlow(Context context, string tmpDbName, string billFormId, long[] billIds)
        {
            // More than 50 ids are passed as one udt_inttable parameter and expanded by
            // fn_StrSplit in a subquery, with the id count as the hint. Fifty or fewer are written
            // in as literals, e.g. [5, 7] becomes "5,7"; they are longs, so only digits and commas
            // go into the text.
            bool manyBills = billIds.Length > 50;
            string billIdsCondition = "";
            List<SqlParam> sqlParams = new List<SqlParam>();
            if (manyBills)
            {
                billIdsCondition = string.Format("SELECT /*+ cardinality(TB {0})*/ TB.FID FROM TABLE(fn_StrSplit(@FBILLID, ',',1)) TB", billIds.Length);
                sqlParams.Add(new SqlParam("@FBILLID", KDDbType.udt_inttable, billIds));
            }
            else
            {
                billIdsCondition = string.Join(",", billIds);
            }
            StringBuilder strSql = new StringBuilder();
            // Only trace rows of these bills on this form are removed; the FBILLFORMID filter
            // keeps rows of other forms that use the same bill id.
            strSql.AppendFormat("DELETE {0} ", "T_BD_LOTMASTERBILLTRACE");
            strSql.AppendLine().AppendFormat(" WHERE FBILLID IN ({0} ) AND FBILLFORMID = @BillFormId ", billIdsCondition);
            sqlParams.Add(new SqlParam("@BillFormId", KDDbType.AnsiString, billFormId));
            return new SqlObject(strSql.ToString(), sqlParams);
        }

        /// <summary>
        /// 收集单据下批号业务关系对应ID
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tmpDbName"></param>
        /// <param name="billFormId"></param>
        /// <param name="billIds"></param>
        /// <returns></returns>
        private SqlObject FillBillLotIds(Context context, string tmpDbName, string billFormId, long[] billIds)
        {
            // Builds the bill id condition the same way as DeleteBillFlow, so both statements
            // select the same trace rows.
            bool manyBills = billIds.Length > 50;
            string billIdsCondition = "";
            List<SqlParam> sqlParams = new List<SqlParam>();
            if (manyBills)
            {
                billIdsCondition = string.Format("SELECT /*+ cardinality(TB {0})*/ TB.FID FROM TABLE(fn_StrSplit(@FBILLID, ',',1)) TB", billIds.Length);
                sqlParams.Add(new SqlParam("@FBILLID", KDDbType.udt_inttable, billIds));
            }
            else
            {
                billIdsCondition = string.Join(",", billIds);
            }
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("INSERT INTO {0} (FID) ", tmpDbName);
            // DISTINCT stores each lot once even when several bill lines use it; for example, a
            // bill with three lines on lot 9 adds a single row with FID 9.
            strSql.AppendFormat(" SELECT DISTINCT FLOTID FROM {0} ", "T_BD_LOTMASTERBILLTRACE");
            strSql.AppendLine().AppendFormat(" WHERE FBILLID IN ({0}) AND FBILLFORMID = @BillFormId", billIdsCondition);
            sqlParams.Add(new SqlParam("@BillFormId", KDDbType.AnsiString, billFormId));
            return new SqlObject(strSql.ToString(), sqlParams);
        }

        /// <summary>
        /// 更新最新入库日期
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tmpDbName"></param>
        /// <returns></returns>
        private SqlObject UpdateInstockDateToNull(Context context, string tmpDbName, long tmpDataCount)
        {
            StringBuilder strSql1 = new StringBuilder();
            // Clears FINSTOCKDATE for the collected lots that have no remaining trace row with
            // FSTOCKDIRECT "1". A lot that still has such a row keeps its date.
            strSql1.AppendFormat("UPDATE T_BD_LOTMASTER SET FINSTOCKDATE= @InstockDateNull  WHERE ");
            strSql1.AppendFormat(" EXISTS (SELECT /*+ cardinality(T1 {0})*/ 1 FROM {1} T1 WHERE T_BD_LOTMASTER.FLOTID =T1.FID)", tmpDataCount, tmpDbName);
            strSql1.AppendFormat(" AND NOT EXISTS (SELECT 1 FROM T_BD_LOTMASTERBILLTRACE T WHERE T.FLOTID=T_BD_LOTMASTER.FLOTID AND T.FSTOCKDIRECT= @Direct1 ) ");
            List<SqlParam> pars1 = new List<SqlParam>();
            // A DateTime parameter with a null value makes the SET write NULL.
            pars1.Add(new SqlParam("@InstockDateNull", KDDbType.DateTime, null));
            pars1.Add(new SqlParam("@Direct1", KDDbType.AnsiString, "1"));
            return new SqlObject(strSql1.ToString(), pars1);
        }
        #endregion

        #region domestic
        /// <summary>
        /// 获取批号SQL
        /// </summary>
        /// <param name="context"></param>
        /// <param name="tmpDbName"></param>
        /// <param name="noUseBrokenLot"></param>
        /// <param name="tmpDataCount"></param>
        /// <returns></returns>
        public static List<SqlObject> GetUpdateBrokenLotSqls(Context context, string tmpDbName, bool noUseBrokenLot, long tmpDataCount = -1)
        {
            // A blank table name returns null, and nothing is built or created.
            if (string.IsNullOrWhiteSpace(tmpDbName))
            {
                return null;
            }
            // 创建索引
            string sql = string.Format("CREATE INDEX IDX_TmpDelBillLotFlow_ID ON {0}(FID) ", tmpDbName);
            // The index is created right away, not added to the batch, so it exists before the
            // returned statements run against the temp table.
            DBUtils.CreateSessionTemplateTableIndex(context, sql);
            List<SqlParam> sqlParams = new List<SqlParam>();

            List<SqlObject> sqlsBatch = new List<SqlObject>();
            string sqlkey = "";
            // SQL Server uses UPDATE…FROM with @ parameters. Any other database uses MERGE … WHEN
            // MATCHED with : parameters, so only lots already in the target table are touched.
            if (context.DatabaseType == DatabaseType.MSSqlServer)
            {
                // 更新碎片批号表
                // 检验更新碎片批号表
                if (!noUseBrokenLot)
                {
                    // Groups the collected lots with FBIZTYPE '1' by number and material, and
                    // counts the trace rows left for each group. The LEFT JOIN makes
                    // COUNT(T2.FSEQ) 0 when none are left. A group with 2 remaining rows gets
                    // status "1"; a group with 0 gets "2".
                    sqlkey = string.Format(@"/*dialect*/ UPDATE IT SET IT.FBIZSTATUS = CASE WHEN IT2.FBILLCNT > 0 THEN @BizStatus1 ELSE @BizStatus2 END
FROM T_BD_LOTCODEVALUE IT INNER JOIN (SELECT T1.FNUMBER AS FNUMBER,T1.FMATERIALID AS FMATERIALID,COUNT(T2.FSEQ) AS FBILLCNT
        FROM T_BD_LOTMASTER T1 INNER JOIN {0} T3 ON T1.FLOTID = T3.FID 
        LEFT JOIN T_BD_LOTMASTERBILLTRACE T2 ON T1.FLOTID = T2.FLOTID
        WHERE T1.FBIZTYPE = '1'
        GROUP BY T1.FNUMBER,T1.FMATERIALID) IT2 
    ON (IT.FNUMBER = IT2.FNUMBER AND IT.FMATERIALID = IT2.FMATERIALID) ", tmpDbName);
                    sqlParams = new List<SqlParam>();
                    sqlParams.Add(new SqlParam("@BizStatus1", KDDbType.AnsiString, "1"));
                    sqlParams.Add(new SqlParam("@BizStatus2", KDDbType.AnsiString, "2"));
                    sqlsBatch.Add(new SqlObject(sqlkey, sqlParams));
                }
                // 更新批号主档
                sqlkey = string.Format(@"/*dialect*/ UPDATE IT SET IT.FLOTSTATUS = CASE WHEN IT2.FBILLCNT = 0 THEN @Status2 ELSE IT.FLOTSTATUS END,
IT.FSUPPLYID = CASE WHEN IT2.FBILLCNT = 0 THEN @ZeroSup ELSE IT.FSUPPLYID END,
IT.FSUPPLYLOT = CASE WHEN IT2.FBILLCNT = 0 THEN @NullSupLot ELSE IT.FSUPPLYLOT END,
IT.FPRODUCEDEPTID = CASE WHEN IT2.FBILLCNT = 0 THEN @ZeroDep ELSE IT.FPRODUCEDEPTID END,
IT.FPRODUCEDATE = CASE WHEN IT2.FBILLCNT = 0 THEN @NullProDate ELSE IT.FPRODUCEDATE END,
IT.FEXPIRYDATE = CASE WHEN IT2.FBILLCNT = 0 THEN @NullExpDate ELSE IT.FEXPIRYDATE END,
IT.FCUSTID = CASE WHEN IT2.FBILLCNT = 0 THEN @ZeroCust ELSE IT.FCUSTID END 
FROM T_BD_LOTMASTER IT INNER JOIN (SELECT T1.FLOTID,COUNT(T2.FSEQ) AS FBILLCNT
FROM T_BD_LOTMASTER T1 INNER JOIN {0} T3 ON T1.FLOTID = T3.FID 
LEFT JOIN T_BD_LOTMASTERBILLTRACE T2 ON T1.FLOTID = T2.FLOTID AND T1.FBIZTYPE = @BizStock
GROUP BY T1.FLOTID) IT2 
ON (IT.FLOTID = IT2.FLOTID) ", tmpDbName);
                // In the lot master statement above, trace rows are joined only when the lot's
                // FBIZTYPE is '1', so a lot of any other type always counts 0. A lot with 0 rows
                // gets FLOTSTATUS "2", supplier, department and customer 0, and supplier lot,
                // produce date and expiry date null. A lot with 3 rows keeps all its values.
                sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@Status2", KDDbType.AnsiString, "2"));
                sqlParams.Add(new SqlParam("@ZeroSup", KDDbType.Int64, 0));
                sqlParams.Add(new SqlParam("@NullSupLot", KDDbType.String, null));
                sqlParams.Add(new SqlParam("@ZeroDep", KDDbType.Int64, 0));
                sqlParams.Add(new SqlParam("@NullProDate", KDDbType.DateTime, null));
                sqlParams.Add(new SqlParam("@NullExpDate", KDDbType.DateTime, null));
                sqlParams.Add(new SqlParam("@ZeroCust", KDDbType.Int64, 0));
                sqlParams.Add(new SqlParam("@BizStock", KDDbType.AnsiString, "1"));
                sqlsBatch.Add(new SqlObject(sqlkey, sqlParams));
                // 更新取消状态
                sqlkey = string.Format(@"/*dialect*/ UPDATE IT SET IT.FCANCELSTATUS = CASE WHEN IT2.FCCNT > 0 AND IT2.FACNT = 0 THEN @CanStatusB ELSE @CanStatusA END
FROM T_BD_LOTMASTER IT INNER JOIN (SELECT TZ.FLOTID,TZ.FACNT ,TC.FCCNT FROM (SELECT T1.FLOTID,COUNT(T2.FSEQ) AS FACNT
    FROM T_BD_LOTMASTER T1 INNER JOIN {0} T3 ON T1.FLOTID = T3.FID 
    LEFT JOIN T_BD_LOTMASTERBILLTRACE T2 ON T1.FLOTID = T2.FLOTID AND T1.FBIZTYPE = @BizStock11 AND T2.FBILLCANCELSTATUS = @BCanStatus0
    GROUP BY T1.FLOTID) TZ INNER JOIN (SELECT T1.FLOTID,COUNT(T2.FSEQ) AS FCCNT
    FROM T_BD_LOTMASTER T1 INNER JOIN {0} T3 ON T1.FLOTID = T3.FID 
    LEFT JOIN T_BD_LOTMASTERBILLTRACE T2 ON T1.FLOTID = T2.FLOTID AND T1.FBIZTYPE = @BizStock12 AND T2.FBILLCANCELSTATUS = @BCanStatus1
    GROUP BY T1.FLOTID) TC ON TZ.FLOTID = TC.FLOTID ) IT2 
ON (IT.FLOTID = IT2.FLOTID)", tmpDbName);
                // In the cancel status statement above, FACNT counts remaining rows with
                // FBILLCANCELSTATUS "0" and FCCNT counts rows with "1". Status "B" is set only
                // when FCCNT > 0 and FACNT = 0: counts 0 and 2 give "B", 1 and 2 give "A", and 0
                // and 0 give "A".
                sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@CanStatusB", KDDbType.AnsiString, "B"));
                sqlParams.Add(new SqlParam("@CanStatusA", KDDbType.AnsiString, "A"));
                sqlParams.Add(new SqlParam("@BizStock11", KDDbType.AnsiString, "1"));
                sqlParams.Add(new SqlParam("@BCanStatus0", KDDbType.AnsiString, "0"));
                sqlParams.Add(new SqlParam("@BizStock12", KDDbType.AnsiString, "1"));
                sqlParams.Add(new SqlParam("@BCanStatus1", KDDbType.AnsiString, "1"));
                sqlsBatch.Add(new SqlObject(sqlkey, sqlParams));
            }
            else
            {
                string cardinality = "";
                if (tmpDataCount > 0)
                {
                    cardinality = " /*+ cardinality(T3 " + tmpDataCount + ")*/ ";
                }
                // 更新碎片批号表
                // 检验更新碎片批号表
                if (!noUseBrokenLot)
                {
                    // Same grouping and status rule as the SQL Server statement, written as a
                    // MERGE keyed on number and material.
                    sqlkey = string.Format(@"/*dialect*/ merge into T_BD_LOTCODEVALUE IT
 using (SELECT {0} T1.FNUMBER AS FNUMBER,T1.FMATERIALID AS FMATERIALID,COUNT(T2.FSEQ) AS FBILLCNT
        FROM T_BD_LOTMASTER T1 INNER JOIN {1} T3 ON T1.FLOTID = T3.FID 
        LEFT JOIN T_BD_LOTMASTERBILLTRACE T2 ON T1.FLOTID = T2.FLOTID
        WHERE T1.FBIZTYPE = '1'
        GROUP BY T1.FNUMBER,T1.FMATERIALID) IT2 
    ON (IT.FNUMBER = IT2.FNUMBER AND IT.FMATERIALID = IT2.FMATERIALID)
    WHEN MATCHED THEN UPDATE SET IT.FBIZSTATUS = CASE WHEN IT2.FBILLCNT > 0 THEN :BizStatus1 ELSE :BizStatus2 END ", cardinality, tmpDbName);
                    sqlParams = new List<SqlParam>();
                    sqlParams.Add(new SqlParam(":BizStatus1", KDDbType.AnsiString, "1"));
                    sqlParams.Add(new SqlParam(":BizStatus2", KDDbType.AnsiString, "2"));
                    sqlsBatch.Add(new SqlObject(sqlkey, sqlParams));
                }
                // 更新批号主档
                sqlkey = string.Format(@"/*dialect*/ merge into T_BD_LOTMASTER IT 
using (SELECT {0} T1.FLOTID,COUNT(T2.FSEQ) AS FBILLCNT
FROM T_BD_LOTMASTER T1 INNER JOIN {1} T3 ON T1.FLOTID = T3.FID 
LEFT JOIN T_BD_LOTMASTERBILLTRACE T2 ON T1.FLOTID = T2.FLOTID AND T1.FBIZTYPE = '1'
GROUP BY T1.FLOTID) IT2 
ON (IT.FLOTID = IT2.FLOTID)
WHEN MATCHED THEN UPDATE 
SET FLOTSTATUS = CASE WHEN IT2.FBILLCNT = 0 THEN '2' ELSE IT.FLOTSTATUS END,
FSUPPLYID = CASE WHEN IT2.FBILLCNT = 0 THEN 0 ELSE IT.FSUPPLYID END,
FSUPPLYLOT = CASE WHEN IT2.FBILLCNT = 0 THEN NULL ELSE IT.FSUPPLYLOT END,
FPRODUCEDEPTID = CASE WHEN IT2.FBILLCNT = 0 THEN 0 ELSE IT.FPRODUCEDEPTID END,
FPRODUCEDATE = CASE WHEN IT2.FBILLCNT = 0 THEN NULL ELSE IT.FPRODUCEDATE END,
FEXPIRYDATE = CASE WHEN IT2.FBILLCNT = 0 THEN NULL ELSE IT.FEXPIRYDATE END,
FCUSTID = CASE WHEN IT2.FBILLCNT = 0 THEN 0 ELSE IT.FCUSTID END ", cardinality, tmpDbName);
                // The lot master MERGE above has its status and reset values written in as
                // literals, so it needs no parameters. It follows the same zero-count rules as the
                // SQL Server version.
                sqlParams = new List<SqlParam>();
                sqlsBatch.Add(new SqlObject(sqlkey, sqlParams));
                // 更新取消状态
                sqlkey = string.Format(@"/*dialect*/ merge into T_BD_LOTMASTER IT 
using (SELECT {0} TZ.FLOTID,TZ.FACNT ,TC.FCCNT FROM (SELECT T1.FLOTID,COUNT(T2.FSEQ) AS FACNT
    FROM T_BD_LOTMASTER T1 INNER JOIN {1} T3 ON T1.FLOTID = T3.FID 
    LEFT JOIN T_BD_LOTMASTERBILLTRACE T2 ON T1.FLOTID = T2.FLOTID AND T1.FBIZTYPE = :BizStock11 AND T2.FBILLCANCELSTATUS = :BCanStatus0
    GROUP BY T1.FLOTID) TZ INNER JOIN (SELECT {0} T1.FLOTID,COUNT(T2.FSEQ) AS FCCNT
    FROM T_BD_LOTMASTER T1 INNER JOIN {1} T3 ON T1.FLOTID = T3.FID 
    LEFT JOIN T_BD_LOTMASTERBILLTRACE T2 ON T1.FLOTID = T2.FLOTID AND T1.FBIZTYPE = :BizStock12 AND T2.FBILLCANCELSTATUS = :BCanStatus1
    GROUP BY T1.FLOTID) TC ON TZ.FLOTID = TC.FLOTID ) IT2 
ON (IT.FLOTID = IT2.FLOTID)
WHEN MATCHED THEN UPDATE SET IT.FCANCELSTATUS = CASE WHEN IT2.FCCNT > 0 AND IT2.FACNT = 0 THEN :CanStatusB ELSE :CanStatusA END ", cardinality, tmpDbName);
                // This cancel status MERGE uses the same counts and "B"/"A" rule as the SQL Server
                // version. The hint is repeated in the second subquery, because each subquery
                // joins the temp table on its own.
                sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam(":BizStock11", KDDbType.AnsiString, "1"));
                sqlParams.Add(new SqlParam(":BCanStatus0", KDDbType.AnsiString, "0"));
                sqlParams.Add(new SqlParam(":BizStock12", KDDbType.AnsiString, "1"));
                sqlParams.Add(new SqlParam(":BCanStatus1", KDDbType.AnsiString, "1"));
                sqlParams.Add(new SqlParam(":CanStatusB", KDDbType.AnsiString, "B"));
                sqlParams.Add(new SqlParam(":CanStatusA", KDDbType.AnsiString, "A"));
                sqlsBatch.Add(new SqlObject(sqlkey, sqlParams));
            }
            // The list holds two statements, or three when noUseBrokenLot is false. In both
            // branches the code-value update comes first, then the lot master reset, then the
            // cancel status.
            return sqlsBatch;
        }
        #endregion
    }
}
