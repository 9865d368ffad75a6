/*
 * Closes and reopens the inventory ledger for a set of stock organizations. Both directions share
 * a session temp table of organization ids and start dates minus one day, and end in a list with
 * one StockOrgOperateResult per organization. Closing records the run under a new transaction id,
 * and a series of checks each mark failed organizations in that shared list before
 * DoInvCloseOperate runs. Reopening looks up each organization's latest close date and checks it
 * against a clear-and-init deadline. It then updates the close data and restores InvBal data
 * inside one transaction scope.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using static IxbeNo.Core.BD.Enums;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;


namespace IxbeNo.SCM.App.Core
{
    #region StockCloseService        //库存关账服务

    public partial class StockCloseService:IStockCloseService
    {
        #region StockClose            //关账操作
         /// <summary>
        /// 获取库存组织关账日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">库存组织Id</param>
        /// <returns></returns>
        public  DateTime GetOrgStockCloseDate(Context ctx, long orgId)
        {
            // Passed to ExecuteScalar as the fallback value, so an organization with no STK close
            // profile yields DateTime.MinValue rather than a null.
            var minTime = DateTime.MinValue;
            // The organization id is a long, so formatting it straight into the SQL text only ever
            // inserts digits.
            string strSQL = string.Format("SELECT max(FCloseDate) as FCloseDate FROM t_stk_closeprofile WHERE FCATEGORY = 'STK' AND FOrgId={0}", orgId.ToString());
            return DBUtils.ExecuteScalar<DateTime>(ctx, strSQL, minTime);
        }
        /// <summary>
        /// 库存关账/反关账
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgIds">库存组织Id集</param>
        /// <param name="closeDate">关账日期</param>
        /// <param name="isOpenAccount">是否开账 true:反关账 false:关账</param>
        /// <param name="minusCheck">结余数量负数检查</param> 
        /// <param name="stkCountBillAuditCheck">库存盘点单只检查财务相关盘点明细</param>
        /// <param name="stkBillDraftCheck">库存单据草稿状态和保存状态检查</param>
        /// <param name="recordMidData">是否记录中间数据</param>         
        /// <returns>库存组织关账/反关账结果</returns>
        public List<StockOrgOperateResult> InvAccountOnOff(Context ctx, List<long> stockOrgIds, DateTime closeDate, bool isOpenAccount = false
            , bool minusCheck = false
            , bool stkCountBillAuditCheck = false, bool stkBillDraftCheck = false
            , bool recordMidData = false)
        {
            // The session scope brackets the session temp tables created below.
            using (new SessionScope())
            {
                List<StockOrgOperateResult> ret = new List<StockOrgOperateResult>();
                // FSTARTDATE is nullable so an organization with no known start date can still get
                // a row, which CheckStartDate later reports.
                string tmpTableSql = " (FORGID INT NOT NULL DEFAULT(0), FSTARTDATE DATETIME NULL)";
                // The created name is kept and passed to every helper, because the session table
                // name can differ from the requested prefix.
                string tmpTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_STKCLOSERET", tmpTableSql);
                // Ids of zero or below are skipped, so a list holding only such ids (or an empty
                // list) gives a count of 0.
                int tmpDataCount = InitAccountOnOffTmpTable(ctx, stockOrgIds, tmpTableName);
                // With no usable organization the temp table is dropped and null is returned, not
                // an empty list; callers must handle null.
                if (tmpDataCount <= 0)
                {
                    DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                    return null;

                }
                // The index on FORGID supports the many joins on FORGID that follow in both the
                // close and the reopen paths.
                tmpTableSql = string.Format("CREATE INDEX IDX_TM_STK_STKCLOSERET ON {0} (FORGID) ", tmpTableName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, tmpTableSql);

                // isOpenAccount selects reopening, which ignores closeDate and all the check
                // flags.
                if (isOpenAccount)
                {
                    //反关账
                    ret = InvAccountOn(ctx, tmpTableName, tmpDataCount);
                }
                else
                {
                    //关账
                    ret = InvAccountOff(ctx, tmpTableName, tmpDataCount, closeDate, stockOrgIds, minusCheck, stkCountBillAuditCheck, stkBillDraftCheck, recordMidData);
                }
                // Reached only when the chosen branch returns normally.
                DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
                return ret;
            }
        }
        
        /// <summary>
        /// 初始化关账临时表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgIds">库存组织集</param>
        /// <param name="tableName">临时表,含【FORGID】【FSTARTDATE】列</param>
        /// <returns>记录数</returns>
        private int InitAccountOnOffTmpTable(Context ctx, List<long> stockOrgIds, string tableName)
        {
            //初始化结果集数据
            DataTable dtData = new DataTable(tableName);            
            //库存组织
            dtData.Columns.Add(new DataColumn() { AllowDBNull = false, ColumnName = "FORGID", DefaultValue = 0, DataType = typeof(long) });
            //库存启用日期
            dtData.Columns.Add(new DataColumn
            {
                AllowDBNull = true,
                ColumnName = "FSTARTDATE",
                DataType = typeof(DateTime)
            });
            //库存启用日期
            StartStockService startService = new StartStockService();
            // The returned dictionary is keyed by the organization id as a string, so lookups
            // below use orgId.ToString().
            Dictionary<string, object> allStockDates = startService.GetBatchStockDate(ctx, stockOrgIds);            
            object startDate = null;
            foreach (long orgId in stockOrgIds)
            {
                // Non-positive ids get no row, so they are absent from the temp table and from
                // every result list built from it.
                if (orgId <= 0)
                {
                    continue;
                }
                //初始化启用日期                
                if (allStockDates != null)
                {
                    // TryGetValue writes into startDate, which is declared outside the loop.
                    allStockDates.TryGetValue(orgId.ToString(), out startDate);
                }
                //库存关账日期,库存组织启用日期-1

                DataRow dr = dtData.NewRow();
                dr["FORGID"] = orgId;
                if (startDate != null)
                {
                    // The stored value is the start date minus one day: a start on day 10 is
                    // stored as day 9, which CheckStartDate compares against closeDate.
                    dr["FSTARTDATE"] = Convert.ToDateTime(startDate).AddDays(-1);
                }
                dtData.Rows.Add(dr);                
            }
            // BulkInserts is skipped when no row was added.
            if (dtData.Rows.Count > 0)
            {
                DBUtils.BulkInserts(ctx, dtData);
            }
            // The returned row count becomes tmpDataCount, used both as the early-exit test and as
            // the cardinality hint in later SQL.
            return dtData.Rows.Count;
        }

        /// <summary>
        /// 库存关账
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgIds">所有需要关账的库存组织</param>
        /// <param name="closeDate">关账日期</param>
        /// <param name="minusCheck">结余数量负数检查</param>
        /// <param name="stkCountBillAuditCheck">库存盘点单只检查财务相关盘点明细</param>
        /// <param name="stkBillDraftCheck">库存单据草稿状态和保存状态检查</param>
        /// <param name="recordMidData">是否记录中间数据</param>
        /// <returns>操作结果</returns>
        private List<StockOrgOperateResult> InvAccountOff(Context ctx,string tmpTableName, int tmpDataCount,
            DateTime closeDate, List<long> stockOrgIds, bool minusCheck
            , bool stkCountBillAuditCheck = false, bool stkBillDraftCheck = false
            , bool recordMidData = false)
        {
            // Each check below only adds errors to this list and clears OperateSuccess; none of
            // them stops the run.
            List<StockOrgOperateResult> ret = new List<StockOrgOperateResult>();


            //关账
            //清理成本物料批号主档
            LotService.ClearNoMaterialLotMaster(ctx);

            // Removes closing info left for these organizations before a new record is written
            // under a fresh transaction id.
            DeleteOrgClosingInfo(ctx, stockOrgIds);


            //记录事务ID
            string transId = SequentialGuid.NewGuid().ToString();
            //记录关账信息
            RecordClosingInfo(ctx, transId, tmpTableName, closeDate);            
            //获取所有库存组织
            GetStockOrgRetInfo(ctx, tmpTableName, tmpDataCount, ret, "FORGID", transId);

            //检查Forg对应的FStartDate>=关账日期 >= Forg对应的该业务最大关账日期
            CheckStartDate(ctx, tmpTableName, closeDate, ret);
            //检查Forg对应的组织是否已经库存初始化
            CheckStockOrgInitOpenStatus(ctx, tmpTableName, tmpDataCount, ret);
            //检查对应组织的已关账的最大时间>= 当前关账时间
            CheckStockOrgInvAcctCloseDate(ctx, tmpTableName, tmpDataCount, closeDate, stockOrgIds, ret);
           

            //检查单据更新
            List<string> useFormIds = new List<string>();
            // GetUseAndBlankStockFormIds fills both lists by ref: the used form ids drive the bill
            // check, and the blank ones are passed to DoInvCloseOperate.
            List<string> blankFormIds = new List<string>();
            // The lists must be filled before CheckBillForInvAcctClose and DoInvCloseOperate,
            // which consume them.
            CommonService.GetUseAndBlankStockFormIds(ctx, ref useFormIds, ref blankFormIds);
            //非空白单据
            CheckBillForInvAcctClose(ctx, tmpTableName, closeDate, useFormIds, ret, stkBillDraftCheck);


            //增加库存账其他校验
            //可以进行库存账关账前的其他校验，数量精度检查等
            try
            {
                // Only this validator is wrapped, so an exception here first removes the closing
                // info recorded under transId before the error is raised.
                CheckInvAccountOffValidator(ctx, tmpTableName, tmpDataCount, closeDate, stockOrgIds, ret, stkCountBillAuditCheck);
            }
            catch (Exception ex)
            {
                // Uses the same transId, temp table and close date as RecordClosingInfo, so it
                // removes exactly this run's record.
                DeleteClosingInfo(ctx, transId, tmpTableName, closeDate);
                // The message is the localized failure text, a line break, then the original
                // exception message; the inner exception itself is not attached.
                var builder = new StringBuilder();
                builder.Append(ResManager.LoadKDString("执行库存关账失败。失败原因：关账校验逻辑执行异常！", "004001030009613", SubSystemType.SCM));
                builder.Append("\r\n");
                builder.Append(ex.Message);
                // Thrown as a KDException, so the caller sees a platform error instead of a result
                // list.
                throw new KDException("", builder.ToString());

            }
            
            //关账操作
            DoInvCloseOperate(ctx, tmpTableName, closeDate, blankFormIds, ret, minusCheck, recordMidData, transId);
            //清理关账记录信息            
            DeleteClosingInfo(ctx, transId, tmpTableName, closeDate);
            // Organizations that failed a check stay in the list with OperateSuccess false and
            // their ErrInfo entries.
            return ret;
        }

        /// <summary>
        /// 反关账
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tmpTableName">临时表名</param>
        /// <param name="tmpDataCount">企业临时表总记录数</param>
        /// <returns>操作结果</returns>
        private List<StockOrgOperateResult> InvAccountOn(Context ctx, string tmpTableName, int tmpDataCount)
        {
            // Built without a transaction id, because the reopen path records no closing info.
            List<StockOrgOperateResult> ret = new List<StockOrgOperateResult>();            
            //获取所有关账成功库存组织
            GetStockOrgRetInfo(ctx, tmpTableName, tmpDataCount, ret);
            //新建库存表
            string createTmpTabl = " ( FORGID INT NOT NULL DEFAULT(0), FCLOSEDATE DATETIME NULL) ";
            // Holds one latest close date per organization; it is read by the deadline check and
            // by the restore step, then dropped at the end.
            string invTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_STKCLOSEDATE", createTmpTabl);
            //获取临时表反关账库存组织扫描得到的最大关账日期
            GetStockOrgInvMaxCloseDate(ctx, tmpTableName, invTableName, ret);
            //反关账时间校验 
            CheckClearAndInitDateWhenUnClose(ctx, invTableName, tmpDataCount, ret);

            //更新关账日期
            using (KDTransactionScope transaction = new KDTransactionScope(TransactionScopeOption.Required))
            {
                //更新关账成功的库存组织的最大反关账日期
                UpStockOrgInvAcctUnCloseData(ctx, tmpTableName, invTableName, tmpDataCount, ret);
                //开账波及数据还原
                RestoreInvBalByAccountOn(ctx, invTableName, tmpDataCount);
                // Complete is called only after both the close-data update and the InvBal restore
                // return, so an exception in either leaves the scope uncompleted.
                transaction.Complete();
            }
            // Dropped only when the method returns normally.
            DBUtils.DropSessionTemplateTable(ctx, invTableName);
            // Results carry whatever errors the organization lookup and the deadline check added;
            // the update step receives the same list.
            return ret;
        }

        /// <summary>
        /// 反关账时间校验
        /// 关账数据清理时间  越日期，不允许反关账
        /// 库存组织初始化初始化日期  越日期，不允许反关账
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="tmpDataCount"></param>
        /// <param name="ret"></param>
        private void CheckClearAndInitDateWhenUnClose(Context ctx, string tmpTableName, int tmpDataCount, List<StockOrgOperateResult> ret)
        {
            // The deadline comes from the user parameter ClearAndInitDeadLine, read through the
            // user-parameter service.
            IUserParameterService preSvr = ServiceHelper.GetService<IUserParameterService>();
            // Loaded as a string, so any text that does not parse as a date disables the check.
            string date = preSvr.Load(ctx, "ClearAndInitDeadLine", -1, "");
           
            // An empty or blank parameter means no deadline is set, and every organization passes
            // this check.
            if (string.IsNullOrWhiteSpace(date) || date.Length < 1)
            {
                return;
            }
            DateTime dtDate = DateTime.MaxValue;
            // A parse failure or an extreme sentinel value is also treated as no deadline.
            if (!DateTime.TryParse(date, out dtDate) || dtDate == DateTime.MaxValue || dtDate == DateTime.MinValue)
            {
                return;
            }
            //获取组织反关账后的最大关账日期
            string strSQl = string.Format(@"SELECT /*+ cardinality(T1 {0})*/ T1.FORGID,T2.FCLOSEDATE FROM {1} T1
