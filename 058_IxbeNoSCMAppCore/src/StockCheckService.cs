/*
 * Reconciles stored inventory quantities for a set of stock organizations against quantities
 * rebuilt from stock documents, then writes the differences back. StockCheck marks the
 * organizations as being checked and loads their close or start dates. It drops organizations with
 * neither date or with a date after today, and optionally loads a material-number filter into a
 * session table. StockBillDataService then builds a gathered quantity table, and the
 * organizations' live T_STK_INVENTORY rows are copied into a temporary table. Check merges the
 * gathered quantities into that copy and pushes changed and new rows into T_STK_INVENTORY, adding
 * log and lock-table entries. Table names and dates sit in instance fields shared across these
 * steps, and a finally block drops the tables and removes the marker rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Contracts;
using IxbeNo.SCM.App.Utils;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Holds per-call state (table names, dates, stock parameters) in instance fields, so each
    /// StockCheck call on an instance overwrites what the previous call stored there.
    /// </summary>
    public class StockCheckService : IStockCheckService
    {
        /// <summary>
        /// CREATE TABLE statement for the inventory copy table; built by BuildTempTableName and
        /// executed at the start of GetInvData, so BuildTempTableName must run first.
        /// </summary>
        string m_createSql = "";
        /// <summary>
        /// Name of the gathered quantity table returned by StockBillDataService.GetStockData; stays
        /// empty when BuildStockInvChangedDetail returns early, which makes StockCheck stop before
        /// touching inventory.
        /// </summary>
        private string m_GetherTableName = string.Empty;
        /// <summary>
        /// Temporary table name reserved by BuildTempTableName; the table receives a copy of the
        /// live inventory rows and the corrected quantities.
        /// </summary>
        private string m_InvTableName = string.Empty;

        private string GetherTableName
        {
            get
            {
                return m_GetherTableName;
            }
        }

        private string InvTableName
        {
            get
            {
                return m_InvTableName;
            }
        }

        /// <summary>
        /// Last stock close date per organization ID, loaded once per StockCheck call; a close date
        /// takes precedence over the start date wherever both exist.
        /// </summary>
        private Dictionary<long, DateTime> StkCloseDate { get; set; }

        /// <summary>
        /// Rebuilt from dctStockParam on every read, so it requires dctStockParam to be set first
        /// and each access allocates a new dictionary that replaces m_StkOrgStartDate.
        /// </summary>
        private Dictionary<long, DateTime> StkOrgStartDate
        {
            get
            {
                // Starting from a fresh dictionary on each read means Add cannot hit a duplicate
                // left by an earlier read.
                m_StkOrgStartDate = new Dictionary<long, DateTime>();
                foreach (KeyValuePair<string, object> dctItem in dctStockParam)
                {
                    if (dctItem.Value == null)
                        continue;
                    // Keys are organization IDs stored as strings and values are date text; an
                    // entry with a null value is skipped above, so that organization has no start
                    // date.
                    m_StkOrgStartDate.Add(Convert.ToInt64(dctItem.Key), DateTime.Parse(dctItem.Value.ToString()));
                }
                return m_StkOrgStartDate;
            }
        }

        /// <summary>
        /// Raw stock start parameters from StartStockService.GetBatchStockDate, keyed by
        /// organization ID as text; the source for StkOrgStartDate.
        /// </summary>
        private Dictionary<string, object> dctStockParam;
        /// <summary>
        /// Backing field that each read of StkOrgStartDate overwrites.
        /// </summary>
        private Dictionary<long, DateTime> m_StkOrgStartDate;
        
        #region IStockCheckService 成员

        /// <summary>
        /// Returns one result per entry in stockOrgIds, each starting as failed. Entries whose
        /// organization passes the date checks are flipped to success only after Check finishes. A
        /// null or all-blank materialNumbers list means no material filter; recordMidData is passed
        /// through to GetStockData.
        /// </summary>
        public List<StockOrgOperateResult> StockCheck(Context ctx, List<long> stockOrgIds, List<string> materialNumbers, bool recordMidData = false)
        {
            //附加会话，创建临时中间表
            using (var sessionScope = new SessionScope())
            {
                // Transaction ID that tags this call's checking-marker rows so the finally block
                // deletes only its own rows.
                var tranID = SequentialGuid.NewGuid().ToString();
                try
                {
                    // Reserves the inventory copy table name and builds its CREATE statement; this
                    // must come before anything reads InvTableName.
                    BuildTempTableName(ctx);
                    //如果传递的组织列表中的组织，已经在操作进行中达到保存条件就删除
                    DeleteOrgCheckingInfo(ctx, stockOrgIds);
                    //记录某组织target为CHECKING
                    RecordCheckingInfo(ctx, tranID, stockOrgIds);

                    // Loads close dates before RemoveIllegalOrg, which uses them to decide which
                    // organizations can be checked.
                    StkCloseDate = CommonService.GetStkCloseDate(ctx, stockOrgIds);
                    var service = new StartStockService();
                    // Must be set before the first read of StkOrgStartDate, which RemoveIllegalOrg
                    // performs.
                    dctStockParam = service.GetBatchStockDate(ctx, stockOrgIds);

                    // Results are created for every requested ID, including ones about to be
                    // filtered out, so the caller gets a failure message for those.
                    var retList = PackageResult(stockOrgIds);
                    // Keeps only organizations with a usable close or start date that is not after
                    // today; rejected ones have their error text set inside retList.
                    stockOrgIds = RemoveIllegalOrg(retList, stockOrgIds);

                    // With no checkable organization there is nothing to gather; the finally block
                    // still runs its cleanup.
                    if (stockOrgIds.Count == 0)
                    {
                        return retList;
                    }

                    string tempMatTable = "";
                    long cnt = 0;
                    // A material filter is built only when at least one non-blank number is
                    // present; otherwise tempMatTable stays empty and cnt stays 0, and no material
                    // join is added later.
                    if (materialNumbers != null)
                    {
                        if (materialNumbers.Exists(p => !string.IsNullOrWhiteSpace(p)))
                        {
                            // The column default is an empty string on SQL Server and a single
                            // space elsewhere; Oracle stores '' as NULL, which this NOT NULL
                            // column would refuse.
                            tempMatTable = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_INVCHECKMATRANGE", string.Format(" (FMATNUMBER NVARCHAR(100) NOT NULL DEFAULT('{0}')) ", ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " "));
                            DataTable dt = new DataTable(tempMatTable);
                            dt.Columns.Add(new DataColumn()
                            {
                                AllowDBNull = false,
                                ColumnName = "FMATNUMBER",
                                DataType = typeof(string),
                                MaxLength = 100,
                                DefaultValue = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " "
                            });

                            // Duplicates and blank entries are dropped. For example, {"M1", "M1",
                            // "  "} yields one row and cnt 1; cnt is later used as a cardinality
                            // hint for the join.
                            foreach (var m in materialNumbers.Distinct())
                            {
                                if (!string.IsNullOrWhiteSpace(m))
                                {
                                    DataRow dataRow = dt.NewRow();
                                    dataRow["FMATNUMBER"] = m;
                                    cnt++;
                                    dt.Rows.Add(dataRow);
                                }
                            }
                            // Loads the DataTable rows into the session table named by
                            // tempMatTable, since the DataTable carries that name.
                            DBUtils.BulkInserts(ctx, dt);
                        }
                    }

                    //库存明细变化
                    BuildStockInvChangedDetail(ctx, stockOrgIds, tempMatTable, cnt, recordMidData);
                    // 更新变动数量
                    
                    if (string.IsNullOrWhiteSpace(GetherTableName))
                    {
                        // Reached when GetStockData produced no table name or
                        // BuildStockInvChangedDetail found no organization dates; all results keep
                        // their failure text.
                        return retList;
                    }
                    
                    // GetInvData creates the copy table and returns the INSERT…SELECT that fills
                    // it from T_STK_INVENTORY; this call runs that INSERT.
                    DBUtils.ExecuteWithTime(ctx, GetInvData(ctx, stockOrgIds, tempMatTable, cnt), null, 300);
                    var uid = System.Guid.NewGuid();
                    // The 32-hex-digit GUID in "N" format is cut to 22 characters, so each index
                    // name is 28 characters long and unique per call.
                    var cardS = uid.ToString("N").Substring(0, 22);
                    string sql = string.Format(" CREATE INDEX IDX_ID{0} ON {1} ({2}) ", cardS, InvTableName, "FId");
                    CommonFunction.ExecuteSimpleDDLSql(ctx, sql);
                    uid = System.Guid.NewGuid();
                    cardS = uid.ToString("N").Substring(0, 22);
                    sql = string.Format(" CREATE INDEX IDX_ID{0} ON {1} (FCOMBINEID) ", cardS, InvTableName);
                    CommonFunction.ExecuteSimpleDDLSql(ctx, sql);
                    // On non-SQL Server databases, table statistics for the freshly filled copy
                    // are gathered outside any ambient transaction, because
                    // TransactionScopeOption.Suppress suspends it.
                    if (ctx.DatabaseType != DatabaseType.MS_SQL_Server)
                    {
                        using (var ts = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
                        {
                            DBUtils.Execute(ctx, CommonFunction.GetAnalizeTableStat(InvTableName));
                            ts.Complete();
                        }
                    }
                    //库存数和发货数的:更新库存+矫正数据+减少分布式锁数量
                    Check(ctx, stockOrgIds, tempMatTable, cnt, ref retList);
                    // 上面用于支持页面校对的方法加上分布式锁机制后，还出现过产生库存数量和前端业务数量不一致的情况，尚未找出原因
                    // 将下面这部分加在最后，每次调用校对功能的时候重新补齐和修正分布式锁数量表
                    List<string> sqlList = new List<string>();
                    // Removes lock rows whose inventory row no longer exists, so the lock table
                    // holds only rows for existing inventory.
                    sql = "DELETE FROM T_STK_INVUPLOCKIDTABLE WHERE NOT EXISTS (SELECT 1 FROM T_STK_INVENTORY WHERE T_STK_INVENTORY.FID = T_STK_INVUPLOCKIDTABLE.FINVENTORYID)";
                    sqlList.Add(sql);

                    // Adds a lock row with value '0' for each inventory row lacking one; running
                    // the DELETE first means both statements leave exactly the existing inventory
                    // IDs covered.
                    sql = @"INSERT INTO T_STK_INVUPLOCKIDTABLE (FINVENTORYID,FVALUE) SELECT T1.FID,'0' FROM T_STK_INVENTORY T1 WHERE NOT EXISTS (SELECT 1 FROM T_STK_INVUPLOCKIDTABLE T2 WHERE T1.FID = T2.FINVENTORYID)";
                    sqlList.Add(sql);

                    DBUtils.ExecuteBatch(ctx, sqlList, sqlList.Count);

                    // Rebuilds statistics or indexes on the quantity-change table that BuildSQL
                    // just merged into.
                    sql =  CommonFunction.GetReindexStat(ctx, "T_STK_INVQUERYUPQTYDATA");
                    CommonFunction.ExecuteSimpleDDLSql(ctx, sql);

                    // Drops the material filter table on the success path only; early returns and
                    // exceptions skip this.
                    if (!string.IsNullOrWhiteSpace(tempMatTable))
                    {
                        DBUtils.DropSessionTemplateTable(ctx, tempMatTable);
                    }

                    return retList;
                }
                finally
                {
                    // Runs on every exit path, including the early returns and exceptions. It
                    // drops both temporary tables and deletes this call's marker rows by tranID.
                    CommonService.DropTmpTable(ctx, InvTableName);
                    CommonService.DropTmpTable(ctx, GetherTableName);
                    DeleteCheckingInfo(ctx, tranID);
                }
            }
        }

        /// <summary>
        /// Builds the list of organizations with their start dates for StockBillDataService and
        /// stores the returned gathered table name in m_GetherTableName. It returns without setting
        /// that name when no requested organization has a date.
        /// </summary>
        private void BuildStockInvChangedDetail(Context ctx, List<long> needOrgIds, string matTable, long matCount, bool recordMidData)
        {
            List<IxbeNo.Core.SCM.STK.OrgDate> lstOrgDate = new List<IxbeNo.Core.SCM.STK.OrgDate>();
            List<long> orgIds = new List<long>();
            IxbeNo.Core.SCM.STK.OrgDate oDate = null;
            //库存关账时间
            foreach (var dateItem in StkCloseDate)
            {
                // Organizations with a close date are added first, with the close date itself as
                // BeginDate.
                if (needOrgIds.Contains(dateItem.Key))
                {
                    oDate = new IxbeNo.Core.SCM.STK.OrgDate();
                    oDate.OrgId = dateItem.Key;
                    oDate.BeginDate = dateItem.Value;
                    lstOrgDate.Add(oDate);
                    orgIds.Add(dateItem.Key);
                }
            }
            //库存初始化时间
            foreach (var dateItem in StkOrgStartDate)
            {
                if (needOrgIds.Contains(dateItem.Key))
                {
                    // Only organizations without a close date use the start date, so each
                    // organization appears in lstOrgDate at most once.
                    if (!StkCloseDate.ContainsKey(Convert.ToInt64(dateItem.Key))
                        && StkOrgStartDate.ContainsKey(dateItem.Key))
                    {
                        oDate = new IxbeNo.Core.SCM.STK.OrgDate();
                        oDate.OrgId = Convert.ToInt64(dateItem.Key);
                        // BeginDate is the start date minus one day; a start date on the 10th of a
                        // month gives a BeginDate on the 9th.
                        oDate.BeginDate = DateTime.Parse(dateItem.Value.ToString()).AddDays(-1);
                        lstOrgDate.Add(oDate);
                        orgIds.Add(Convert.ToInt64(dateItem.Key));
                    }
                }
            }

            // With no dates at all, GetStockData is not called and m_GetherTableName stays as it
            // was, which is empty on the first call.
            if (orgIds.Count < 1)
            {
                return;
            }

            /*
              业务过滤条件描述:所选物料，有库存信息行、出入库单据行的物料并集 
              在执行库存明细报表查询之前,添加如下条件 
              1 将参数中物料编码转换成数据库中物料编码表小写，写入库存计算类当中作为过滤条件
              1.1 基础数据集取数控制
                  StockInvBalData->FMATERIALID->FNUMBER 进入构件操作
              1.2 库存表控制
                  T_STK_INVENTORY -> INNERJOIN T_BD_MATERIAL ON 物料ID->再INNERJOIN TP ON 物料编码
                  T_STK_STOCKBALANCE-> INNERJOIN T_BD_MATERIAL ON 物料ID->再INNERJOIN TP ON 物料编码
              1.3 出入库单据取数控制
                  INV_B ->INNERJOIN T_BD_MATERIAL ON
                  SHF_E ->INNERJOIN T_BD_MATERIAL TCKM ON ->	INNERJOIN #TM_STK_MATERIAL TCKMP  CKME.FMATERIALID = CKM.FMATERIALID and CKM.FNUMBER = CKMP.FMATNUMBER
                         ->INNERJOIN T_BD_MATERIAL TCKDEM0	ON
             */
            GetStockDataParameter dataParameter = null;
            if (!string.IsNullOrWhiteSpace(matTable))
            {
                dataParameter = new GetStockDataParameter();
                // Filters document rows by material number through the session table; when no
                // filter table exists, dataParameter stays null and no material filter is passed.
                dataParameter.BillDataCommonFilter = string.Format("SETTING[FMATERIALID].FNUMBER IN (SELECT FMATNUMBER FROM {0} )", matTable);
                // Joins balance rows to materials and then to the filter table, so only balances
                // whose material number is listed remain; the same text is used for Oracle.
                dataParameter.BalDataRelateForSql = string.Format(@" INNER JOIN T_BD_MATERIAL TCKM ON TI.FMATERIALID = TCKM.FMATERIALID 
INNER JOIN {0} TCKMP ON TCKM.FNUMBER = TCKMP.FMATNUMBER ", matTable);
                dataParameter.BalDataRelateForOracle = dataParameter.BalDataRelateForSql;
            }
            var stockDataService = new StockBillDataService(ctx, lstOrgDate, StkCloseDate, StkOrgStartDate);
            // The returned table is the source that UpdateInvData merges into the inventory copy.
            m_GetherTableName = stockDataService.GetStockData(dataParameter, recordMidData, false);
        }

        /// <summary>
        /// 库存核对
        /// </summary>
        /// <returns></returns>
        private void Check(Context ctx, List<long> stockOrgIds, string matTableName, long matCount, ref List<StockOrgOperateResult> ret)
        {
            // 此时为止，直接更新出入库单据和临时表中的数量表会有问题的，即，同一批物料的多条分组记录中的多个搬运方式不同的单据行被拆分成多行分别
            // 更新别的的同批物料的记录的数量，临时表的数量错误，从而计算库存数量错误
            // 解决方法是加上搬运方式的维度 FKeeperTypeId 修改了创建表的语句，但是执行更新数量的时候，要先把原来的语句搞过来
            DBUtils.ExecuteBatchWithTime(ctx, UpdateInvData(ctx), 600);
            // Refreshes statistics on the copy after the merge, zeroing and insert steps changed
            // it, before BuildSQL compares it with T_STK_INVENTORY.
            if (ctx.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                using (var ts = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
                {
                    DBUtils.Execute(ctx, CommonFunction.GetAnalizeTableStat(InvTableName));
                    ts.Complete();
                }
            }
            // Writes the differences into T_STK_INVENTORY, its log and the quantity-change table;
            // it runs only after the copy holds the corrected quantities.
            DBUtils.ExecuteBatchWithTime(ctx, BuildSQL(ctx), 600);
            // The ret list is changed in place; the ref parameter is never reassigned here.
            foreach (var item in ret)
            {
                // Sets the success flag and message; results for organizations removed earlier keep their
                // failure text.
                if(stockOrgIds.Contains(item.StockOrgID))
                {
                    item.OperateSuccess = true;
                    item.ErrInfo[0].ErrMsg = ResManager.LoadKDString("成功", "004001030001864", SubSystemType.SCM, new object[0]);
                }
            }
        }

        /// <summary>
        /// 组装返回结果
        /// </summary>
        /// <param name="stkOrgIds"></param>
        /// <returns></returns>
        private List<StockOrgOperateResult> PackageResult(List<long> stkOrgIds)
        {
            // Builds one result per ID, duplicates included, each preset to failed with a single
            // error entry whose message later code overwrites at index 0.
            List<StockOrgOperateResult> retList = new List<StockOrgOperateResult>();
            OperateErrorInfo operInfo = null;
            StockOrgOperateResult stockOrgOper = null;

            // Every result gets its own OperateErrorInfo instance, so overwriting ErrInfo[0] for
            // one organization leaves the others unchanged.
            foreach (var id in stkOrgIds)
            {
                //初始为失败
                operInfo = new OperateErrorInfo();
                operInfo.ErrMsg = ResManager.LoadKDString("失败", "004001030001867", SubSystemType.SCM, new object[0]);
                operInfo.ErrObjKeyField = "";
                operInfo.ErrObjKeyID = "";
                operInfo.ErrObjType = "";
                operInfo.ErrType = 1;

                stockOrgOper = new StockOrgOperateResult();
                stockOrgOper.ErrInfo = new List<OperateErrorInfo>();
                stockOrgOper.ErrInfo.Add(operInfo);
                stockOrgOper.OperateSuccess = false;
                stockOrgOper.StockOrgID = id;

                retList.Add(stockOrgOper);
            }

            return retList;
        }

        /// <summary>
        /// 剔除非法组织
        /// </summary>
        /// <param name="ret">非法组织不没有启用或没有启用初始化</param>
        /// <param name="stockOrgIds"></param>
        /// <returns></returns>
        private List<long> RemoveIllegalOrg(List<StockOrgOperateResult> ret, List<long> stockOrgIds)
        {
            // Returns the organizations that pass in input order; a duplicated ID that passes
            // appears twice.
            List<long> needCheckOrgs = new List<long>();
            StockOrgOperateResult oper = null;
            DateTime invDate;

            foreach (var orgId in stockOrgIds)
            {
                // An organization with neither a close date nor a start date fails at once.
                // FirstOrDefault means only the first result for a duplicated ID receives the
                // message.
                if (!StkCloseDate.ContainsKey(orgId) && !StkOrgStartDate.ContainsKey(orgId))
                {
                    oper = ret.Where(r => r.StockOrgID == orgId).FirstOrDefault();
                    if (oper != null)
                    {
                        oper.OperateSuccess = false;
                        oper.ErrInfo[0].ErrMsg = ResManager.LoadKDString("没有结束初始化或无法获取上一次关账日期，校对失败。", "004001030001870", SubSystemType.SCM, new object[0]);
                    }
                    continue;
                }

                // DateTime.MaxValue marks "no date found"; the close date is taken when present,
                // and the start date is used only when it is missing.
                invDate = DateTime.MaxValue;
                if (StkCloseDate.ContainsKey(orgId))
                {
                    invDate = StkCloseDate[orgId];
                }

                // The start date is used only when no close date replaced the sentinel.
                if (invDate == DateTime.MaxValue && StkOrgStartDate.ContainsKey(orgId))
                {
                    invDate = DateTime.Parse(StkOrgStartDate[orgId].ToString());
                }

                // Reached only when the stored date itself equals DateTime.MaxValue, since
                // organizations with neither date were skipped above.
                if (invDate == DateTime.MaxValue)
                {
                    oper = ret.Where(r => r.StockOrgID == orgId).FirstOrDefault();
                    if (oper != null)
                    {
                        oper.OperateSuccess = false;
                        oper.ErrInfo[0].ErrMsg = ResManager.LoadKDString("没有结束初始化或无法获取上一次关账日期，校对失败。", "004001030001870", SubSystemType.SCM, new object[0]);
                    }
                }
                else if (invDate.CompareTo(DateTime.Today) == 1)
                {
                    // A close or start date later than today rejects the organization; a date of
                    // yesterday or today passes on to needCheckOrgs.
                    oper = ret.Where(r => r.StockOrgID == orgId).FirstOrDefault();
                    if (oper != null)
                    {
                        oper.OperateSuccess = false;
                        oper.ErrInfo[0].ErrMsg = ResManager.LoadKDString("系统当前日期小于库存上一次关账日期,不执行校对功能。", "004001030001873", SubSystemType.SCM, new object[0]);
                    }
                }
                else
                {
                    needCheckOrgs.Add(orgId);
                }
            }

            return needCheckOrgs;
        }

        /// <summary>
        /// 生成临时表名
        /// </summary>
        private void BuildTempTableName(Context ctx)
        {
            // Asks the DB service for a fresh temporary table name; the table itself is created
            // later by GetInvData.
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            m_InvTableName = dbService.CreateTemporaryTableName(ctx);

            StringBuilder sb = new StringBuilder();
            // Columns mirror the T_STK_INVENTORY fields that GetInvData copies. FId is text so
            // that rows added later with NEWID() fit the same column.
            sb.AppendFormat("CREATE TABLE {0} (", m_InvTableName);
            sb.AppendFormat("{0} varchar(36) null,", "FId");
            sb.AppendFormat("{0} int null,", "FStockOrgId");
            sb.AppendFormat("{0} varchar(36) null,", "FKeeperTypeId");
            sb.AppendFormat("{0} int null,", "FKeeperId");
            sb.AppendFormat("{0} varchar(36) null,", "FOwnerTypeId");
            sb.AppendFormat("{0} int null ,", "FOwnerId");
            sb.AppendFormat("{0} int null ,", "FStockId");
            sb.AppendFormat("{0} int null ,", "FStockLocId");
            sb.AppendFormat("{0} int null ,", "FMaterialId");
            sb.AppendFormat("{0} int null ,", "FBaseUnitId");
            sb.AppendFormat("{0} int null ,", "FStockUnitId");
            sb.AppendFormat("{0} int null ,", "FSecUnitId");
            sb.AppendFormat("{0} int null ,", "FAuxPropId");
            sb.AppendFormat("{0} int null ,", "FStockStatusId");
            sb.AppendFormat("{0} int null ,", "FLot");
            //业务要求的补充字段
            sb.AppendFormat("{0} int null,", "FBOMId").AppendLine();
            sb.AppendFormat("{0} nvarchar(255) null,", "FMtoNo").AppendLine();
            sb.AppendFormat("{0} nvarchar(30) null,", "FProjectNo").AppendLine();
            sb.AppendFormat("{0} datetime null,", "FProduceDate");
            sb.AppendFormat("{0} datetime null,", "FExpiryDate");
            sb.AppendFormat("{0} decimal(23,10) null,", "FBaseQty");
            sb.AppendFormat("{0} decimal(23,10) null,", "FSecQty");
            // FCOMBINEID is a persisted computed key of material, organization, stock, keeper,
            // owner, location, aux property, status, lot and BOM. With material 5, organization 1,
            // stock 7, keeper 'K'/3, owner 'O'/4, status 2 and the other fields 0, it yields
            // "5_1_7K3O4_0_0_2_0_0".
            sb.AppendLine(" FCOMBINEID AS ( TO_CHAR(FMATERIALID) || TO_CHAR('_') || TO_CHAR(FSTOCKORGID) || TO_CHAR('_') || TO_CHAR(FSTOCKID) \r\n\t || TO_CHAR(FKEEPERTYPEID) || TO_CHAR(FKEEPERID) \r\n\t || TO_CHAR(FOWNERTYPEID) || TO_CHAR(FOWNERID) || TO_CHAR('_') \r\n     || TO_CHAR(FSTOCKLOCID) || TO_CHAR('_') || TO_CHAR(FAUXPROPID) || TO_CHAR('_') \r\n     || TO_CHAR(FSTOCKSTATUSID) || TO_CHAR('_') || TO_CHAR(FLOT) || TO_CHAR('_') || TO_CHAR(FBOMID)) PERSISTED)");

            // Stores the statement only; GetInvData executes it, so the copy table exists only
            // after that call.
            this.m_createSql = sb.ToString();
        }

        private string GetInvData(Context ctx, List<long> stkOrgs, string matTableName, long matCount)
        {
            // Creates the copy table as a side effect and returns the fill statement for the
            // caller to run.
            DBUtils.Execute(ctx, this.m_createSql);
            //插入数据
            StringBuilder sb = new StringBuilder();
            // Joins the organization IDs into a list: [101, 102] becomes "101,102". The Remove
            // below needs at least one ID, which the Count check in StockCheck guarantees.
            for (int i = 0; i < stkOrgs.Count; i++)
            {
                sb.Append(stkOrgs[i]);
                sb.Append(",");
            }
            sb.Remove(sb.Length - 1, 1);

            StringBuilder sqlB = new StringBuilder();
            sqlB.AppendFormat("INSERT INTO {0}(", this.InvTableName);
            sqlB.Append("FId");
            sqlB.Append(",");
            sqlB.Append("FStockOrgId");
            sqlB.Append(",");
            sqlB.Append("FKeeperTypeId");
            sqlB.Append(",");
            sqlB.Append("FKeeperId");
            sqlB.Append(",");
            sqlB.Append("FOwnerTypeId");
            sqlB.Append(",");
            sqlB.Append("FOwnerId");
            sqlB.Append(",");
            sqlB.Append("FStockId");
            sqlB.Append(",");
            sqlB.Append("FStockLocId");
            sqlB.Append(",");
            sqlB.Append("FMaterialId");
            sqlB.Append(",");
            sqlB.Append("FBaseUnitId");
            sqlB.Append(",");
            sqlB.Append("FStockUnitId");
            sqlB.Append(",");
            sqlB.Append("FSecUnitId");
            sqlB.Append(",");
            sqlB.Append("FAuxPropId");
            sqlB.Append(",");
            sqlB.Append("FStockStatusId");
            sqlB.Append(",");
            sqlB.Append("FLot");
            sqlB.Append(",");
            sqlB.Append("FBOMId");
            sqlB.Append(",");

            sqlB.Append("FMtoNo");
            sqlB.Append(",");
            sqlB.Append("FProjectNo");
            sqlB.Append(",");
            sqlB.Append("FProduceDate");
            sqlB.Append(",");
            sqlB.Append("FExpiryDate");
            sqlB.Append(",");

            sqlB.Append("FBaseQty");
            sqlB.Append(",");
            sqlB.Append("FSecQty");
            sqlB.AppendLine(")");

            sqlB.Append("SELECT " + (matCount > 0 ? string.Format("/*+ cardinality(TP {0})*/ ", matCount) : " "));
            sqlB.AppendFormat("TI.{0}", "FId");
            sqlB.AppendFormat(",TI.{0}", "FStockOrgId");
            sqlB.AppendFormat(",TI.{0}", "FKeeperTypeId");
            sqlB.AppendFormat(",TI.{0}", "FKeeperId");
            sqlB.AppendFormat(",TI.{0}", "FOwnerTypeId");
            sqlB.AppendFormat(",TI.{0}", "FOwnerId");
            sqlB.AppendFormat(",TI.{0}", "FStockId");
            sqlB.AppendFormat(",TI.{0}", "FStockLocId");
            sqlB.AppendFormat(",TI.{0}", "FMaterialId");
            sqlB.AppendFormat(",TI.{0}", "FBaseUnitId");
            sqlB.AppendFormat(",TI.{0}", "FStockUnitId");
            sqlB.AppendFormat(",TI.{0}", "FSecUnitId");
            sqlB.AppendFormat(",TI.{0}", "FAuxPropId");
            sqlB.AppendFormat(",TI.{0}", "FStockStatusId");
            sqlB.AppendFormat(",TI.{0}", "FLot");
            sqlB.AppendFormat(",TI.{0}", "FBOMId");
            sqlB.AppendFormat(",TI.{0}", "FMtoNo");
            sqlB.AppendFormat(",TI.{0}", "FProjectNo");
            sqlB.AppendFormat(",TI.{0}", "FProduceDate");
            sqlB.AppendFormat(",TI.{0}", "FExpiryDate");

            sqlB.AppendFormat(",TI.{0}", "FBaseQty");
            sqlB.AppendFormat(",TI.{0}", "FSecQty");
            sqlB.AppendFormat(" FROM {0} TI ", "t_STK_Inventory").AppendLine();
            // Restricts the copied rows to materials whose number appears in the filter table;
            // without it, all inventory rows of the listed organizations are copied.
            if (!string.IsNullOrWhiteSpace(matTableName))
            {
                sqlB.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TI.FMATERIALID = TM.FMATERIALID ");
                sqlB.AppendFormat(" INNER JOIN {0} TP ON TM.FNUMBER = TP.FMATNUMBER ", matTableName);
            }
            // Only inventory rows of the checkable organizations are copied, so Check compares and
            // writes rows for those organizations alone.
            sqlB.AppendFormat(" WHERE TI.FSTOCKORGID in ({0})", sb.ToString());
            return sqlB.ToString();
        }

        private List<SqlObject> UpdateInvData(Context ctx)
        {
            List<SqlObject> updateList = new List<SqlObject>();
            List<SqlParam> para = new List<SqlParam>();
            SqlObject obj = null;

            // A fixed 1900-01-01 literal substitutes for null dates in the comparisons below, so
            // two null production dates compare equal; plain '=' on two NULLs would not match.
            String DateFormat = GetDateFormat(ctx, new DateTime(1900, 1, 1));

            StringBuilder s = new StringBuilder();
            string falseString = "";
            // Chooses NVL or ISNULL to suit the database. falseString adds the ';' that SQL Server
            // requires to terminate a MERGE statement.
            string nval = "NVL";
            if(ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                falseString = ";";
                nval = "ISNULL";
            }

            // The first of three statements, which run in order: copy gathered quantities onto
            // matching rows, zero rows with no gathered match, then insert gathered rows that have
            // no copy row.
            s.AppendLine("/*dialect*/");
            s.AppendFormat(" MERGE INTO {0} t0 ", m_InvTableName);
            s.AppendFormat(" USING {0} t1 ON (", m_GetherTableName).AppendLine();
            // A row matches on FCOMBINEID plus MTO number, project number, both units and both
            // dates, since those fields are not part of the computed key.
            s.AppendLine(" t0.FCOMBINEID=t1.FCOMBINEID");
            s.AppendFormat(" AND t0.{0}=t1.{1}", "FMtoNo", "FMTONO");
            s.AppendFormat(" AND t0.{0}=t1.{1}", "FProjectNo", "FPROJECTNO");

            s.AppendFormat(" AND t0.{0}=t1.{1}", "FBaseUnitId", "FBASEUNITID");
            s.AppendFormat(" AND t0.{0}=t1.{1}", "FSecUnitId", "FSECUNITID");

            s.AppendFormat(" AND {0}(t0.{1}, {2}) = {0}(t1.{3},{2})", nval, "FProduceDate", DateFormat, "FPRODUCEDATE");
            s.AppendFormat(" AND {0}(t0.{1}, {2}) = {0}(t1.{3},{2}))", nval, "FExpiryDate", DateFormat, "FEXPIRYDATE").AppendLine();

            s.AppendLine(" WHEN MATCHED THEN UPDATE ");
            // A matched row takes the gathered quantities, replacing what was copied from
            // T_STK_INVENTORY.
            s.AppendFormat(" SET t0.FBASEQTY = t1.FBASEQTY,t0.FSECQTY = t1.FSECQTY {0}", falseString);
            obj = new SqlObject(s.ToString(), para);
            updateList.Add(obj);
            s.Clear();

            //汇总表中不存在的库存记录数量置零
            s.AppendFormat(" UPDATE {0} as t0 ", m_InvTableName);
            // Inventory rows with no gathered counterpart are set to zero. For example, a copy row
            // holding 5 with no matching gathered row ends at 0 and is later written back as a
            // change.
            s.AppendFormat(" SET FBASEQTY=0,FSECQTY=0");
            s.AppendFormat(" where not exists (select 1 from {0} t1", m_GetherTableName);
            s.AppendLine(" where t0.FCOMBINEID=t1.FCOMBINEID");
            s.AppendFormat(" AND t0.{0}=t1.{1}", "FMtoNo", "FMTONO").AppendLine();
            s.AppendFormat(" AND t0.{0}=t1.{1}", "FProjectNo", "FPROJECTNO").AppendLine();
            s.AppendFormat(" AND ISNULL(t0.{0}, {1})=ISNULL(t1.{2},{1})", "FProduceDate", DateFormat, "FPRODUCEDATE");
            s.AppendFormat(" AND ISNULL(t0.{0}, {1})=ISNULL(t1.{2},{1})", "FExpiryDate", DateFormat, "FEXPIRYDATE").AppendLine();

            s.AppendFormat(" AND t0.{0}=t1.{1}", "FBaseUnitId", "FBASEUNITID").AppendLine();
            s.AppendFormat(" AND t0.{0}=t1.{1})", "FSecUnitId", "FSECUNITID").AppendLine();
            obj = new SqlObject(s.ToString(), para);
            updateList.Add(obj);

            s.Clear();
            // Gathered combinations missing from the copy get new rows with a generated FID;
            // BuildSQL later inserts these into T_STK_INVENTORY because that FID does not exist
            // there.
            s.AppendFormat("INSERT INTO {0} ", m_InvTableName).AppendLine();
            s.AppendLine("(FID,FSTOCKORGID,FMATERIALID,FLOT,FAUXPROPID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID");
            s.AppendLine(",FKEEPERID,FKEEPERTYPEID,FOWNERID,FOWNERTYPEID,FBASEQTY,FBASEUNITID,FSECQTY,FSECUNITID,FBOMID");
            s.AppendLine(",FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FSTOCKUNITID)");
            // NEWID() supplies the GUID text stored in the varchar(36) FID column.
            s.AppendLine("SELECT NEWID()");
            s.AppendLine(",TG.FSTOCKORGID,TG.FMATERIALID,TG.FLOT,TG.FAUXPROPID,TG.FSTOCKID,TG.FSTOCKLOCID,TG.FSTOCKSTATUSID");
            s.AppendLine(",TG.FKEEPERID,TG.FKEEPERTYPEID,TG.FOWNERID,TG.FOWNERTYPEID,TG.FBASEQTY,TG.FBASEUNITID,TG.FSECQTY,TG.FSECUNITID,TG.FBOMID");
            s.AppendLine(",TG.FMTONO,TG.FPROJECTNO,TG.FPRODUCEDATE,TG.FEXPIRYDATE,TS.FSTOREUNITID");
            s.AppendFormat("FROM {0} TG ", m_GetherTableName);
            // The stock unit comes from the material's stock settings; the inner join means a
            // gathered row is not inserted when its material has no T_BD_MATERIALSTOCK row.
            s.AppendLine(" INNER JOIN T_BD_MATERIALSTOCK TS ON TS.FMATERIALID = TG.FMATERIALID");
            // Uses the same match columns as the MERGE, so a combination already present,
            // including one zeroed in the previous step, is not inserted again.
            s.AppendFormat(" WHERE NOT EXISTS (SELECT 1 FROM {0} T1 WHERE T1.FCOMBINEID=TG.FCOMBINEID ", m_InvTableName);
            s.AppendLine(" AND T1.FBASEUNITID=TG.FBASEUNITID");
            s.AppendLine(" AND T1.FSECUNITID=TG.FSECUNITID");
            s.AppendLine(" AND T1.FMTONO=TG.FMTONO");
            s.AppendLine(" AND T1.FPROJECTNO=TG.FPROJECTNO");
            s.AppendFormat(" AND ISNULL(T1.FPRODUCEDATE, {0})=ISNULL(TG.FPRODUCEDATE,{0})", DateFormat);
            s.AppendFormat(" AND ISNULL(T1.FEXPIRYDATE, {0})=ISNULL(TG.FEXPIRYDATE,{0}))", DateFormat).AppendLine();
            obj = new SqlObject(s.ToString(), para);
            updateList.Add(obj);

            return updateList;
        }

        private string GetDateFormat(Context ctx, DateTime dt)
        {
            // On Oracle, 1900-01-01 becomes to_date('1900-01-01 00-00-00','yyyy-mm-dd
            // hh24-mi-ss'); on other databases it is the quoted DateTime.ToString() text of the
            // current culture.
            return ctx.DatabaseType == DatabaseType.Oracle ? string.Format("to_date('{0}','yyyy-mm-dd hh24-mi-ss')", dt.ToString("yyyy-MM-dd HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture)) : string.Format("'{0}'", dt.ToString());
        }

        private List<SqlObject> BuildSQL(Context ctx)
        {
            List<SqlObject> lstUpdate = new List<SqlObject>();
            List<SqlParam> para = new List<SqlParam>();
            SqlObject obj = null;

            StringBuilder sb = new StringBuilder();

            #region 更新库存明细中差异的记录
            sb.Clear();
            #region 分布式锁
            // Records each inventory ID whose copy quantity differs from the live row in the
            // quantity-change table. It runs before the live row is updated, after which no
            // difference would be found; existing entries get a new FUPDATETIME.
            sb.AppendFormat(@"MERGE INTO T_STK_INVQUERYUPQTYDATA IT 
USING (SELECT DISTINCT TA.FID AS FINVENTORYID FROM {0} TA INNER JOIN T_STK_INVENTORY TB 
           ON TA.FID = TB.FID AND (TA.FBASEQTY <> TB.FBASEQTY OR TA.FSECQTY <> TB.FSECQTY)) IT2
ON (IT.FINVENTORYID = IT2.FINVENTORYID)
WHEN MATCHED THEN
UPDATE SET IT.FUPDATETIME = GETDATE()
WHEN NOT MATCHED THEN
INSERT(FINVENTORYID)
VALUES(IT2.FINVENTORYID)", m_InvTableName);
            para = new List<SqlParam>();
            lstUpdate.Add(new SqlObject(sb.ToString(), para));

            sb.Clear();
            // Records each copy ID not yet in T_STK_INVENTORY, which means the rows added by
            // UpdateInvData; it runs before the insert at the end, after which these IDs would
            // exist.
            sb.AppendFormat(@"MERGE INTO T_STK_INVQUERYUPQTYDATA IT 
USING (SELECT DISTINCT TA.FID AS FINVENTORYID FROM {0} TA 
        WHERE NOT EXISTS (SELECT 1 FROM T_STK_INVENTORY TB WHERE TA.FID = TB.FID)) IT2
ON (IT.FINVENTORYID = IT2.FINVENTORYID)
WHEN MATCHED THEN
UPDATE SET IT.FUPDATETIME = GETDATE()
WHEN NOT MATCHED THEN
INSERT(FINVENTORYID)
VALUES(IT2.FINVENTORYID)", m_InvTableName);
            para = new List<SqlParam>();
            lstUpdate.Add(new SqlObject(sb.ToString(), para));
            #endregion
            sb.Clear();
            // Logs each change as copy minus live quantity. For example, copy 12 and live 10 give
            // FUpdateBaseQty 2. It runs before the MERGE below makes the two equal.
            sb.AppendFormat("INSERT INTO {0} (FINVENTORYID, FSourFormId, FSourEntityKey,FSourQtyFieldKey", "T_STK_INVENTORYLOG");
            sb.AppendLine(", FSourSecQtyFieldKey, FSourEntryId,FUpdateBaseQty,FUpdateSecQty,FUpdateBaseUnitId,FUpdateSecUnitId,FOperationNumber)");
            sb.AppendLine(" SELECT t0.FID,'StockCheck' as FSourFormId,'StockCheck' as FSourEntityKey");
            // The source fields are filled with the constant 'StockCheck' and FSourEntryId with 0,
            // and the operation number 'StockCheck_Update' marks the row as a quantity correction.
            sb.AppendLine(",'StockCheck' as FSourQtyFieldKey,'StockCheck' as FSourSecQtyFieldKey,0 AS FSourEntryId,t0.FBASEQTY-T1.FBASEQTY, t0.FSECQTY-T1.FSECQTY,t0.FBASEUNITID,t0.FSECUNITID,'StockCheck_Update' as FOperationNumber");
            sb.AppendFormat(" FROM {0} T0 INNER JOIN {1} T1 ON T0.FID=T1.FID AND (T0.FBASEQTY != T1.FBASEQTY OR T0.FSECQTY != T1.FSECQTY);", m_InvTableName, "T_STK_INVENTORY").AppendLine();
            obj = new SqlObject(sb.ToString(), para);
            lstUpdate.Add(obj);

            sb.Clear();
            // Writes the copy's quantities onto live rows whose quantities differ, and stamps the
            // update time and FISEFFECTIVED '1'; rows with equal quantities are untouched.
            sb.AppendFormat(@"/*dialect*/
MERGE INTO {0} IT 
USING (SELECT T1.FID,T2.FBASEQTY, T2.FSECQTY FROM {0} T1 INNER JOIN {1} T2 ON T1.FID = T2.FID 
 AND (T1.FBASEQTY <> T2.FBASEQTY OR T1.FSECQTY <> T2.FSECQTY )) IT2
ON (IT.FID = IT2.FID )
WHEN MATCHED THEN UPDATE
SET IT.FBASEQTY = IT2.FBASEQTY, IT.FSECQTY = IT2.FSECQTY, IT.FUPDATETIME = {2}, FISEFFECTIVED = '1' {3}", new object[]
            {
                "T_STK_INVENTORY", m_InvTableName, (ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "GETDATE()" : "SYSDATE"),
                (ctx.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : "")
            });

            obj = new SqlObject(sb.ToString(), para);
            lstUpdate.Add(obj);

            sb.Clear();
            // Logs each new row with its full quantity as 'StockCheck_Add'; it must run before the
            // insert below, which would make the NOT EXISTS filter match nothing.
            sb.AppendFormat("INSERT INTO {0} (FINVENTORYID, FSourFormId, FSourEntityKey,FSourQtyFieldKey", "T_STK_INVENTORYLOG");
            sb.AppendLine(", FSourSecQtyFieldKey, FSourEntryId,FUpdateBaseQty,FUpdateSecQty,FUpdateBaseUnitId,FUpdateSecUnitId,FOperationNumber)");
            sb.AppendLine(" SELECT t0.FID,'StockCheck' as FSourFormId,'StockCheck' as FSourEntityKey");
            sb.AppendLine(",'StockCheck' as FSourQtyFieldKey,'StockCheck' as FSourSecQtyFieldKey,0,t0.FBASEQTY, t0.FSECQTY,t0.FBASEUNITID,t0.FSECUNITID,'StockCheck_Add' as FOperationNumber");
            sb.AppendFormat(" FROM {0} t0 WHERE NOT EXISTS (SELECT 1 FROM T_STK_INVENTORY WHERE FID = t0.FID);", m_InvTableName, "T_STK_INVENTORYLOG").AppendLine();
            obj = new SqlObject(sb.ToString(), para);
            lstUpdate.Add(obj);
            #endregion;

            #region 构件表插入库存信息
            sb.Clear();
            // Inserts copy rows whose FID is not yet live, which are the gathered combinations
            // found only in the document data, marking them effective with '1'.
            sb.AppendFormat("INSERT INTO {0}", "T_STK_INVENTORY");
            sb.AppendLine("(FID,FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,FOWNERID");
            sb.AppendLine(",FSTOCKID,FSTOCKLOCID,FMATERIALID,FBASEUNITID,FSECUNITID,FSTOCKUNITID");
            sb.AppendLine(",FAUXPROPID,FSTOCKSTATUSID,FLOT,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE");
            sb.AppendLine(",FEXPIRYDATE,FBASEQTY,FSECQTY,FISEFFECTIVED)");
            // Null key fields get defaults: 0 for IDs, '' for type fields and a single space for
            // MTO and project numbers. Dates and quantities are copied as they are.
            sb.AppendLine("SELECT FID,isnull(TG.FSTOCKORGID,0) as FSTOCKORGID,isnull(TG.FKEEPERTYPEID,'') as FKEEPERTYPEID");
            sb.AppendLine(",isnull(TG.FKEEPERID,0) as FKEEPERID,isnull(TG.FOWNERTYPEID,'') as FOWNERTYPEID");
            sb.AppendLine(",isnull(TG.FOWNERID,0) as FOWNERID,isnull(TG.FSTOCKID,0) as FSTOCKID");
            sb.AppendLine(",isnull(TG.FSTOCKLOCID,0) as FSTOCKLOCID,isnull(TG.FMATERIALID,0) as FMATERIALID");
            sb.AppendLine(",isnull(TG.FBASEUNITID,0) as FBASEUNITID,isnull(TG.FSECUNITID,0) as FSECUNITID,");
            sb.AppendLine("isnull(TG.FSTOCKUNITID,0) as FSTOCKUNITID");
            sb.AppendLine(",isnull(TG.FAUXPROPID,0) as FAUXPROPID,isnull(TG.FSTOCKSTATUSID,0) as FSTOCKSTATUSID");
            sb.AppendLine(",isnull(TG.FLOT,0) as FLOT,isnull(TG.FBOMID,0) as FBOMID");
            sb.AppendLine(",isnull(TG.FMTONO,' ') as FMTONO,isnull(TG.FPROJECTNO,' ') as FPROJECTNO");
            sb.AppendLine(",TG.FPRODUCEDATE,TG.FEXPIRYDATE,TG.FBASEQTY");
            sb.AppendLine(",TG.FSECQTY,'1' ");
            sb.AppendFormat(" FROM {0} TG", m_InvTableName).AppendLine();
            // Rows already present in T_STK_INVENTORY were handled by the MERGE above, so each
            // copy row is either updated or inserted, never both.
            sb.AppendLine(" WHERE NOT EXISTS (SELECT 1 FROM T_STK_INVENTORY WHERE FID = TG.FID)");
            obj = new SqlObject(sb.ToString(), para);
            lstUpdate.Add(obj);
            #endregion

            return lstUpdate;
        }

        public void DeleteOrgCheckingInfo(Context ctx, List<long> orgIds)
        {
            // A null or empty list does nothing.
            if (orgIds == null || orgIds.Count < 1)
            {
                return;
            }

            // Deletes every STKCHECKING marker for these organizations, whatever transaction wrote
            // it. The count of distinct IDs is the cardinality hint; [101, 101, 102] gives 2.
            string deleteSQL = string.Format(@"DELETE T_STK_ORGOPERTATINGINFO WHERE FORGID IN (SELECT /*+ cardinality(TD {0})*/ TD.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) TD ) 
AND FCATEGORY = @Category ", orgIds.Distinct().Count());

            List<SqlParam> parameters = new List<SqlParam>();
            // Distinct removes duplicate IDs before they are passed to fn_StrSplit.
            parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            parameters.Add(new SqlParam("@Category", KDDbType.String, "STKCHECKING"));
            DBUtils.Execute(ctx, deleteSQL, parameters);
        }

        private void RecordCheckingInfo(Context ctx, string tranId, List<long> orgIds)
        {
            // Writes one marker row per distinct organization, tagged with this call's transaction
            // ID; DeleteCheckingInfo later removes the same rows by that ID.
            string sql = string.Format(@"INSERT INTO T_STK_ORGOPERTATINGINFO(FTRANID,FORGID,FENDDATE,FCATEGORY) SELECT @TranId,TD.FID,@FCheckDate,@Category FROM TABLE(fn_StrSplit(@FID, ',', 1)) TD");
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@TranId", KDDbType.String, tranId));
            parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            // FENDDATE is the server system time at the moment the marker is written.
            parameters.Add(new SqlParam("@FCheckDate", KDDbType.DateTime, ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx)));
            parameters.Add(new SqlParam("@Category", KDDbType.String, "STKCHECKING"));
            DBUtils.Execute(ctx, sql, parameters);
        }

        private void DeleteCheckingInfo(Context ctx, string tranId)
        {
            // Removes only the markers written under this transaction ID; markers of other calls
            // remain.
            string sql = "DELETE T_STK_ORGOPERTATINGINFO WHERE FTRANID = @TranId";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@TranId", KDDbType.String, tranId));
            DBUtils.Execute(ctx, sql, parameters);
        }
        #endregion
    }
}
