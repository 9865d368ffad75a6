/*
 * Runs the close and the reopen of stock-organization initialization for a batch of stock
 * organizations, and returns one StockOrgOperateResult per organization. InvInitOpenClose loads
 * the organization IDs and their start dates into a session temp table. It then calls
 * InventoryInitClose or InventoryInitOpen, which run a fixed chain of checks and two updates
 * inside one transaction. GetStockOrgRetInfo builds the shared result list; each check sets
 * OperateSuccess to false and appends an error without stopping the chain. The updates then act
 * only on organizations still marked successful. Closing rebuilds opening-balance rows in the
 * stock balance table from audited initial-stock bills and writes the end-of-initialization flags;
 * reopening deletes both.
 */
using Kingdee.BOS;
using IxbeNo.Core.SCM.STK;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.Operation;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using System.Transactions;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 业务库存初始化结束、反初始化、库存组织关账、反关账业务服务（新增、批量操作共用）
    /// </summary>
    public class StockInitService : IStockInitService
    {
        /// <summary>
        /// 业务库存组织初始化结束、反初始化、库存组织关账、反关账处理
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgIds">库存组织集合</param>
        /// <param name="isOpen">true:业务初始化反初始化、库存组织反关账；false:业务初始化结束、库存组织关账；默认为false</param>
        /// <returns></returns>
        public List<StockOrgOperateResult> InvInitOpenClose(Context ctx, List<long> stockOrgIds, bool isOpen = false)
        {
            // A null or empty list returns null rather than an empty result list, so callers must
            // handle null; the same happens below when no positive ID remains.
            if (stockOrgIds == null || stockOrgIds.Count < 1)
            {
                return null;
            }
            // The temp table is created as a session table inside this SessionScope; it holds one
            // row per requested organization with its start date, and every check joins against
            // it.
            using (new SessionScope())
            {
                //创建临时表
                string tableSchema = string.Format(" (FORGID INT NOT NULL DEFAULT(0), FSTARTDATE DATETIME NULL) ");
                string tmpTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_STKINITRET", tableSchema);

                // False means every ID was zero or negative and no row was inserted; the table is
                // dropped and null returned before any transaction is opened.
                if (!InitOpenCloseTmpTable(ctx, stockOrgIds, tmpTableName))
                {
                    CommonService.DropTmpTable(ctx, tmpTableName);
                    return null;
                }
                // The index on FORGID is built after the bulk insert has filled the table; the
                // checks and the name lookup join the temp table on FORGID.
                string indexSQL = String.Format("CREATE INDEX IDX_TM_STK_STKINITRET ON {0} (FORGID) ", tmpTableName);
                DBUtils.CreateSessionTemplateTableIndex(ctx, indexSQL);

                List<StockOrgOperateResult> ret;
                if (isOpen)
                {
                    // The count of requested IDs, including skipped non-positive ones, is passed
                    // on only as the row figure in the cardinality hints of the later SQL.
                    ret = InventoryInitOpen(ctx, tmpTableName, stockOrgIds.Count());
                }
                else
                {
                    ret = InventoryInitClose(ctx, tmpTableName, stockOrgIds.Count());
                }

                // Results are already held in memory by now, so dropping the session table doesn't
                // affect the list returned.
                DBUtils.DropSessionTemplateTable(ctx, tmpTableName);

                return ret;

            }
        }

        /// <summary>
        /// 临时表生成
        /// </summary>
        /// <param name="stockOrgIds"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private bool InitOpenCloseTmpTable(Context ctx, List<long> stockOrgIds, string tableName)
        {
            // The DataTable is named after the session table, because BulkInserts receives only
            // the DataTable; its two columns match the schema the caller created.
            DataTable dt = new DataTable(tableName);
            dt.Columns.Add(new DataColumn()
            {
                AllowDBNull = false,
                ColumnName = "FORGID",
                DefaultValue = 0,
                DataType = typeof(long)
            }); ;
            dt.Columns.Add(new DataColumn()
            {
                AllowDBNull = true,
                ColumnName = "FSTARTDATE",
                DataType = typeof(DateTime)
            });
            //取启用日期
            StartStockService startDateService = new StartStockService();
            // Start dates come back keyed by the ID's string form, hence the ToString lookup
            // below; a null dictionary leaves every FSTARTDATE empty.
            Dictionary<string, object> startdates = startDateService.GetBatchStockDate(ctx, stockOrgIds);

            // Declared outside the loop, but TryGetValue resets it to null on a miss, so one
            // organization's date doesn't carry over to the next while the dictionary exists.
            object startdate = null;
            foreach (long stockOrgID in stockOrgIds)
            {
                // Zero and negative IDs are skipped: input {5, 0, 7} gives two rows. Repeated IDs
                // are kept and produce repeated rows, and later repeated results.
                if (stockOrgID <= 0)
                    continue;

                if (startdates != null)
                {
                    startdates.TryGetValue(stockOrgID.ToString(), out startdate);
                }

                DataRow dr = dt.NewRow();
                dr["FORGID"] = stockOrgID;
                // A missing date leaves FSTARTDATE as DBNull, which CheckStartDate reports when
                // closing; the reopen path doesn't read this column.
                if (startdate != null)
                {
                    dr["FSTARTDATE"] = Convert.ToDateTime(startdate);
                }
                dt.Rows.Add(dr);
            }

            if (dt.Rows.Count > 0)
            {
                // One bulk insert fills the session table before the caller builds its index.
                DBUtils.BulkInserts(ctx, dt);
                return true;
            }
            return false;
        }


        /// <summary>
        /// 库存组织反关账、业务初始化反初始化
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tmpTableName">临时表名</param>
        /// <param name="tmpDataCount">临时表记录行数</param>
        /// <returns>处理结果集合</returns>
        private List<StockOrgOperateResult> InventoryInitOpen(Context ctx, string tmpTableName, long tmpDataCount)
        {
            List<StockOrgOperateResult> ret = new List<StockOrgOperateResult>();
            // The checks only mark results and none stops the chain, so one organization can
            // collect several errors. The two updates come last because they act only on
            // organizations no check has failed.
            using (KDTransactionScope trScope = new KDTransactionScope(TransactionScopeOption.Required))
            {
                //取得组织名称和编码
                GetStockOrgRetInfo(ctx, tmpTableName, tmpDataCount, ret);
                //检查库存组织是否存在未结束初始化
                CheckStockOrgInitOpenStatus(ctx, tmpTableName, tmpDataCount, ret);
                //检查库存组织是否已经关账
                CheckStockOrgPeriodCloseForInitOpen(ctx, tmpTableName, tmpDataCount, ret);
                //检查隶属的核算组织是否已经结束初始化
                CheckFinOrgCloseForInvInitOpen(ctx, tmpTableName, tmpDataCount, ret);
                //检查盘点相关单据是否存在未作废的数据
                CheckStockOrgCancelBillForInitOpen(ctx, tmpTableName, tmpDataCount, ret);
                // 更新初始化库存余额表
                UpdateInitInvBal(ctx, ret, tmpTableName, false);
                // 更新库存组织关账/业务初始化结束（反关账/反初始化结束标记）
                UpdateInitInvSysProfile(ctx, ret, tmpTableName, false);

                // Complete is reached even when every organization failed; both updates then
                // return early and nothing is changed. If any step throws, Complete is skipped and
                // the whole scope rolls back.
                trScope.Complete();
            }
            return ret;
        }

        /// <summary>
        /// 库存组织关账、业务初始化
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tmpTableName">临时表名</param>
        /// <param name="tmpDataCount">临时表记录行数</param>
        /// <returns>处理结果集合</returns>
        private List<StockOrgOperateResult> InventoryInitClose(Context ctx, string tmpTableName, long tmpDataCount)
        {
            List<StockOrgOperateResult> ret = new List<StockOrgOperateResult>();
            // GetStockOrgRetInfo must run first: it builds the list every later step looks up, and
            // it fills the number and name used in their messages. The balance rows are rebuilt
            // before the end-of-initialization flags are written, both in this one transaction.
            using (KDTransactionScope trScope = new KDTransactionScope(TransactionScopeOption.Required))
            {
                //取得组织名称和编码
                GetStockOrgRetInfo(ctx, tmpTableName, tmpDataCount, ret);
                //检查启用日期
                CheckStartDate(ctx, tmpTableName, ret);
                //检查库存组织是否结束业务初始化
                CheckStockOrgInitCloseStatus(ctx, tmpTableName, tmpDataCount, ret);
                //检查初始库存单据是否都已审核
                CheckInvInitBillForInitClose(ctx, tmpTableName, tmpDataCount, ret);
                // 更新初始化库存余额表
                UpdateInitInvBal(ctx, ret, tmpTableName, true);
                // 更新库存组织关账/业务初始化结束（反关账/反初始化结束标记）
                UpdateInitInvSysProfile(ctx, ret, tmpTableName, true);

                trScope.Complete();
            }
            return ret;
        }

        /// <summary>
        /// 近回处理结果信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="tmpDataCount"></param>
        /// <param name="ret"></param>
        private void GetStockOrgRetInfo(Context ctx, string tmpTableName, long tmpDataCount, List<StockOrgOperateResult> ret)
        {
            StringBuilder sb = new StringBuilder();
            // The first pass creates one result per temp-table row, starting as successful with
            // empty texts, so organizations the join below can't find still get a result.
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, string.Format("SELECT FORGID FROM {0} ", tmpTableName)))
            {
                while (reader.Read())
                {
                    StockOrgOperateResult operRet = new StockOrgOperateResult();
                    operRet.StockOrgID = Convert.ToInt64(reader["FORGID"]);
                    operRet.StockOrgName = "";
                    operRet.StockOrgNumber = "";
                    operRet.StockOrgDesc = "";
                    operRet.OperateSuccess = true;
                    operRet.ErrInfo = new List<OperateErrorInfo>();
                    ret.Add(operRet);
                }
                reader.Close();
            }

            // Names and descriptions are taken in the current user's language through the locale
            // ID on the localized table; an organization with no row in that language keeps an
            // empty name but still gets its number.
            SqlParam param = new SqlParam("@LocaleID", DbType.Int32, ctx.UserLocale.LCID);
            sb.Clear();
            sb.AppendFormat(" SELECT /*+ cardinality(T0 {0})*/ T0.FORGID, T2.FNAME,T2.FDESCRIPTION,T1.FNUMBER ", tmpDataCount);
            sb.AppendFormat(" FROM {0} T0 ",tmpTableName);
            sb.AppendFormat("LEFT JOIN {0} T1 ON T0.FORGID = T1.FORGID\n", "T_ORG_ORGANIZATIONS");
            sb.AppendFormat("LEFT JOIN {0} T2 ON T1.FORGID = T2.FORGID AND T2.FLOCALEID = @LocaleID", "T_ORG_ORGANIZATIONS_L");
            // This WHERE turns the first LEFT JOIN into an inner match: IDs absent from the
            // organization table return no row and keep their empty texts.
            sb.AppendLine(" WHERE T1.FORGID IS NOT NULL");

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sb.ToString(), param))
            {
                while (reader.Read())
                {
                    // Rows are matched to results by ID; with repeated IDs, FirstOrDefault fills
                    // only the first matching result.
                    StockOrgOperateResult operRet = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(reader["FORGID"]));
                    if (operRet != null)
                    {
                        operRet.StockOrgName = (reader["FNAME"] is DBNull) ? "" : reader["FNAME"].ToString();
                        operRet.StockOrgNumber = (reader["FNUMBER"] is DBNull) ? "" : reader["FNUMBER"].ToString();
                        operRet.StockOrgDesc = (reader["FDESCRIPTION"] is DBNull) ? "" : reader["FDESCRIPTION"].ToString();
                    }
                }
                reader.Close();
            }

            //检查库存组织是否存在
            string errInfo = ResManager.LoadKDString("组织机构信息不存在！", "004001030000511",
                    SubSystemType.SCM, new object[] { });
            // An empty number is taken to mean the organization doesn't exist. For example, ID 999
            // missing from the organization table keeps StockOrgNumber empty and fails here, while
            // later checks still run for it.
            foreach (StockOrgOperateResult res in ret)
            {
                if (string.IsNullOrWhiteSpace(res.StockOrgNumber))
                {
                    res.OperateSuccess = false;
                    res.ErrInfo.Add(new OperateErrorInfo()
                    {
                        ErrType = (int)OperateErrorType.BusinessError,
                        ErrObjType = "",
                        ErrObjKeyField = "",
                        ErrObjKeyID = "",
                        ErrMsg = errInfo
                    });
                }
            }
        }

        /// <summary>
        /// 业务初始化反初始化前、检查隶属的核算组织是否已经关账
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="tmpDataCount"></param>
        /// <param name="ret"></param>
        private void CheckFinOrgCloseForInvInitOpen(Context ctx, string tmpTableName, long tmpDataCount, List<StockOrgOperateResult> ret)
        {
            SqlParam param = new SqlParam("@LocaleID", DbType.Int32, ctx.UserLocale.LCID);
            StringBuilder sb = new StringBuilder();
            //库存组织的核算组织所用科目表必须是关账绑定的科目表
            sb.AppendFormat("SELECT /*+ cardinality(T8 {0})*/ DISTINCT T8.FORGID AS FSTOCKORGID, T6.FNUMBER, T7.FNAME ", tmpDataCount); ;
            // Links each temp-table organization through accounting range entries to its
            // accounting organization, keeping only ranges and account books whose status is 'C'
            // and books whose type is '1'.
            sb.AppendFormat(" FROM {0} T1 INNER JOIN {1} T2 ON T1.FACCTGRANGEID = T2.FACCTGRANGEID \n", "T_HS_ACCTGRANGE", "T_HS_ACCTGRANGEENTRY");
            sb.AppendFormat("INNER JOIN {0} T4 ON T1.FACCTGSYSTEMID = T4.FACCTSYSTEMID\n", "T_BD_ACCOUNTBOOK");
            sb.AppendFormat("INNER JOIN {0} T8 ON T2.FSTOCKORGID = T8.FORGID\n", tmpTableName);
            sb.AppendFormat("INNER JOIN {0} T6 ON T1.FACCTGORGID = T6.FORGID\n", "T_ORG_ORGANIZATIONS");
            sb.AppendFormat(" LEFT JOIN {0} T7 ON T6.FORGID = T7.FORGID AND T7.FLOCALEID = @LocaleID\n", "T_ORG_ORGANIZATIONS_L");
            // The profile row must match the range's accounting organization, system and policy,
            // and the WHERE requires HS IsEndInitial = '1'; any such accounting organization
            // blocks reopening of the stock organization.
            sb.AppendFormat("INNER JOIN {0} T5 ON T5.FORGID = T1.FACCTGORGID AND T5.FACCTSYSTEMID = T1.FACCTGSYSTEMID AND T5.FACCTPOLICYID = T1.FACCTPOLICYID\n", "T_BAS_SYSTEMPROFILE");
            sb.AppendLine("WHERE T4.FBOOKTYPE = '1' AND T5.FCATEGORY = 'HS' AND T5.FKEY = 'IsEndInitial' AND T5.FVALUE = '1' ");
            sb.AppendLine("AND T1.FDOCUMENTSTATUS = 'C' AND T4.FDOCUMENTSTATUS = 'C'");

            // DISTINCT removes repeats per stock and accounting organization pair, but a stock
            // organization tied to two qualifying accounting organizations gets one error for
            // each.
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sb.ToString(), param))
            {
                while (reader.Read())
                {
                    StockOrgOperateResult tmp = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(reader[0]));
                    if (tmp != null)
                    {
                        // The message names both organizations: the stock one from the result, and
                        // the accounting one from this row's number and localized name.
                        tmp.OperateSuccess = false;
                        tmp.ErrInfo.Add(new OperateErrorInfo()
                        {
                            ErrType = (int)OperateErrorType.FIOrgClosed,
                            ErrObjType = "",
                            ErrObjKeyField = "",
                            ErrObjKeyID = "",
                            ErrMsg = string.Format(ResManager.LoadKDString("库存组织{0}{1}隶属的核算组织{2}{3}已经结束初始化。", "004001030000541",
                            SubSystemType.SCM, new object[] { }), tmp.StockOrgNumber, tmp.StockOrgName, reader["FNUMBER"], reader["FNAME"])
                        });
                    }
                }
                reader.Close();
            }
        }

        /// <summary>
        /// 业务初始化反初始化前、检查库存组织是否还未结束初始化
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="tmpDataCount"></param>
        /// <param name="ret"></param>
        private void CheckStockOrgInitOpenStatus(Context ctx, string tmpTableName, long tmpDataCount, List<StockOrgOperateResult> ret)
        {
            StringBuilder sb = new StringBuilder();
            // The profile conditions sit in the ON clause so the LEFT JOIN keeps every temp row.
            // The WHERE then leaves the organizations with no IsInvEndInitial = '1' row, which
            // can't be reopened because they never ended initialization.
            sb.AppendFormat("SELECT /*+ cardinality(T1 {0})*/ T1.FORGID FROM {1} T1 LEFT JOIN {2} T2 ON t1.FORGID = T2.FORGID\n", tmpDataCount, tmpTableName, "T_BAS_SYSTEMPROFILE");
            sb.AppendLine("   AND T2.FCATEGORY = 'STK' AND T2.FACCOUNTBOOKID = 0 AND T2.FKEY = 'IsInvEndInitial' AND T2.FValue = '1'");
            sb.AppendLine(" WHERE T2.FORGID IS NULL");

            // Read into a DataTable rather than through a reader; each row is matched to a result
            // by ID, as in the other checks.
            DataTable dt = DBUtils.ExecuteDataSet(ctx, sb.ToString()).Tables[0];
            foreach (DataRow dr in dt.Rows)
            {
                StockOrgOperateResult tmp = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                if (tmp != null)
                {
                    tmp.OperateSuccess = false;
                    tmp.ErrInfo.Add(new OperateErrorInfo()
                    {
                        ErrType = (int)OperateErrorType.BusinessError,
                        ErrObjType = "",
                        ErrObjKeyField = "",
                        ErrObjKeyID = "",
                        ErrMsg = string.Format(ResManager.LoadKDString("库存组织{0}{1}还未结束初始化！", "004001030000514",
                        SubSystemType.SCM, new object[] { }), tmp.StockOrgNumber, tmp.StockOrgName)
                    });
                }
            }
        }

        /// <summary>
        /// Called only on the close path. It fails organizations whose start date is missing in the
        /// temp table, where InitOpenCloseTmpTable stored what GetBatchStockDate returned.
        /// </summary>
        private void CheckStartDate(Context ctx, string tmpTableName, List<StockOrgOperateResult> ret)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat("SELECT * FROM {0} ", tmpTableName) ;
             Dictionary<long, int> dic = new Dictionary<long, int>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sqlBuilder.ToString()))
            {
                while (reader.Read())
                {
                    // A text value that is empty or whitespace counts as missing too; each such
                    // organization is flagged with 1 in the dictionary.
                    if (reader["FSTARTDATE"] is DBNull || string.IsNullOrWhiteSpace(reader["FSTARTDATE"].ToString()))
                    {
                        dic[Convert.ToInt64(reader["FORGID"])] = 1;
                    }
                }
                reader.Close();
            }

            int err = 0;
            foreach (StockOrgOperateResult res in ret)
            {
                err = 0;
                // TryGetValue sets err to 0 for organizations not in the dictionary. For example,
                // org 10 with a date gets 0 and passes; org 11 without one gets 1 and fails.
                dic.TryGetValue(res.StockOrgID, out err);
                if (err == 1)
                {
                    res.OperateSuccess = false;
                    res.ErrInfo.Add(new OperateErrorInfo()
                    {
                        ErrType = (int)OperateErrorType.BusinessError,
                        ErrObjType = "",
                        ErrObjKeyField = "",
                        ErrObjKeyID = "",
                        ErrMsg = string.Format(ResManager.LoadKDString("库存组织{0}{1}还未设置启用日期！", "004001030001903",
                        SubSystemType.SCM, new object[] { }), res.StockOrgNumber, res.StockOrgName)
                    });
                }
            }
        }

        /// <summary>
        /// 业务初始化结束、检查库存组织是否已经结束业务初始化
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="tmpDataCount"></param>
        /// <param name="ret"></param>
        private void CheckStockOrgInitCloseStatus(Context ctx, string tmpTableName, long tmpDataCount, List<StockOrgOperateResult> ret)
        {
            StringBuilder sb = new StringBuilder();
            // INNER JOIN keeps only organizations that already have IsInvEndInitial = '1' for
            // account book 0; closing them again is refused, the mirror of
            // CheckStockOrgInitOpenStatus.
            sb.AppendFormat("SELECT /*+ cardinality(T1 {0})*/ T1.FORGID FROM {1} T1 INNER JOIN {2} T2 ON t1.FORGID = T2.FORGID\n", tmpDataCount, tmpTableName, "T_BAS_SYSTEMPROFILE");
            sb.AppendLine(" WHERE T2.FCATEGORY = 'STK' AND T2.FACCOUNTBOOKID = 0 AND T2.FKEY = 'IsInvEndInitial' AND T2.FValue = '1'");

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sb.ToString()))
            {
                while (reader.Read())
                {
                    StockOrgOperateResult tmp = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(reader[0]));
                    if (tmp != null)
                    {
                        tmp.OperateSuccess = false;
                        tmp.ErrInfo.Add(new OperateErrorInfo()
                        {
                            ErrType = (int)OperateErrorType.BusinessError,
                            ErrObjType = "",
                            ErrObjKeyField = "",
                            ErrObjKeyID = "",
                            ErrMsg = string.Format(ResManager.LoadKDString("库存组织{0}{1}已经结束初始化！", "004001030000544", SubSystemType.SCM, new object[] { }),
                                tmp.StockOrgNumber, tmp.StockOrgName)
                        });
                    }
                }
                reader.Close();
            }
        }

        /// <summary>
        /// 检查库存组织是否已经关账
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="tmpDataCount"></param>
        /// <param name="ret"></param>
        private void CheckStockOrgPeriodCloseForInitOpen(Context ctx, string tmpTableName, long tmpDataCount, List<StockOrgOperateResult> ret)
        {
            StringBuilder sb = new StringBuilder();
            // Any STK row in the close profile for the organization counts as closed, whatever its
            // other columns; DISTINCT keeps one error per organization even when there are several
            // such rows.
            sb.AppendFormat("SELECT /*+ cardinality(T1 {0})*/ DISTINCT T1.FORGID FROM {1} T1 INNER JOIN {2} T2 ON t1.FORGID = T2.FORGID\n", tmpDataCount, tmpTableName, "T_STK_CLOSEPROFILE");
            sb.AppendLine(" WHERE T2.FCATEGORY = 'STK' ");

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sb.ToString()))
            {
                while (reader.Read())
                {
                    StockOrgOperateResult tmp = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(reader[0]));
                    if (tmp != null)
                    {
                        tmp.OperateSuccess = false;
                        tmp.ErrInfo.Add(new OperateErrorInfo()
                        {
                            ErrType = (int)OperateErrorType.StockOrgClosed,
                            ErrObjType = "",
                              ErrObjKeyField = "",
                            ErrObjKeyID = "",
                              ErrMsg = string.Format(ResManager.LoadKDString("库存组织{0}{1}已经关账！", "004001030000547", SubSystemType.SCM, new object[] { }),
                                tmp.StockOrgNumber, tmp.StockOrgName)
                        });
                    }
                }
                reader.Close();
            }
        }

        /// <summary>
        /// Blocks reopening while any of the four counting document tables holds rows for the
        /// organization with FCANCELSTATUS 'A', which the message reports as not voided.
        /// </summary>
        private void CheckStockOrgCancelBillForInitOpen(Context ctx, string temTableName, long tmpDataCount, List<StockOrgOperateResult> ret)
        {
            StringBuilder sb = new StringBuilder();
            //盘点方案
            sb.AppendFormat("SELECT /*+ cardinality(T1 {0})*/ DISTINCT T0.FSTOCKORGID FROM {1} T0 INNER JOIN {2} T1 ON T0.FSTOCKORGID = T1.FORGID WHERE T0.FCANCELSTATUS='A'", tmpDataCount, "T_STK_STKCOUNTSCHEME", temTableName).AppendLine();
            // UNION drops duplicates across the four selects, so an organization with rows in
            // several tables gets a single error.
            sb.AppendLine("union");
            //盘点数据录入
            sb.AppendFormat("SELECT /*+ cardinality(T1 {0})*/ DISTINCT T0.FSTOCKORGID FROM {1} T0 INNER JOIN {2} T1 ON T0.FSTOCKORGID = T1.FORGID WHERE T0.FCANCELSTATUS='A'", tmpDataCount, "T_STK_STKCOUNTINPUT", temTableName).AppendLine();
            sb.AppendLine("union");
            //盘盈入库
            sb.AppendFormat("SELECT /*+ cardinality(T1 {0})*/ DISTINCT T0.FSTOCKORGID FROM {1} T0 INNER JOIN {2} T1 ON T0.FSTOCKORGID = T1.FORGID WHERE T0.FCANCELSTATUS='A'", tmpDataCount, "T_STK_STKCOUNTLOSS", temTableName).AppendLine();
            sb.AppendLine("union");
            //盘亏损毁
            sb.AppendFormat("SELECT /*+ cardinality(T1 {0})*/ DISTINCT T0.FSTOCKORGID FROM {1} T0 INNER JOIN {2} T1 ON T0.FSTOCKORGID = T1.FORGID WHERE T0.FCANCELSTATUS='A'", tmpDataCount, "T_STK_STKCOUNTGAIN", temTableName);

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sb.ToString()))
            {
                while (reader.Read())
                {
                    StockOrgOperateResult tmp = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(reader[0]));
                    if (tmp != null)
                    {
                        tmp.OperateSuccess = false;
                        tmp.ErrInfo.Add(new OperateErrorInfo()
                        {
                            ErrType = (int)OperateErrorType.StockOrgCancelBill,
                            ErrObjType = "",
                              ErrObjKeyField = "",
                            ErrObjKeyID = "",
                            ErrMsg = string.Format(ResManager.LoadKDString("库存组织{0}{1}在盘点方案、盘点数据录入、盘盈入库、盘亏损毁里存在未作废的数据,不允许反初始化！", "004001030003925",
                        SubSystemType.SCM, new object[] { }), tmp.StockOrgNumber, tmp.StockOrgName)
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 检查初始库存单据是否都有审核
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="tmpDataCount"></param>
        /// <param name="ret"></param>
        private void CheckInvInitBillForInitClose(Context ctx, string tmpTableName, long tmpDataCount, List<StockOrgOperateResult> ret)
        {
            // Fetches every initial-stock bill of the batch whose status isn't 'C' in one query,
            // then splits them per organization in memory below.
            DataTable dt = DBUtils.ExecuteDataSet(ctx, string.Format("SELECT /*+ cardinality(T2 {0})*/ T1.FSTOCKORGID, T1.FBILLNO, T1.FID FROM {1} T1 INNER JOIN {2} T2 ON T1.FSTOCKORGID = T2.FORGID WHERE T1.FDOCUMENTSTATUS <> 'C'", tmpDataCount, "T_STK_INVINIT", tmpTableName)).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (StockOrgOperateResult res in ret)
                {
                    // DataTable.Select filters by the numeric ID. One error is added per bill,
                    // carrying the STK_InvInit form and the bill's FID; for example, org 100 with
                    // two such bills gets two errors.
                    DataRow[] drs = dt.Select(string.Format(" FSTOCKORGID = {0}", res.StockOrgID));
                    if (drs.Count() >= 1)
                    {
                        res.OperateSuccess = false;
                        foreach (DataRow dr in drs)
                        {
                            res.ErrInfo.Add(new OperateErrorInfo()
                            {
                                ErrType = (int)OperateErrorType.InvInitNoAuditStatus,
                                ErrObjType = "STK_InvInit",
                                ErrObjKeyField = "FID",
                                ErrObjKeyID = dr["FID"].ToString(),
                                ErrMsg = string.Format(ResManager.LoadKDString("库存组织{0}{1}存在初始库存单据{2}未审核。", "004001030000550",
                        SubSystemType.SCM, new object[] { }), res.StockOrgNumber, res.StockOrgName, dr["FBillNo"])
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新库存余额表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ret"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="isClose"></param>
        private void UpdateInitInvBal(Context ctx, List<StockOrgOperateResult> ret, string tmpTableName, bool isClose)
        {
            // Only organizations that passed every check are touched; with none left, nothing is
            // deleted or written.
            List<long> stockOrgIds = new List<long>();
            foreach (StockOrgOperateResult res in ret)
            {
                if (res.OperateSuccess)
                {
                    stockOrgIds.Add(res.StockOrgID);
                }
            }
            if (stockOrgIds.Count < 1)
            {
                return;
            }
            // The ID array is passed as the single @FID parameter, which the SQL splits on commas
            // through fn_StrSplit into a one-column FID table, so the statement text doesn't grow
            // with the batch.
            SqlParam[] parameter = { new SqlParam("@FID", DbType.String, stockOrgIds.ToArray()) };
            StringBuilder sb = new StringBuilder();
            //删除初始化的数据
            sb.AppendFormat("DELETE {0} WHERE FBALTYPE = 1 AND EXISTS(SELECT /*+ cardinality(TD {1})*/ 1 FROM table(fn_StrSplit(@FID, ',', 1)) TD WHERE FSTOCKORGID = TD.FID) ", "T_STK_INVBAL", stockOrgIds.Count());
            // Opening-balance rows (FBALTYPE 1) for these organizations are removed on both paths.
            // Reopening stops here; closing rebuilds them below from the bills.
            DBUtils.Execute(ctx, sb.ToString(), parameter);

            if (isClose)
            {
                // Counts the detail lines of initial-stock bills with status 'C' for these
                // organizations; this count also sizes the FID block reserved below.
                int invCount = DBUtils.ExecuteScalar<int>(ctx, string.Format(@"SELECT COUNT(1) FROM {0} T1
INNER JOIN {1} T2 ON T1.FID = T2.FID INNER JOIN (select /*+ cardinality(b {2})*/ FID from table(fn_StrSplit(@FID, ',', 1))b ) TD ON T1.FSTOCKORGID = TD.FID 
WHERE T1.FDOCUMENTSTATUS ='C' ", "T_STK_INVINIT", "T_STK_INVINITDETAIL", stockOrgIds.Count()), 0, parameter);
                // With no such detail line, the organizations are left with no opening rows and
                // the ID counter is untouched.
                if (invCount <= 0)
                {
                    return;
                }
                //表模.库存余额表
                long maxClose = DBUtils.ExecuteScalar<long>(ctx, string.Format("SELECT MAX(FID) FROM {0} ", "T_STK_INVBAL"), 1, new SqlParam[0]);

                bool hasMaxClose = true;
                // A single MAXCLOSEID profile row with organization 0 keeps the highest FID handed
                // out; if no row exists, it is inserted instead of updated.
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, @"SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = 'STK' AND FORGID = 0 AND FACCOUNTBOOKID = 0 AND FKEY = 'MAXCLOSEID' AND FACCTPOLICYID = 0 AND FACCTSYSTEMID = 0"))
                {
                    if (reader.Read())
                    {
                        if (!(reader[0] is DBNull))
                        {
                            long tmp = Convert.ToInt64(reader[0]);
                            // Example: MAX(FID) 500 and MAXCLOSEID 520 give base 520; a null
                            // stored value keeps the table maximum.
                            maxClose = maxClose > tmp ? maxClose : tmp;
                        }
                    }
                    else
                    {
                        hasMaxClose = false;
                    }
                }

                string sqlmaxclose = "";
                if (hasMaxClose)
                {
                    // The counter moves up by invCount. For example, base 520 and 30 detail lines
                    // store 550, reserving 521 to 550 for the rows built below.
                    sqlmaxclose = string.Format(@"UPDATE T_BAS_SYSTEMPROFILE SET FVALUE = '{0}' 
WHERE FCATEGORY = 'STK' AND FORGID = 0 AND FACCOUNTBOOKID = 0 AND FKEY = 'MAXCLOSEID' AND FACCTPOLICYID = 0 AND FACCTSYSTEMID = 0 ", (maxClose + invCount));
                }
                else
                {
                    sqlmaxclose = string.Format(@"INSERT INTO T_BAS_SYSTEMPROFILE(FCATEGORY,FORGID,FACCOUNTBOOKID,FKEY,FVALUE,FACCTPOLICYID,FACCTSYSTEMID)
VALUES ('STK',0,0,'MAXCLOSEID','{0}',0,0)", (maxClose + invCount));
                }

                // The counter is written before the rows are built, inside the caller's
                // transaction.
                DBUtils.Execute(ctx, sqlmaxclose);

                Dictionary<long, string> startdates = new Dictionary<long, string>();
                // Start dates are read again here from the STARTSTOCKDATE profile rows, not from
                // the temp table.
                sqlmaxclose = string.Format(@"SELECT T1.FVALUE,T1.FORGID FROM {0} T1 
INNER JOIN (select /*+ cardinality(b {1})*/ FID from table(fn_StrSplit(@FID, ',', 1)) b) TD ON T1.FORGID = TD.FID
WHERE T1.FCATEGORY = 'STK' AND  FKEY='STARTSTOCKDATE' ", "T_BAS_SYSTEMPROFILE", stockOrgIds.Count());
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, sqlmaxclose, parameter[0]))
                {
                    while (reader.Read())
                    {
                        // A null value becomes 1900-01-01, and a later row for the same
                        // organization overwrites an earlier one.
                        startdates[Convert.ToInt64(reader["FORGID"])] = reader["FVALUE"] is DBNull ? "1900-01-01 " : reader["FVALUE"].ToString();
                    }
                }

                //期初
                sb.Clear();
                // Sums detail quantities of bills with status 'C' per dimension set: organization,
                // owner, keeper, warehouse, location, material, BOM, auxiliary property, MTO,
                // project, units, status, lot and dates. Owner, keeper, material, BOM, unit and
                // status IDs are turned into their master IDs.
                sb.AppendLine("SELECT T1.FSTOCKORGID AS FSTOCKORGID, T2.FOWNERTYPEID AS FOWNERTYPEID, VO.FMASTERID AS FOWNERID, ");
                sb.AppendLine("T1.FKEEPERTYPEID AS FKEEPERTYPEID, VK.FMASTERID AS FKEEPERID, T1.FSTOCKID AS FSTOCKID, T2.FSTOCKLOCID AS FSTOCKLOCID,");
                sb.AppendLine("TM.FMASTERID AS FMATERIALID,ISNULL(TB.FMASTERID, 0) AS FBOMID, T2.FAUXPROPID AS FAUXPROPID, ");
                sb.AppendLine("T2.FMTONO AS FMTONO, T2.FPROJECTNO AS FPROJECTNO,TUB.FMASTERID AS FBASEUNITID, TUT.FMASTERID AS FSTOCKUNITID, ");
                sb.AppendLine("ISNULL(TUS.FMASTERID, 0) AS FSECUNITID,TSS.FMASTERID AS FSTOCKSTATUSID, T2.FLOT AS FLOT,");
                // Produce and expiry dates are returned only when the material's FISEXPPARTOFLOT
                // isn't '1'; otherwise NULL is selected, though the GROUP BY still uses the stored
                // dates.
                sb.AppendLine("CASE WHEN TMS.FISEXPPARTOFLOT <> '1' THEN T2.FPRODUCEDATE ELSE NULL END AS FPRODUCEDATE, ");
                sb.AppendLine("CASE WHEN TMS.FISEXPPARTOFLOT <> '1' THEN T2.FEXPIRYDATE ELSE NULL END AS FEXPIRYDATE, ");
                sb.AppendLine("SUM(T2.FBASEQTY) AS FBASEQTY,SUM(T2.FSECQTY) AS FSECQTY, ");
                sb.AppendLine("SUM(T2.FBASEYTDQTY) AS FBASEYTDQTY,SUM(T2.FSECYTDQTY) AS FSECYTDQTY,SUM(T2.FBASEYRECEIVEQTY) AS FBASEYRECEIVEQTY, ");
                sb.AppendLine("SUM(T2.FSECYRECEIVEQTY) AS FSECYRECEIVEQTY,SUM(T2.FBASEYSENDQTY) AS FBASEYSENDQTY,SUM(T2.FSECYSENDQTY) AS FSECYSENDQTY ");
                sb.AppendFormat(" FROM {0} T1 INNER JOIN {1} T2 ON T1.FID = T2.FID \n", "T_STK_INVINIT", "T_STK_INVINITDETAIL");
                sb.AppendFormat(" INNER JOIN {0} TM ON T2.FMATERIALID = TM.FMATERIALID \n", "T_BD_MATERIAL");
                sb.AppendFormat(" INNER JOIN {0} TMS ON TM.FMATERIALID = TMS.FMATERIALID \n", "T_BD_MATERIALSTOCK");
                sb.AppendFormat(" INNER JOIN {0} VK ON T1.FKEEPERID = VK.FITEMID AND T1.FKEEPERTYPEID = VK.FFORMID \n", "V_ITEMCLASS_KEEPER");
                sb.AppendFormat(" INNER JOIN {0} VO ON T2.FOWNERID = VO.FITEMID AND T2.FOWNERTYPEID = VO.FFORMID \n", "V_ITEMCLASS_OWNER");
                // BOM and secondary unit use LEFT JOIN with ISNULL to 0, so lines without them
                // stay. Every other lookup is an INNER JOIN, so a line lacking any of those
                // matches drops out of the sums.
                sb.AppendLine("  LEFT JOIN T_ENG_BOM TB ON T2.FBOMID = TB.FID");
                sb.AppendFormat(" INNER JOIN {0} TUB ON T2.FBASEUNITID = TUB.FUNITID \n", "T_BD_UNIT");
                sb.AppendFormat(" INNER JOIN {0} TUT ON TMS.FSTOREUNITID = TUT.FUNITID \n", "T_BD_UNIT");
                sb.AppendFormat("  LEFT JOIN {0} TUS ON T2.FSECUNITID = TUS.FUNITID \n", "T_BD_UNIT");
                sb.AppendFormat(" INNER JOIN {0} TSS ON T2.FSTOCKSTATUSID = TSS.FSTOCKSTATUSID \n", "T_BD_STOCKSTATUS");
                sb.AppendFormat(" INNER JOIN (select /*+ cardinality(b {0})*/ FID from table(fn_StrSplit(@FID, ',', 1)) b) TD ON T1.FSTOCKORGID = TD.FID ", stockOrgIds.Count());
                sb.AppendLine("WHERE T1.FDOCUMENTSTATUS ='C' ");
                sb.AppendLine("GROUP BY T1.FSTOCKORGID, T2.FOWNERTYPEID, VO.FMASTERID, T1.FKEEPERTYPEID, ");
                sb.AppendLine("VK.FMASTERID, T1.FSTOCKID, T2.FSTOCKLOCID,TM.FMASTERID,TMS.FISEXPPARTOFLOT,TB.FMASTERID, T2.FAUXPROPID,");
                sb.AppendLine("T2.FMTONO,T2.FPROJECTNO,TUB.FMASTERID,TUT.FMASTERID,TUS.FMASTERID,TSS.FMASTERID,  ");
                sb.AppendLine("T2.FLOT, T2.FPRODUCEDATE, T2.FEXPIRYDATE ;");

                // index starts at 1, so the first row gets base + 1, just above the highest ID
                // already in use.
                int index = 1;
                DataTable dtInvBal = BuildInvBalTable(ctx);
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, sb.ToString(), parameter[0]))
                {
                    while (reader.Read())
                    {
                        DataRow dr = dtInvBal.NewRow();
                        dr.BeginEdit();
                        long stockOrgId = Convert.ToInt64(reader["FSTOCKORGID"]);
                        string startdate = "";
                        // The organization's start date text is parsed below into FBALDATE.
                        startdates.TryGetValue(stockOrgId, out startdate);

                        dr["FID"] = maxClose + index;
                        dr["FBALTYPE"] = 1;
                        dr["FBALDATE"] = DateTime.Parse(startdate);
                        dr["FSTOCKORGID"] = reader["FSTOCKORGID"];
                        dr["FOWNERTypeID"] = reader["FOWNERTypeID"];
                        dr["FOWNERID"] = reader["FOWNERID"];
                        dr["FKEEPERTYPEID"] = reader["FKEEPERTYPEID"];
                        dr["FKEEPERID"] = reader["FKEEPERID"];
                        dr["FSTOCKID"] = reader["FSTOCKID"];
                        dr["FSTOCKLOCID"] = reader["FSTOCKLOCID"];
                        dr["FMATERIALID"] = reader["FMATERIALID"];
                        dr["FBOMID"] = reader["FBOMID"];
                        dr["FAUXPROPID"] = reader["FAUXPROPID"];
                        dr["FMTONO"] = reader["FMTONO"];
                        dr["FPROJECTNO"] = reader["FPROJECTNO"];
                        dr["FBASEUNITID"] = reader["FBASEUNITID"];
                        dr["FSECUNITID"] = reader["FSECUNITID"];
                        dr["FSTOCKSTATUSID"] = reader["FSTOCKSTATUSID"];
                        dr["FLOT"] = reader["FLOT"];
                        dr["FPRODUCEDATE"] = reader["FPRODUCEDATE"];
                        dr["FEXPIRYDATE"] = reader["FEXPIRYDATE"];

                        // Year-to-date quantity becomes the beginning quantity, and the yearly
                        // receive and send totals fill the receive and send columns. The summed
                        // FBASEQTY and FSECQTY become the ending quantities.
                        dr["FBASEBEGQTY"] = reader["FBASEYTDQTY"];
                        dr["FSECBEGQTY"] = reader["FSECYTDQTY"];
                        dr["FBASERECEIVEQTY"] = reader["FBASEYRECEIVEQTY"];
                        dr["FSECRECEIVEQTY"] = reader["FSECYRECEIVEQTY"];
                        dr["FBASESENDQTY"] = reader["FBASEYSENDQTY"];
                        dr["FSECSENDQTY"] = reader["FSECYSENDQTY"];

                        dr["FBASEENDQTY"] = reader["FBASEQTY"];
                        dr["FSECENDQTY"] = reader["FSECQTY"];
                        dr.EndEdit();

                        dtInvBal.Rows.Add(dr);
                        index++;
                    }
                }
                // BulkInserts writes into T_STK_INVBAL, the name BuildInvBalTable gave the
                // DataTable.
                if (dtInvBal.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(ctx, dtInvBal);
                }
            }
        }

        /// <summary>
        /// 创建库存余额表结构
        /// </summary>
        /// <returns></returns>
        private DataTable BuildInvBalTable(Context ctx)
        {
            // Default for the string columns that may not hold DBNull: empty on Oracle and a
            // single space on other databases.
            string dbNullString = ctx.DatabaseType == DatabaseType.Oracle ? "" : " ";

            // Columns follow the balance row UpdateInitInvBal fills, under the target table's
            // column names. Unset numeric columns default to 0, and the three date columns are the
            // only ones that accept DBNull.
            DataTable tableResult = new DataTable("T_STK_INVBAL")
            {
                Columns =
                {
                    new DataColumn(){ColumnName="FID",DataType= typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FBALTYPE",DataType= typeof(short),AllowDBNull=false,DefaultValue=0},//期初/日余额/月余额 0/1/2 期初余额为1
                    new DataColumn(){ColumnName="FBALDATE",DataType= typeof(DateTime)},
                    new DataColumn(){ColumnName="FSTOCKORGID",DataType=typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FOWNERTYPEID",DataType=typeof(string),AllowDBNull=false,DefaultValue=dbNullString,MaxLength=36},
                    new DataColumn(){ColumnName="FOWNERID",DataType=typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FKEEPERTYPEID",DataType=typeof(string),AllowDBNull=false,DefaultValue=dbNullString,MaxLength=36},
                    new DataColumn(){ColumnName="FKEEPERID",DataType=typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FSTOCKID",DataType=typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FSTOCKLOCID",DataType=typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FMATERIALID",DataType=typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FBOMID",DataType=typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FAUXPROPID",DataType=typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FMTONO",DataType=typeof(string),AllowDBNull=false,DefaultValue=dbNullString,MaxLength=255},
                    new DataColumn(){ColumnName="FPROJECTNO",DataType=typeof(string),AllowDBNull=false,DefaultValue=dbNullString,MaxLength=30},
                    new DataColumn(){ColumnName="FBASEUNITID",DataType=typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FSECUNITID",DataType=typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FSTOCKSTATUSID",DataType=typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FLOT",DataType=typeof(long),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FPRODUCEDATE",DataType= typeof(DateTime)},
                    new DataColumn(){ColumnName="FEXPIRYDATE",DataType= typeof(DateTime)},
                    new DataColumn(){ColumnName="FBASEBEGQTY",DataType=typeof(decimal),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FSECBEGQTY",DataType=typeof(decimal),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FBASERECEIVEQTY",DataType=typeof(decimal),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FSECRECEIVEQTY",DataType=typeof(decimal),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FBASESENDQTY",DataType=typeof(decimal),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FSECSENDQTY",DataType=typeof(decimal),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FBASEENDQTY",DataType=typeof(decimal),AllowDBNull=false,DefaultValue=0},
                    new DataColumn(){ColumnName="FSECENDQTY",DataType=typeof(decimal),AllowDBNull=false,DefaultValue=0}
                }
            };

            return tableResult;
        }

        /// <summary>
        /// Rewrites the end-of-initialization flags for every organization still marked successful:
        /// both paths delete IsInvEndInitial and InvEndInitialDate, and only closing inserts new
        /// ones.
        /// </summary>
        private void UpdateInitInvSysProfile(Context ctx,
            List<StockOrgOperateResult> ret, string tmpTableName, bool isClose)
        {
            StringBuilder sb = new StringBuilder();
            List<long> stockOrgIds = new List<long>();
            foreach (StockOrgOperateResult res in ret)
            {
                if (res.OperateSuccess)
                {
                    // Builds a list with a leading comma. For example, orgs 100 and 200 give
                    // ',100,200', and the first character is cut below to get '100,200' for the IN
                    // clause.
                    sb.AppendFormat(",{0}", res.StockOrgID);
                    stockOrgIds.Add(res.StockOrgID);
                }
            }
            // No successful organization means no statement is run.
            if (sb.Length < 1)
            {
                return;
            }
            string stockOrgs = sb.ToString(1, sb.Length - 1);
            List<string> sqlNEx = new List<string>();

            sb.Clear();
            sb.AppendFormat("DELETE {0} WHERE FCATEGORY = 'STK' AND FACCOUNTBOOKID = 0 AND FKEY IN ('IsInvEndInitial', 'InvEndInitialDate') AND FORGID IN ({1})", "T_BAS_SYSTEMPROFILE", stockOrgs);
            sqlNEx.Add(sb.ToString());
            if (isClose)
            {
                // The date comes from the system time service, and only its date part is stored,
                // as yyyy-MM-dd text.
                DateTime d = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>().GetSystemDateTime(ctx);

                foreach (long stockOrgId in stockOrgIds)
                {
                    sb.Clear();
                    sb.AppendFormat("INSERT {0} (FCATEGORY, FACCOUNTBOOKID, FORGID, FKEY, FVALUE)\n", "T_BAS_SYSTEMPROFILE");
                    // These are the rows CheckStockOrgInitOpenStatus and
                    // CheckStockOrgInitCloseStatus look for: category 'STK', account book 0 and
                    // value '1'.
                    sb.AppendFormat("VALUES ('STK', 0, {0}, 'IsInvEndInitial', N'1');\n", stockOrgId.ToString());
                    sqlNEx.Add(sb.ToString());
                    sb.Clear();
                    sb.AppendFormat("INSERT {0} (FCATEGORY, FACCOUNTBOOKID, FORGID, FKEY, FVALUE)\n", "T_BAS_SYSTEMPROFILE");
                    sb.AppendFormat("VALUES ('STK', 0, {0}, 'InvEndInitialDate', N'{1}');\n", stockOrgId.ToString(), d.Date.ToString("yyyy-MM-dd"));
                    sqlNEx.Add(sb.ToString());
                }
            }
            // The delete is first in the list, so existing flag rows are cleared before the
            // inserts add new ones.
            DBUtils.ExecuteBatch(ctx, sqlNEx, sqlNEx.Count());
        }
    }
}