LEFT JOIN (SELECT /*+ cardinality(TP {0})*/ TC.FORGID,MAX(TC.FCLOSEDATE) FCLOSEDATE FROM T_STK_CLOSEPROFILE TC INNER JOIN {1} TP 
ON TC.FORGID = TP.FORGID WHERE TC.FCATEGORY = 'STK' AND TC.FCLOSEDATE < TP.FCLOSEDATE GROUP BY TC.FORGID) T2
ON T1.FORGID = T2.FORGID ", tmpDataCount, tmpTableName);
            List<SqlParam> listpara = new List<SqlParam>();
            listpara.Add(new SqlParam("@ClearDate", KDDbType.DateTime, dtDate));
            // For each organization, the query finds the latest STK close date strictly before its
            // current close date, which is the close date left once reopened. Example: closes on
            // day 5 and day 10, current day 10, deadline day 7: the remaining date is day 5, which
            // is earlier than day 7, so the organization fails.
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSQl, listpara))
            {
                // The LEFT JOIN gives one row per organization in the table, with a null date when
                // no earlier close exists.
                while (dr.Read())
                {
                    //无关账记录或最后一次关账日期小于清理日期
                    if (dr[1] is DBNull || Convert.ToDateTime(dr[1]) < dtDate)
                    {
                        // Results are matched by organization id; a row with no matching result is
                        // skipped.
                        StockOrgOperateResult curRet = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                        if (curRet != null)
                        {
                            // Marks the organization failed; the reader keeps going, so other
                            // organizations are still checked.
                            curRet.OperateSuccess = false;
                            // A null date means reopening would leave no close record at all, and
                            // this gets its own message. Otherwise the message names both the
                            // remaining date and the deadline.
                            if (dr[1] is DBNull)
                            {
                                //库存组织反关账后将不存在关账记录，且库存组织于{2}执行清理，反关账不成功。
                                curRet.ErrInfo.Add(new OperateErrorInfo
                                {
                                    ErrType = 1,
                                    ErrObjType = "",
                                    ErrObjKeyField = "",
                                    ErrObjKeyID = "",
                                    ErrMsg = string.Format(ResManager.LoadKDString("库存组织[{0}][{1}]反关账后，将不存在关账记录，且库存组织于{2}执行清理，反关账不成功。", "004001030030712", SubSystemType.SCM, new object[0]),
                                    curRet.StockOrgNumber,
                                    curRet.StockOrgName,
                                    dtDate.ToLongDateString()),

                                });
                            }
                            else
                            {
                                //库存组织反关账后最后一次关账日期小于清理日期，反关账不成功。
                                curRet.ErrInfo.Add(new OperateErrorInfo
                                {
                                    ErrType = 1,
                                    ErrObjType = "",
                                    ErrObjKeyField = "",
                                    ErrObjKeyID = "",
                                    ErrMsg = string.Format(ResManager.LoadKDString("库存组织[{0}][{1}]反关账后，最后一次关账日期{2}小于清理日期{3}，反关账不成功。", "004001030030713", SubSystemType.SCM, new object[0]),
                                    curRet.StockOrgNumber,
                                    curRet.StockOrgName,
                                    Convert.ToDateTime(dr[1]).ToLongDateString(),
                                    dtDate.ToLongDateString()),

                                });
                            }
                        }
                    }
                }
                dr.Close();
            }
        }

        /// <summary>
        /// 开账波及数据还原
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tableName">临时表名</param>
        /// <param name="tmpDataCount">临时表记录数</param>
        private void RestoreInvBalByAccountOn(Context ctx, string tableName, int tmpDataCount)
        {
            //更新临时表关账日期，取StockCloseProfile最大的CloseDate
            string strSQLUpdate = string.Format(@"MERGE /*+ cardinality(IT {0})*/ INTO {1} IT 
USING (SELECT /*+ cardinality(T4 {0})*/ ISNULL(T1.FCLOSEDATE, TO_DATE('1900-01-01 00:00:00', 'yyyy-mm-dd hh24-mi-ss')) FCLOSEDATE,T4.FORGID 
         FROM (SELECT /*+ cardinality(T3 {0})*/ MAX(T2.FCLOSEDATE) AS FCLOSEDATE, T2.FORGID FROM T_STK_CLOSEPROFILE T2 INNER JOIN {1} T3 ON T3.FORGID = T3.FORGID 
   WHERE T2.FCATEGORY = 'STK' GROUP BY T2.FORGID ) T1 RIGHT JOIN {1} T4 ON T1.FORGID = T4.FORGID ) IT2 
ON (IT.FORGID = IT2.FORGID)
WHEN MATCHED THEN UPDATE
SET IT.FCLOSEDATE = IT2.FCLOSEDATE ", tmpDataCount, tableName);
            // After this MERGE, each organization's FCLOSEDATE holds its latest STK close date.
            // When none exists, the right join with ISNULL fills in 1900-01-01. It reads
            // T_STK_CLOSEPROFILE after UpStockOrgInvAcctUnCloseData has run in the same
            // transaction.
            DBUtils.Execute(ctx, strSQLUpdate);

            //部分数据还原到上一个备份时期
            //获取临时表满足条件的{FORGID，CLOSEDATE}集合,即关账日期不大于备份日期的
            var strSQL = string.Format(@"SELECT /*+ cardinality(t0 {0})*/ DISTINCT t0.FORGID,t0.FCLOSEDATE FROM {1} t0 
INNER JOIN (SELECT FORGID,MAX(FBACKUPDATE) FBACKUPDATE 
FROM T_STK_BACKUPPROFILE WHERE FCATEGORY = @Category AND FKEY = @Key GROUP BY FORGID ) t1 
ON t0.FORGID = t1.FORGID WHERE t0.FCLOSEDATE <= t1.FBACKUPDATE ", tmpDataCount, tableName);
            // Only the InvBal backup under category STK is considered; t1 takes the latest
            // FBACKUPDATE per organization.
            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@Category", KDDbType.String, "STK"));
            paras.Add(new SqlParam("@Key", KDDbType.String, "InvBal"));
            // Collects (organization, close date) pairs where the close date is not later than
            // that latest backup. Example: close day 5 and backup day 8 qualify; close day 9 and
            // backup day 8 do not.
            List<KeyValuePair<long, DateTime>> sqlPair = new List<KeyValuePair<long, DateTime>>();
            // DISTINCT in the query keeps each organization/date pair once.
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSQL, paras))
            {
                while (dr.Read())
                {
                    // Column 0 is FORGID and column 1 is FCLOSEDATE, matching the select order.
                    sqlPair.Add(new KeyValuePair<long, DateTime>(Convert.ToInt64(dr[0]), Convert.ToDateTime(dr[1])));
                }
                dr.Close();

            }
            // The restore call is skipped entirely when no organization has a qualifying backup.
            if (sqlPair.Count > 0)
            {
                // Passes the pairs to STKDataTableOperate with the Restore action for the InvBal
                // data set.
                STKDataTableOperate(ctx, "Restore", "InvBal", sqlPair);
            }
        }
        /// <summary>
        /// 获取库存组织所有库存组织
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tmpTableName">临时表名</param>
        /// <param name="ret">库存组织信息</param>
        /// <param name="fieldName">库存组织列名</param>
        /// <param name="transId">事务Id</param>
        private void GetStockOrgRetInfo(Context ctx,string tmpTableName, int tmpDataCount,
            List<StockOrgOperateResult> ret, string fieldName = "FORGID", string transId = "")
        {
            //获取所有库存组织临时表
            var strSQL = new StringBuilder();
            // fieldName is formatted into the SQL as a column name, so it must be a column of the
            // temp table; both callers use FORGID. DISTINCT gives one result per organization id.
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, string.Format("SELECT DISTINCT {0} AS FORGID FROM {1} ", fieldName, tmpTableName)))
            {
                while (dr.Read())
                {
                    // Every organization starts as successful with empty name fields; later checks
                    // only turn success off.
                    ret.Add(new StockOrgOperateResult
                    {
                        TransId = transId,
                        StockOrgID = Convert.ToInt64(dr["FORGID"]),
                        StockOrgName = "",
                        StockOrgNumber = "",
                        StockOrgDesc = "",
                        OperateSuccess = true,
                        ErrInfo = new List<OperateErrorInfo>()
                    });
                }
                dr.Close();
            }
            // Names and descriptions are taken in the current user's locale via its LCID.
            SqlParam param = new SqlParam("@LocaleID", DbType.Int32, ctx.UserLocale.LCID);
            strSQL.Clear();
            // tmpDataCount feeds the cardinality hint so the optimizer knows the temp table's
            // size.
            strSQL.AppendFormat(@"SELECT /*+ cardinality(T0 {0})*/ DISTINCT T0.{1} AS FORGID, T2.FNAME,T2.FDESCRIPTION,T1.FNUMBER ", tmpDataCount, fieldName);
            strSQL.AppendFormat(" FROM {0} T0 LEFT JOIN {1} T1 ON T0.{2} = T1.FORGID\n ", tmpTableName, "T_ORG_ORGANIZATIONS", fieldName);
            strSQL.AppendFormat("LEFT JOIN {0} T2 ON T1.FORGID = T2.FORGID AND T2.FLOCALEID = @LocaleID\n", "T_ORG_ORGANIZATIONS_L");
            // Rows whose id is not in T_ORG_ORGANIZATIONS are dropped here, so their results keep
            // an empty number.
            strSQL.AppendLine(" WHERE T1.FORGID IS NOT NULL");
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSQL.ToString(), param))
            {
                while (reader.Read())
                {
                    // Matches each query row back to its result by organization id.
                    var stockorgRet = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(reader["FORGID"]));
                    if (stockorgRet != null)
                    {
                        // Null columns become empty strings, so a missing localized name still
                        // leaves the number usable.
                        stockorgRet.StockOrgName = reader["FNAME"] is DBNull ? "" : reader["FNAME"].ToString();
                        stockorgRet.StockOrgNumber = reader["FNUMBER"] is DBNull ? "" : reader["FNUMBER"].ToString();
                        stockorgRet.StockOrgDesc = reader["FDESCRIPTION"] is DBNull ? "" : reader["FDESCRIPTION"].ToString();
                    }
                }
                reader.Close();
            }

            //组织信息不存在的标记为失败
            string errmsg = ResManager.LoadKDString("组织机构信息不存在！", "004001030000511", SubSystemType.SCM);
            // An empty StockOrgNumber is the marker for an organization that no longer exists;
            // such results are failed with ErrType 1.
            foreach (StockOrgOperateResult myret in ret)
            {
                if (string.IsNullOrWhiteSpace(myret.StockOrgNumber))
                {
                    myret.OperateSuccess = false;
                    myret.ErrInfo.Add(new OperateErrorInfo
                    {
                        ErrType = 1,
                        ErrObjType = "",
                        ErrObjKeyField = "",
                        ErrObjKeyID = "",
                        ErrMsg = errmsg,
                    });
                }
            }
        }
        /// <summary>
        /// 检查Forg对应的FStartDate>=关账日期 >= Forg对应的该业务最大关账日期
        /// 检查启用日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tmpTableName">临时表名</param>
        /// <param name="closeDate">关账日期</param>
        /// <param name="ret">返回结果集</param>
        private void CheckStartDate(Context ctx, string tmpTableName, DateTime closeDate, List<StockOrgOperateResult> ret)
        {
            //获取临时表
            var strSQL = new StringBuilder();
            // Reads every row of the temp table, one per organization built by
            // InitAccountOnOffTmpTable.
            strSQL.AppendFormat("SELECT * FROM {0} ", tmpTableName);
            // Maps an organization id to a status code: 1 means no start date, 2 means the stored
            // start date is not before closeDate, and 3 means the start date passes.
            Dictionary<long, int> stockOrgDateDic = new Dictionary<long, int>();
            #region 扫描临时表
            //检查所有关账库存组织的启用日期
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSQL.ToString()))
            {
                while (dr.Read())
                {
                    // A null or blank FSTARTDATE maps to 1.
                    if (dr["FSTARTDATE"] is DBNull || string.IsNullOrWhiteSpace(dr["FSTARTDATE"].ToString()))
                    {
                        stockOrgDateDic[Convert.ToInt64(dr["FORGID"])] = 1;
                    }
                    else if (Convert.ToDateTime(dr["FSTARTDATE"]) >= closeDate)
                    {
                        // The stored value is start date minus one, so a start on day 10 (stored
                        // day 9) fails with closeDate day 9 and passes with closeDate day 10.
                        stockOrgDateDic[Convert.ToInt64(dr["FORGID"])] = 2;
                    }
                    else
                    {
                        // Code 3 raises no error below.
                        stockOrgDateDic[Convert.ToInt64(dr["FORGID"])] = 3;
                    }
                }
                dr.Close();
            }
            #endregion
            //二次扫描ret以确定启用日期错误信息
            int startValue = 0;
            // Runs over the result list rather than the table, so a result with no table row is
            // still judged.
            foreach (StockOrgOperateResult stockRet in ret)
            {
                // Reset before each lookup so a missing key reads as 0.
                startValue = 0;
                // A failed lookup leaves 0, which is handled the same as a missing start date.
                stockOrgDateDic.TryGetValue(stockRet.StockOrgID, out startValue);
                //startValue等于0或1说明无启用日期记录
                if (startValue == 0 || startValue == 1)
                {
                    // Codes 0 and 1 get ErrType 2 with the message that no start date is set.
                    stockRet.OperateSuccess = false;
                    stockRet.ErrInfo.Add(new OperateErrorInfo
                    {
                        ErrType = 2,
                        ErrObjType = "",
                        ErrObjKeyField = "",
                        ErrObjKeyID = "",
                        ErrMsg = string.Format(ResManager.LoadKDString("库存组织{0}{1}还未设置启用日期！", "004001030001903", SubSystemType.SCM), stockRet.StockOrgNumber, stockRet.StockOrgName),
                    });
                }
                //启用日期不小于关账日期
                else if (startValue == 2)
                {
                    // Code 2 gets ErrType 3 with the message that the close date is earlier than
                    // the organization's start date.
                    stockRet.OperateSuccess = false;
                    stockRet.ErrInfo.Add(new OperateErrorInfo
                    {
                        ErrType = 3,
                        ErrObjType = "",
                        ErrObjKeyField = "",
                        ErrObjKeyID = "",
                        ErrMsg = string.Format(ResManager.LoadKDString("库存组织{0}{1}当前设置的关账日期小于库存组织的启用日期", "004001030001906", SubSystemType.SCM), stockRet.StockOrgNumber, stockRet.StockOrgName),
                    });
                }
            }
        }
    }
    #endregion
}

    #endregion
