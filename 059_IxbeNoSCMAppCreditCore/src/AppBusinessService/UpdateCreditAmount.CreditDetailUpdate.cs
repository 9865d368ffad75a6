/*
 * Stages the credit effects of a batch of bills into a session temp table, then writes them into
 * the per-bill credit detail table and appends history rows to T_CRE_CREDITUSEDETAIL, branching on
 * ServerConfig.UpdateType: "0" generate, "1" delete, "2" close, "3" unclose. UpdateCredit drives
 * the flow. It builds a DataTable from lstBillCreditInfo, bulk-inserts it, and for "0" and "1"
 * fills a second temp table with the entry/archive-entry pairs that really change. That second
 * table then drives the detail writes and UpdateSrcCredit, which pushes the change onto source
 * documents and may auto-close or reopen sales orders and deliveries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    /// <summary>
    /// 单据审核后更新信用额度
    /// </summary>
    public partial class UpdateCreditAmount : AbstractAppBusinessService
    {
        /// <summary>
        /// 更新单据信用使用明细，并更新源单的信用使用
        /// </summary>
        /// <param name="ctx"></param>
        private void UpdateCredit(Context ctx)
        {
            // Both temp tables are created and dropped inside this scope; every path below drops
            // each table exactly once.
            using (SessionScope ss = new SessionScope())
            {
                // Staging table for all rows built in memory below; every later SQL in this class
                // reads it under the name passed around as tmpDbName.
                string sourceTmpTable = CreditUtils.CreateTempUpdateCreditTable(this.Context);
                // 创建与分录关联的档案ID集合临时表
                string needUpdateTableName = CreditUtils.CreateTempNewEntryArchives(this.Context);
                // The DataTable is named after the staging table, and that name is the only target
                // information handed to BulkInserts below.
                DataTable dt = CreatePerpareUpdateDataTable(sourceTmpTable);
                // Fills the whole DataTable before anything is written, so an exception from a
                // bill with no settlement currency aborts the update before any database change.
                SetPerpareUpdateDataInDataTable(dt);
                int dtLen = dt.Rows.Count;
                int effectRows = 0;
                // With no rows nothing is written, effectRows stays 0 and both temp tables are
                // simply dropped.
                if (dtLen > 0)
                {
                    // Copies the staged rows into the staging temp table so the set-based SQL
                    // below can join on it.
                    DBUtils.BulkInserts(this.Context, dt);

                    // 更新档案分录，并更新出哪些分录需要更新，存到临时表变量中,只生单和关闭操作才需要这个表
                    switch (this.ServerConfig.UpdateType)
                    {
                        // Generate: only pairs missing from the detail table count, so a re-run
                        // for entries already recorded does not occupy credit twice.
                        case "0": //生单
                            // Anti-join on (FENTRYID, FARCHIVEENTRYID): a staged row is kept only
                            // when the detail table has no row with the same pair, and DISTINCT
                            // collapses duplicates staged for one pair.
                            string insertSql = string.Format(@"INSERT INTO {0} (FENTRYID,FARCHIVEENTRYID)
SELECT distinct T1.FENTRYID,T1.FARCHIVEENTRYID FROM  {1} T1
LEFT JOIN {2} T2 ON T1.FARCHIVEENTRYID=T2.FARCHIVEENTRYID AND T1.FENTRYID = T2.FENTRYID
WHERE T2.FARCHIVEENTRYID  IS NULL ", needUpdateTableName, sourceTmpTable, this.ServerConfig.CreditDetailsTableName);
                            effectRows = DBUtils.Execute(this.Context, insertSql);
                            // The detail insert and the OCCUPY history both join the needUpdate
                            // table, so only the new pairs found above are written.
                            if (effectRows > 0)
                            {
                                // 批量更新单据信用使用明细
                                this.OccupyBillCreditDetail(sourceTmpTable, 1M, needUpdateTableName);
                                // 批量更新信用使用明细的使用额度
                                this.UpdateCreditUsedDetail(this.Context, sourceTmpTable, 1, needUpdateTableName);
                            }
                            break;
                        // Delete: the inner join keeps only pairs that the detail table really
                        // holds, so deleting a bill never recorded writes no UNOCCUPY history.
                        case "1": //删除
                            insertSql = string.Format(@"INSERT INTO {0} (FENTRYID,FARCHIVEENTRYID) 
SELECT distinct T1.FENTRYID,T1.FARCHIVEENTRYID FROM  {1} T1
INNER JOIN {2} T2 ON T1.FARCHIVEENTRYID=T2.FARCHIVEENTRYID AND T1.FENTRYID = T2.FENTRYID ", needUpdateTableName, sourceTmpTable, this.ServerConfig.CreditDetailsTableName);
                            // The detail rows must still exist when this join runs;
                            // DeleteBillCreditDetail removes them only afterwards.
                            effectRows = DBUtils.Execute(this.Context, insertSql);
                            if (effectRows > 0)
                            {
                                // 批量更新单据信用使用明细
                                this.DeleteBillCreditDetail(sourceTmpTable);
                                // 批量更新信用使用明细的使用额度
                                this.UpdateCreditUsedDetail(this.Context, sourceTmpTable, -1, needUpdateTableName);
                            }
                            break;
                        // Close and unclose act on every staged row and leave effectRows at 0, so
                        // UpdateSrcCredit is skipped for them.
                        case "2": //关闭
                            this.CloseBillCreditDetail(sourceTmpTable);
                            this.UpdateCreditUsedDetailInClose(sourceTmpTable, -1);
                            break;
                        // Reopening clears the stored close amount, then logs the amount that was
                        // closed back as a positive UNCLOSE entry.
                        case "3": //反关闭
                            this.UnCloseBillCreditDetail(sourceTmpTable);
                            this.UpdateCreditUsedDetailInClose(sourceTmpTable, 1);
                            break;
                        default:
                            break;
                    }
                }
                // 删除信用更新临时表
                DBUtils.DropSessionTemplateTable(this.Context, sourceTmpTable);
                // The source update runs only when generate or delete changed at least one pair;
                // it takes ownership of the needUpdate table and drops it itself.
                if (effectRows > 0 &&
                    (this.ServerConfig.UpdateType == "0" ||
                    this.ServerConfig.UpdateType == "1"))
                {
                    // The staging table was already dropped above, so UpdateSrcCredit works only
                    // from the pairs kept in needUpdateTableName.
                    this.UpdateSrcCredit(ctx, needUpdateTableName);
                }
                else
                {
                    // 删除需要更新的分录临时表
                    DBUtils.DropSessionTemplateTable(this.Context, needUpdateTableName);
                }
            }
        }

        /// <summary>
        /// 设置DataTable行的值
        /// </summary>
        /// <param name="dt"></param>
        private void SetPerpareUpdateDataInDataTable(DataTable dt)
        {
            // Emits one staged row for each object detail, under each entry, under each bill, that
            // passes CheckIsNeedUpdate.
            foreach (BillCreditInfo bci in this.lstBillCreditInfo)
            {
                foreach (BillCreditInfoEntryRow bcEntry in bci.LstEntryData)
                {
                    foreach (BillCreditInfoEntryRowDetail obDetail in bcEntry.LstObjectDetail)
                    {
                        bool isNeedUpdate = CheckIsNeedUpdate(obDetail);
                        if (isNeedUpdate)
                        {
                            DataRow dr = dt.NewRow();
                            // DataTable column lookup falls back to a case-insensitive match, so
                            // these mixed-case names reach the upper-case columns defined in
                            // CreatePerpareUpdateDataTable.
                            dr["FArchiveEntryId"] = obDetail.ArchiveEntryId;
                            dr["FBillId"] = bci.BillFId;
                            dr["FEntryId"] = bcEntry.EntryId;
                            dr["FOrgId"] = obDetail.OrgId;
                            dr["FCustomerId"] = obDetail.CustomerId;
                            dr["FDeptId"] = obDetail.DeptId;
                            dr["FCtrlScope"] = obDetail.CtrlScope;
                            dr["FObjectType"] = obDetail.ObjectType;
                            //区分客户自身和客户相关方的金额，保存信用-单据使用金额取单据的实发的发货数量和订单数量等，ObjectId使用的档案分组的ObjectID
                            long objectId = obDetail.ObjectId;
                            // For BD_Saler details the object id comes from the archive entry's
                            // own FOBJECTID, read with one query for each such detail.
                            if (StringUtils.EqualsIgnoreCase(obDetail.ObjectType, "BD_Saler"))//如果是相关方档案,使用自身的主键
                            {
                                objectId = this.GetObjectIdByArchiveEntryId(this.Context, obDetail.ArchiveEntryId);
                            }
                            dr["FObjectId"] = objectId;
                            
                            // An entry flagged neither way stays with direct 0 and an empty
                            // orient, so its bill amount adds nothing in UpdateCreditUsedDetail
                            // and only the source amount is subtracted.
                            string orient = "";
                            int direct = 0;

                            if (bcEntry.IsForUpdate)
                            {
                                orient = "+";
                                direct = 1;
                            }

                            // Checked after IsForUpdate, so an entry with both flags ends up as
                            // "-" and -1.
                            if (bcEntry.IsOppUpdate)
                            {
                                orient = "-";
                                direct = -1;
                            }

                            // FExecCreditAmount is kept alongside the bill amount because
                            // CloseBillCreditDetail subtracts it when working out what is left to
                            // close.
                            dr["FBillCreditAmount"] = bcEntry.Amount;
                            dr["FExecCreditAmount"] = obDetail.ExecCreditAmount; // 这个也要保存，后面关闭的时候用得到
                            dr["FSrcCreditAmount"] = obDetail.SrcCreditAmount;

                            // For close the amount starts at 0 and CloseBillCreditDetail fills it
                            // from the detail table; for unclose it carries the amount already
                            // closed, which UpdateCreditUsedDetailInClose logs back.
                            if (string.Equals(this.ServerConfig.UpdateType, "2"))
                            {
                                dr["FCloseCreditAmount"] = 0;
                            }
                            else if (string.Equals(this.ServerConfig.UpdateType, "3"))
                            {
                                dr["FCloseCreditAmount"] = obDetail.CloseCreditAmount;
                            }
                            else
                            {
                                dr["FCloseCreditAmount"] = 0;
                            }

                            dr["FDirect"] = direct;
                            dr["FOrient"] = orient;

                            // A zero settlement currency throws a business exception naming the
                            // bill number and aborts the whole batch.
                            if (bci.SettleCurrId == 0)
                            {
                                //单据编号【{0}】信用更新结算币别不能为空
                                throw new KDBusinessException("", string.Format(ResManager.LoadKDString("单据编号【{0}】信用更新结算币别不能为空", "004114030009449", SubSystemType.SCM), bci.BillNo));
                            }
                            dr["FCurrencyId"] = bci.SettleCurrId; // 结算币别
                            dr["FBaseUnitQty"] = bcEntry.BaseUnitQty; // 基本单位用量
                            dr["FCreditSrcFormId"] = obDetail.CreditSrcFormId; //业务单据标识 
                            // The target form id is always a single space, the same value
                            // OccupyBillCreditDetail writes for it.
                            dr["FCreditTargetFormId"] = " ";//目的单据标识统一为" "
                            dt.Rows.Add(dr);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// 根据档案分录id查询客户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="archiveEntryId"></param>
        /// <returns></returns>
        private long GetObjectIdByArchiveEntryId(Context ctx, long archiveEntryId)
        {
            // Returns the FOBJECTID of one T_CRE_CUSTARCHIVESENTRY row by its entry id, with 0
            // passed to ExecuteScalar as the fallback.
            long result = 0;
            // The id is a long, so only digits are formatted into the SQL text.
            string strSql = string.Format("SELECT FOBJECTID FROM T_CRE_CUSTARCHIVESENTRY WHERE FENTRYID = {0}",archiveEntryId.ToString());
            result = DBUtils.ExecuteScalar<long>(ctx, strSql,0);
            return result;
        }
        ///<summary>
        /// 创建信用数据临时表结构，用于后续的保存
        ///</summary>
        private DataTable CreatePerpareUpdateDataTable(string tmpDbName)
        {
            // Column names and types here must match the staging temp table that BulkInserts
            // fills, and the SQL below reads these columns by name.
            DataTable myDataTable = new DataTable(tmpDbName);
            DataColumn myDataColumn;

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            myDataColumn = new DataColumn();
            // Ids, the direction flag and the currency id are Int64; amounts and quantities are
            // Decimal; scope, object type, orient and form ids are strings.
            myDataColumn.DataType = Type.GetType("System.Int64");
            myDataColumn.ColumnName = "FARCHIVEENTRYID";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Int64");
            myDataColumn.ColumnName = "FBILLID";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Int64");
            myDataColumn.ColumnName = "FENTRYID";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Int64");
            myDataColumn.ColumnName = "FORGID";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Int64");
            myDataColumn.ColumnName = "FCUSTOMERID";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Int64");
            myDataColumn.ColumnName = "FDEPTID";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.String");
            myDataColumn.ColumnName = "FCTRLSCOPE";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.String");
            myDataColumn.ColumnName = "FOBJECTTYPE";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Int64");
            myDataColumn.ColumnName = "FOBJECTID";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Decimal");
            myDataColumn.ColumnName = "FBILLCREDITAMOUNT";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Decimal");
            myDataColumn.ColumnName = "FEXECCREDITAMOUNT";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Decimal");
            myDataColumn.ColumnName = "FSRCCREDITAMOUNT";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Decimal");
            myDataColumn.ColumnName = "FCLOSECREDITAMOUNT";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Int64");
            myDataColumn.ColumnName = "FDIRECT";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.String");
            myDataColumn.ColumnName = "FORIENT";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Int64");
            myDataColumn.ColumnName = "FCURRENCYID";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.Decimal");
            myDataColumn.ColumnName = "FBASEUNITQTY";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.String");
            myDataColumn.ColumnName = "FCREDITSRCFORMID";
            myDataTable.Columns.Add(myDataColumn);

            myDataColumn = new DataColumn();
            myDataColumn.DataType = Type.GetType("System.String");
            myDataColumn.ColumnName = "FCREDITTARGETFORMID";
            myDataTable.Columns.Add(myDataColumn);

            return myDataTable;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="tmpDbName"></param>
        private void CloseBillCreditDetail(string tmpDbName)
        {
            string sqlCloseUpdate = "";
            // Both branches do the same two steps and differ only in dialect: ISNULL with a
            // trailing semicolon for SQL Server, NVL without it for the other database.
            if (this.Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // Step one writes into the staging table the amount still open for each pair: bill
                // amount minus executed minus already closed. Example: 100 - 30 - 0 = 70. Pairs
                // whose remainder is within 0.1 of zero keep the 0 set at staging.
                sqlCloseUpdate = string.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (
SELECT T1.FENTRYID,T3.FARCHIVEENTRYID,(T1.FBILLCREDITAMOUNT - ISNULL(T3.FEXECCREDITAMOUNT,0)) - T3.FCLOSECREDITAMOUNT AS FCLOSECREDITAMOUNT 
FROM {0} T1
JOIN {1} T3 ON T1.FENTRYID = T3.FENTRYID  AND T1.FARCHIVEENTRYID = T3.FARCHIVEENTRYID
WHERE ABS(T1.FBILLCREDITAMOUNT - ISNULL(T3.FEXECCREDITAMOUNT,0) - T3.FCLOSECREDITAMOUNT) > 0.1
) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FCLOSECREDITAMOUNT = TT.FCLOSECREDITAMOUNT;",
tmpDbName, this.ServerConfig.CreditDetailsTableName);
                // This must run before the second merge, which reads the amounts it just computed.
                DBUtils.Execute(Context, sqlCloseUpdate);

                // Step two adds each non-zero remainder onto the stored close amount. Example: 0 +
                // 70 gives 70, so closing the same pair again computes 100 - 30 - 70 = 0 and
                // changes nothing.
                sqlCloseUpdate = string.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (
SELECT a.FARCHIVEENTRYID AS FARCHIVEENTRYID,a.FENTRYID,a.FCLOSECREDITAMOUNT
FROM {1} a 
WHERE a.FCLOSECREDITAMOUNT<>0
) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID AND LT.FENTRYID=TT.FENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FCLOSECREDITAMOUNT = LT.FCLOSECREDITAMOUNT + TT.FCLOSECREDITAMOUNT;",
this.ServerConfig.CreditDetailsTableName, tmpDbName);
                DBUtils.Execute(Context, sqlCloseUpdate);

            }
            else
            {
                // Same remainder computation as the SQL Server branch, using NVL for a missing
                // executed amount.
                sqlCloseUpdate = string.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (
SELECT T1.FENTRYID,T3.FARCHIVEENTRYID,(T1.FBILLCREDITAMOUNT - NVL(T3.FEXECCREDITAMOUNT,0)) - T3.FCLOSECREDITAMOUNT AS FCLOSECREDITAMOUNT 
FROM {0} T1
JOIN {1} T3 ON T1.FENTRYID = T3.FENTRYID  AND T1.FARCHIVEENTRYID = T3.FARCHIVEENTRYID
WHERE ABS(T1.FBILLCREDITAMOUNT - NVL(T3.FEXECCREDITAMOUNT,0) - T3.FCLOSECREDITAMOUNT) > 0.1
) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FCLOSECREDITAMOUNT = TT.FCLOSECREDITAMOUNT", tmpDbName, this.ServerConfig.CreditDetailsTableName);
                DBUtils.Execute(Context, sqlCloseUpdate);

                sqlCloseUpdate = string.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (
SELECT a.FARCHIVEENTRYID AS FARCHIVEENTRYID,a.FENTRYID,a.FCLOSECREDITAMOUNT
FROM {1} a 
WHERE a.FCLOSECREDITAMOUNT<>0
) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID AND LT.FENTRYID=TT.FENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FCLOSECREDITAMOUNT = LT.FCLOSECREDITAMOUNT + TT.FCLOSECREDITAMOUNT", this.ServerConfig.CreditDetailsTableName, tmpDbName);
                DBUtils.Execute(Context, sqlCloseUpdate);
            }
        }

        /// <summary>
        /// Reopens the credit detail rows of every staged pair by setting their stored close amount
        /// back to 0; the amount to restore was already staged from CloseCreditAmount.
        /// </summary>
        private void UnCloseBillCreditDetail(string tmpDbName)
        {
            string sqlUnCloseUpdate = "";
            // The two statements differ only in the trailing semicolon required by the SQL Server
            // form.
            if (this.Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                sqlUnCloseUpdate = string.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (
SELECT a.FARCHIVEENTRYID AS FARCHIVEENTRYID,a.FENTRYID
FROM {1} a 
) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID AND LT.FENTRYID=TT.FENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FCLOSECREDITAMOUNT = 0;",
this.ServerConfig.CreditDetailsTableName, tmpDbName);
            }
            else
            {
                sqlUnCloseUpdate = string.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (
SELECT a.FARCHIVEENTRYID AS FARCHIVEENTRYID,a.FENTRYID
FROM {1} a 
) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID AND LT.FENTRYID=TT.FENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FCLOSECREDITAMOUNT = 0 ", this.ServerConfig.CreditDetailsTableName, tmpDbName);
            }
            // Pairs absent from the detail table are untouched, because MERGE updates only matched
            // rows.
            DBUtils.Execute(Context, sqlUnCloseUpdate);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="tmpDbName"></param>
        private void DeleteBillCreditDetail(string tmpDbName)
        {
            // For these four receivable/payment forms a copy of the rows about to be removed is
            // kept in T_CRE_TMPENTRY_CRE, tagged with the form id.
            if (StringUtils.EqualsIgnoreCase(this.BillFormId, "AR_RECEIVEBILL") ||
                StringUtils.EqualsIgnoreCase(this.BillFormId, "AR_REFUNDBILL") ||
                StringUtils.EqualsIgnoreCase(this.BillFormId, "AR_receivable") ||
                StringUtils.EqualsIgnoreCase(this.BillFormId, "AR_OtherRecAble"))
            {
                // Clears any earlier copy for the same form and entries first, so repeated deletes
                // leave one copy for each pair rather than duplicates.
                string strSql = string.Format(@"DELETE FROM T_CRE_TMPENTRY_CRE 
WHERE FBILLFORMID = @billFormId AND FENTRYID IN (SELECT FENTRYID FROM {0}) 
", tmpDbName);
                DBUtils.Execute(this.Context, strSql, new SqlParam[] { new SqlParam("@billFormId", KDDbType.String, this.BillFormId) });

                // Copies the full stored rows, including FWRITTENOFFAMOUNT, from the detail table
                // for every pair present in the staging table.
                string strSql2 = string.Format(@"INSERT INTO T_CRE_TMPENTRY_CRE (FBILLFORMID,FENTRYID,FARCHIVEENTRYID,FBILLCREDITAMOUNT,FEXECCREDITAMOUNT,FSRCCREDITAMOUNT,FCLOSECREDITAMOUNT,FORIENT,FCURRENCYID,FBASEUNITQTY,FWRITTENOFFAMOUNT,FCREDITSRCFORMID,FCREDITTARGETFORMID)
SELECT @billFormId,FENTRYID,FARCHIVEENTRYID,FBILLCREDITAMOUNT,FEXECCREDITAMOUNT,FSRCCREDITAMOUNT,FCLOSECREDITAMOUNT,FORIENT,FCURRENCYID,FBASEUNITQTY,FWRITTENOFFAMOUNT,FCREDITSRCFORMID,FCREDITTARGETFORMID FROM {0} 
WHERE EXISTS (SELECT 1 FROM {1} WHERE {0}.FENTRYID={1}.FENTRYID  AND {0}.FARCHIVEENTRYID={1}.FARCHIVEENTRYID)",
this.ServerConfig.CreditDetailsTableName, tmpDbName);
                DBUtils.Execute(this.Context, strSql2, new SqlParam[] { new SqlParam("@billFormId", KDDbType.String, this.BillFormId) });
            }

            // Removes the detail rows for every staged pair; this runs after the copy above, which
            // reads the same rows.
            string sqlDelete = string.Format(@"
DELETE FROM {0} 
WHERE EXISTS (SELECT 1 FROM {1} WHERE {0}.FENTRYID={1}.FENTRYID  AND {0}.FARCHIVEENTRYID={1}.FARCHIVEENTRYID)
", this.ServerConfig.CreditDetailsTableName, tmpDbName);
            DBUtils.Execute(Context, sqlDelete);

        }

        /// <summary>
        /// Appends one CLOSE (direct -1) or UNCLOSE (direct 1) history row for each distinct group
        /// of org, object, currency, scope, archive entry, customer, dept and bill.
        /// </summary>
        private void UpdateCreditUsedDetailInClose(string tmpDbName, int direct)
        {
            // Any direct other than 1 is logged as CLOSE.
            string type = direct == 1 ? "UNCLOSE" : "CLOSE";
            string formId = this.BillFormId;
            // Each history row uses the bill id staged with its own rows, so several bills
            // staged together are logged against their own ids.
            ITimeService service = ServiceHelper.GetService<ITimeService>();
            DateTime dt = service.GetSystemDateTime(this.Context);
            // The amount is direct * SUM(FCLOSECREDITAMOUNT * FDIRECT). Example: a close remainder
            // of 70 on a "+" row logs -1 * 70 = -70; reopening a stored 70 logs +70. Staged rows
            // left at 0 add 0 to their group.
            string sql = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)
                    SELECT NEWID(),A.FORGID,A.FOBJECTTYPE,A.FOBJECTID,A.FCURRENCYID,A.FCTRLSCOPE,A.FARCHIVEENTRYID,A.FCUSTOMERID,A.FDEPTID,
    @type,@formId,A.FBILLID,{0}*SUM(FCLOSECREDITAMOUNT*A.FDIRECT),@curdate
FROM {1} A
GROUP BY A.FCTRLSCOPE,A.FARCHIVEENTRYID,A.FORGID,A.FCUSTOMERID,A.FDEPTID,A.FOBJECTTYPE,A.FOBJECTID,A.FCURRENCYID,A.FBILLID ", direct, tmpDbName);

            SqlParam[] ps = new SqlParam[]
            {
                new SqlParam("@type",  Kingdee.BOS.KDDbType.String, type),
                new SqlParam("@formId", Kingdee.BOS.KDDbType.String, formId),
                new SqlParam("@curdate",  Kingdee.BOS.KDDbType.DateTime, dt)
            };
            DBUtils.Execute(this.Context, sql, ps);
        }

        /// <summary>
        /// 单据审核，批量更新信用使用明细的使用额度
        /// </summary>
        private void UpdateCreditUsedDetail(Context ctx, string tmpDbName, int direct, string needUpdateTableName)
        {
            // Server time from the time service stamps every history row of this call with the
            // same value.
            ITimeService service = ServiceHelper.GetService<ITimeService>();
            DateTime dt = service.GetSystemDateTime(ctx);

            // Any direct other than 1 is logged as UNOCCUPY.
            string type = direct == 1 ? "OCCUPY" : "UNOCCUPY";
            // Only pairs in needUpdateTableName are summed. The amount is direct * SUM(bill amount
            // * FDIRECT - source amount). Example: bill 100, FDIRECT 1, source 40 gives 60 on
            // generate and -60 on delete.
            string sql = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)
                    SELECT NEWID(),A.FORGID,A.FOBJECTTYPE,A.FOBJECTID,A.FCURRENCYID,A.FCTRLSCOPE,A.FARCHIVEENTRYID,A.FCUSTOMERID,A.FDEPTID,
    @type,@formId,A.FBILLID,{0}*SUM(A.FBILLCREDITAMOUNT*A.FDIRECT-A.FSRCCREDITAMOUNT),@curdate
FROM {1} A
JOIN {2} B ON A.FARCHIVEENTRYID = B.FARCHIVEENTRYID AND A.FENTRYID = B.FENTRYID
GROUP BY A.FCTRLSCOPE,A.FARCHIVEENTRYID,A.FORGID,A.FCUSTOMERID,A.FDEPTID,A.FOBJECTTYPE,A.FOBJECTID,A.FCURRENCYID,A.FBILLID ", direct, tmpDbName, needUpdateTableName);

            SqlParam[] ps = new SqlParam[]
            {
                new SqlParam("@type",  Kingdee.BOS.KDDbType.String, type),
                new SqlParam("@formId", Kingdee.BOS.KDDbType.String, this.BillFormId),
                new SqlParam("@curdate",  Kingdee.BOS.KDDbType.DateTime, dt)
            };
            DBUtils.Execute(this.Context, sql, ps);
        }

        /// <summary>
        /// 批量更新单据信用使用明细
        /// </summary>
        private void OccupyBillCreditDetail(string tmpDbName, decimal direct, string needUpdateTableName)
        {
            // Inserts the staged values of each new pair into the detail table; a null source form
            // id is stored as a single space, as is the target form id.
            string sql = string.Format(@"
Insert into {0} (
FEntryId ,
FARCHIVEENTRYID ,
FBillCreditAmount ,
FExecCreditAmount ,
FSrcCreditAmount ,
FCloseCreditAmount ,
FOrient ,
FCurrencyId ,
FBaseUnitQty,
FCreditSrcFormId,
FCreditTargetFormId)
SELECT 
a.FEntryId ,
a.FARCHIVEENTRYID ,
a.FBillCreditAmount ,
a.FExecCreditAmount ,
a.FSrcCreditAmount ,
a.FCloseCreditAmount ,
a.FOrient ,
a.FCurrencyId ,
a.FBaseUnitQty,
ISNULL(a.FCreditSrcFormId,' ') AS FCreditSrcFormId,' ' as FCreditTargetFormId  FROM {1} a
JOIN {2} B ON A.FARCHIVEENTRYID = B.FARCHIVEENTRYID AND A.FENTRYID = B.FENTRYID
", this.ServerConfig.CreditDetailsTableName, tmpDbName, needUpdateTableName);
            DBUtils.Execute(this.Context, sql);
        }

        /// <summary>
        /// 更新源单对应的信用使用量，保存信用-源单已使用额度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="needUpdateTableName"></param>
        private void UpdateSrcCredit(Context ctx, string needUpdateTableName)
        {
            // The pairs are read into memory first because the temp table is dropped right after.
            string sql = string.Format(@"SELECT FENTRYID,FARCHIVEENTRYID FROM {0}", needUpdateTableName);
            DynamicObjectCollection dyUpdateCollection = DBUtils.ExecuteDynamicObject(ctx, sql);
            DBUtils.DropSessionTemplateTable(this.Context, needUpdateTableName);
            // With no pairs nothing further is done; the table is already dropped, so nothing is
            // left behind.
            if (!ObjectUtils.IsNullOrEmpty(dyUpdateCollection) && dyUpdateCollection.Count > 0)
            {
                List<string> keyValues = new List<string>();
                foreach (DynamicObject dy in dyUpdateCollection)
                {
                    long entryId = Convert.ToInt64(dy["FENTRYID"]);
                    long archiveEntryId = Convert.ToInt64(dy["FARCHIVEENTRYID"]);
                    // Each key is "entryId|archiveEntryId", for example entry 1001 with archive
                    // entry 55 gives "1001|55".
                    string keyValue = string.Format("{0}|{1}", entryId, archiveEntryId);
                    keyValues.Add(keyValue);
                }
                // 处理源单更新的临时表
                string sourceTafourceTmpTable = this.CreateSrcUpdateTable(this.Context);
                // Returns the source form identifiers for which staging succeeded; only those are
                // updated below.
                List<string> successUpdateSourceCreditList = this.BulkPerpareUpdateSrcTableData(sourceTafourceTmpTable, keyValues);
                foreach (string sucSourceFormId in successUpdateSourceCreditList)
                {
                    // Generate adds usage to the source (1); delete takes it back (-1).
                    int direct = this.ServerConfig.UpdateType == "0" ? 1 : -1;
                    UpdateSourceCreditData(sucSourceFormId, sourceTafourceTmpTable, direct);

                    //审核时自动关闭
                    if (this.ServerConfig.UpdateType == "0" && sucSourceFormId.ToUpperInvariant() == "T_SAL_ORDERENTRY_CRE")
                    {
                        this.ExecuteSaleOrderAutoCloseAmount(sucSourceFormId, sourceTafourceTmpTable);
                    }
                    if (this.ServerConfig.UpdateType == "0" && sucSourceFormId.ToUpperInvariant() == "T_SAL_DELIVERYENTRY_CRE")
                    {
                        this.ExecuteDeliveryAutoCloseAmount(sucSourceFormId, sourceTafourceTmpTable);
                        //发货单自动关闭，间接考虑 订单或订单分录所有关联的发货单分录已经关闭
                        this.ExecuteSOIndirectCloseAmountByDelivery(sourceTafourceTmpTable);
                    }

                    //反审核时反向反关闭
                    if (this.ServerConfig.UpdateType == "1" && sucSourceFormId.ToUpperInvariant() == "T_SAL_ORDERENTRY_CRE")
                    {
                        this.ExecuteSaleOrderAutoUnCloseAmount(sucSourceFormId, sourceTafourceTmpTable);
                    }
                    if (this.ServerConfig.UpdateType == "1" && sucSourceFormId.ToUpperInvariant() == "T_SAL_DELIVERYENTRY_CRE")
                    {
                        this.ExecuteDeliveryAutoUnCloseAmount(sucSourceFormId, sourceTafourceTmpTable);
                        //发货单反向反关闭，间接考虑 
                        this.ExecuteSOIndirectUnCloseAmountByDelivery(sourceTafourceTmpTable);
                    }
                }
                // 删除源单更新表临时表
                DBUtils.DropSessionTemplateTable(this.Context, sourceTafourceTmpTable);
            }
        }
        /// <summary>
        /// 查询档案分录对应信用检查规则中当前单据的控制时点
        /// </summary>
        /// <param name="ararchivesentryId"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetCheckPointFromCheckRuleForUpdateSrcExe(List<long> ararchivesentryId)
        {

            // Returns distinct (bill form, archive entry, check point) rows from the check rules
            // of the given archive entries, filtered to the current bill form.
            string sqlQueryRefreshedCreditRuleSql =
                string.Format(@"select DISTINCT C.FBILLFORMID,A.FENTRYID AS FARCHIVESENTRYID,C.FCHECKPOINT from T_CRE_CUSTARCHIVESENTRY A
INNER JOIN T_CRE_CHECKRULE B ON A.FCHECKRULEID=B.FID
INNER JOIN T_CRE_CHECKRULEENTRY C ON B.FID=C.FID
WHERE A.FENTRYID IN({0}) AND C.FBILLFORMID=@billFormId
", string.Join(",", ararchivesentryId));

            // The form id is passed as a parameter; the archive entry ids are joined into the IN
            // list as numbers.
            return DBUtils.ExecuteDynamicObject(this.Context, sqlQueryRefreshedCreditRuleSql, null, null, CommandType.Text,
                new SqlParam("@billFormId", KDDbType.String, this.BillFormId));
        }
        /// <summary>
        /// 客户订单行关闭后，客户订单确定关闭状态
        /// </summary>
        /// <param name="sourceTmpTable"></param>
        private void ExecuteSOIndirectCloseAmountByDelivery(string sourceTmpTable)
        {
            // Finds sales orders and order entries tracked from the staged delivery entries where
            // the order close status or any of the entry's MRP close, terminate or MRP terminate
            // statuses is 'B'.
            string sql = string.Format(
         @"
select distinct a.fid,b.fentryid from t_sal_order a
        inner join t_sal_orderentry b on a.fid=b.fid
        inner join t_cre_track ct on b.fentryid = ct.fsoentryid
        inner join {0} cc on ct.fdeliveryentryid=cc.fentryid
       where (a.fclosestatus='B' or b.fmrpclosestatus='B' or b.fterminatestatus='B' or b.FMRPTERMINATESTATUS='B')
 ", sourceTmpTable);
            DynamicObjectCollection checkDOC =
                DBUtils.ExecuteDynamicObject(this.Context, sql);
            List<object> mainIds = new List<object>();
            List<long> saleEntryids = new List<long>();
            // Collects distinct entry ids and distinct order ids, since the join can return the
            // same order or entry more than once.
            for (int i = 0; i < checkDOC.Count; i++)
            {
                long entryId = Convert.ToInt64(checkDOC[i]["fentryid"]);
                object mainId = checkDOC[i]["fid"];

                if (!saleEntryids.Contains(entryId))
                {
                    saleEntryids.Add(Convert.ToInt64(checkDOC[i]["fentryid"]));
                }
                if (!mainIds.Contains(mainId))
                {
                    mainIds.Add(mainId);
                }
            }
            // CreditService is called only when at least one matching order was found.
            if (mainIds.Count > 0)
            {
                CreditService creditService = new CreditService();
                // Closes credit use for the collected orders and entries under the fixed tag
                // "YLMRPClose".
                creditService.CloseSalOrderCreditUse(this.Context, "YLMRPClose", mainIds.ToArray(), saleEntryids);
            }
        }
    }
}
