/*
 * Runs one inventory-age analysis task against the database. It loads the task and its scheme
 * settings, claims the task row, builds the per-task work tables, and records progress and the
 * final outcome. A caller constructs it, calls LoadData, then calls StartToProcess, which returns
 * false when the task is already marked 'R' or its scheme's FDOCUMENTSTATUS isn't 'C'. Only on
 * true are the detail table (TINVAGERET plus task id) and the age table (same name plus 'A')
 * recreated. After BillDataTable is set, CreateInvBalData aggregates it into a balance table.
 * Workers bracket their work with StartThread and FinishThread, and the FinishThread that brings
 * the count to zero writes the final status and indexes the result tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;
using System.Transactions;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;

namespace IxbeNo.SCM.App.Core.InvAge
{
    /// <summary>
    /// Holds scheme settings loaded from T_STK_INVAGESCHEME and its child tables, plus the names of
    /// the work tables built for one task; most setters are private and are filled by LoadData or
    /// StartToProcess.
    /// </summary>
    public class SchemeInfo
    {
        /// <summary>
        /// Key of the scheme row; LoadData uses it for the scheme, organisation and in-stock
        /// sequence queries.
        /// </summary>
        public long SchemeId
        { get; private set; }

        /// <summary>
        /// Key of the T_STK_INVAGETASK row that every status, progress and result update targets,
        /// and the number embedded in every work table and index name.
        /// </summary>
        public long TaskId
        { get; private set; }

        /// <summary>
        /// Comma-joined distinct stock organisation ids, such as "100,101"; it stays null when the
        /// scheme lists no organisation.
        /// </summary>
        public string StockOrgIds
        { get; private set; }

        /// <summary>
        /// Number of TimeUnit steps that GetRangeStartDate counts back from the range end date.
        /// </summary>
        public Int32 TimeRange
        { get; private set; }

        /// <summary>
        /// Read by GetRangeStartDate: "D", "M" or "Y" selects days, months or years; any other
        /// value leaves the start equal to the end.
        /// </summary>
        public string TimeUnit
        { get; private set; }

        /// <summary>
        /// Passed to InvAgeService.GetTimeRuleDate to compute the range end date when no end date
        /// has been set explicitly.
        /// </summary>
        public string TimeRule
        { get; set; }

        public string SalReturnRule
        { get; private set; }

        public string MisdeliveryReturnRule
        { get; private set; }

        /// <summary>
        /// Pairs of bill form id and execution sequence, in ascending sequence order, taken from
        /// the scheme's in-stock rows.
        /// </summary>
        public List<KeyValuePair<string, int>> InstockOrderSet
        { get; private set; }

        public string Number
        { get; private set; }

        public string Name
        { get; private set; }

        /// <summary>
        /// Read from the task in LoadData (1900-01-01 when blank) and written back to
        /// FLASTANALIZETIME only when the run finishes successfully.
        /// </summary>
        public DateTime LastAnalizTime
        { get; set; }

        /// <summary>
        /// Name of the table of bill rows that ReCreateInvBalData groups; it must be set before
        /// CreateInvBalData is called.
        /// </summary>
        public string BillDataTable
        { get; set; }

        /// <summary>
        /// Set by StartToProcess to the shared detail table TINVAGERET plus task id, without thread
        /// or debug suffix.
        /// </summary>
        public string DetailRetTableName
        { get; private set; }
        /// <summary>
        /// Set by CreateInvBalData to TINVAGEBAL plus task id.
        /// </summary>
        public string InvBalTableName
        { get; private set; }

        /// <summary>
        /// Set by StartToProcess to TINVAGERET plus task id plus 'A'.
        /// </summary>
        public string AgeRetTableName
        { get; private set; }

        public bool LogMidData
        {
            get;
            set;
        }
        public int TrackLevel
        {
            get;
            private set;
        }
        /// <summary>
        /// When non-blank, FinishProcess clears the BOS_SCHEDULETYPE business-data cache for this
        /// id after the run ends.
        /// </summary>
        public string ScheduleTypeId
        {
            get;
            set;
        }
        /// <summary>
        /// Bill types from FOUTDATEBILLTYPE after the two direct-transfer variants are pulled out;
        /// it stays unassigned when the column is blank.
        /// </summary>
        public string OutDateBillTypes
        {
            get;
            set;
        }
        /// <summary>
        /// True only when FOUTDATEBILLTYPE lists STK_TransferDirect_P without STK_TransferDirect_C;
        /// when both are listed, both flags are reset and the plain STK_TransferDirect type is
        /// added instead.
        /// </summary>
        public bool OutPTransferBill
        {
            get;
            set;
        }
        public bool OutCTransferBill
        {
            get;
            set;
        }

        private Context _context;
        /// <summary>
        /// DateTime.MinValue acts as the marker for "no explicit end date"; GetRangeEndDate then
        /// falls back to the time rule.
        /// </summary>
        private DateTime _endDate = DateTime.MinValue;
        #region Private members
        /// <summary>
        /// Number of started threads not yet finished; the FinishThread that brings it to zero or
        /// below triggers FinishProcess.
        /// </summary>
        private int _threadCount;
        /// <summary>
        /// Count of threads that reported failure; any value above zero makes the final status 'F'.
        /// </summary>
        private int _errThreadCount;
        /// <summary>
        /// Accumulates failure messages, one per line, which become the task's FLASTERRMSG.
        /// </summary>
        private StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Static, so a single lock is shared by every SchemeInfo instance in the process.
        /// </summary>
        private static readonly object ExecuteObject = new object();
        #endregion
        #region Public methods
        /// <summary>
        /// Only stores identifiers and the context; LoadData must run before any method that reads
        /// scheme settings, such as the range dates.
        /// </summary>
        public SchemeInfo(Context context, long schemeId, long taskId)
        {
            this._context = context;
            this.SchemeId = schemeId;
            this.TaskId = taskId;
        }

        /// <summary>
        /// Each call must be matched by one FinishThread. If a FinishThread runs before the
        /// remaining StartThread calls, the count can reach zero early and finish the task
        /// prematurely.
        /// </summary>
        public void StartThread()
        {
            lock (ExecuteObject)
            {
                ++_threadCount;
            }
        }

        /// <summary>
        /// Fills the task and scheme settings using four separate queries: last analysis time,
        /// scheme header, stock organisations, and in-stock execution order.
        /// </summary>
        public void LoadData()
        {
            #region 载入任务数据
            string stmt = "SELECT FLASTANALIZETIME FROM T_STK_INVAGETASK WHERE FID = @TaskId";
            SqlParam patam = new SqlParam("@TaskId", KDDbType.Int64, this.TaskId);
            string sTime = DBUtils.ExecuteScalar<string>(this._context, stmt, "", patam);
            // Default used when the task has no previous analysis time.
            this.LastAnalizTime = new DateTime(1900, 1, 1);
            if (!string.IsNullOrWhiteSpace(sTime))
            {
                this.LastAnalizTime = DateTime.Parse(sTime);
            }
            #endregion
            #region 载入账龄方案
            SqlParam schemeIdParam = new SqlParam("@FID", KDDbType.Int64, this.SchemeId);
            stmt = @"SELECT T1.FTIMERANGE,T1.FTIMEUNIT,T1.FBEGINTIMERULE,T1.FSALRETURNRULE,
T1.FMISDELRETURNRULE,T1.FNUMBER,T1.FTRACKLEVEL,T2.FNAME,T1.FOUTDATEBILLTYPE
FROM T_STK_INVAGESCHEME T1 LEFT JOIN T_STK_INVAGESCHEME_L T2 ON T1.FID = T2.FID  AND T2.FLOCALEID = @LocaleId WHERE T1.FID = @FID ";
            var parames = new List<SqlParam>();
            parames.Add(new SqlParam("@LocaleId", KDDbType.Int32, this._context.UserLocale.LCID));
            parames.Add(schemeIdParam);
            // Only the first row is read. If the scheme row is missing, the scheme properties keep
            // their defaults.
            IDataReader dr = DBUtils.ExecuteReader(this._context, stmt, parames);
            using (dr)
            {
                if (dr.Read())
                {
                    this.SalReturnRule = Convert.ToString(dr["FSALRETURNRULE"]);
                    this.MisdeliveryReturnRule = Convert.ToString(dr["FMISDELRETURNRULE"]);
                    this.TimeRange = Convert.ToInt32(dr["FTIMERANGE"]);
                    this.TimeUnit = Convert.ToString(dr["FTIMEUNIT"]);
                    this.TimeRule = Convert.ToString(dr["FBEGINTIMERULE"]);
                    this.Number = Convert.ToString(dr["FNUMBER"]);
                    // The name comes from the LEFT JOINed localisation row for the user's LCID, so
                    // it can be empty when no text exists for that locale.
                    this.Name = Convert.ToString(dr["FNAME"]);
                    this.TrackLevel = Convert.ToInt32(dr["FTRACKLEVEL"]);
                    string otherTypes = Convert.ToString(dr["FOUTDATEBILLTYPE"]);
                    // Example: "A,STK_TransferDirect_C,STK_TransferDirect_P" becomes
                    // "A,,STK_TransferDirect_P" and then "A,STK_TransferDirect_P", then "A,", then
                    // "A" after trimming; because both flags are set, the result is
                    // "A,STK_TransferDirect" with both flags reset.
                    if (!string.IsNullOrWhiteSpace(otherTypes))
                    {
                        if (otherTypes.IndexOf("STK_TransferDirect_C") >= 0)
                        {
                            otherTypes = otherTypes.Replace("STK_TransferDirect_C", "");
                            this.OutCTransferBill = true;
                            // Collapses the empty slot left by removing a middle entry, so the
                            // list keeps one comma between types.
                            otherTypes = otherTypes.Replace(",,", ",");
                        }
                        if (otherTypes.IndexOf("STK_TransferDirect_P") >= 0)
                        {
                            otherTypes = otherTypes.Replace("STK_TransferDirect_P", "");
                            this.OutPTransferBill = true;
                            otherTypes = otherTypes.Replace(",,", ",");
                        }
                        otherTypes = otherTypes.Trim();
                        otherTypes = otherTypes.Trim(',');
                        if (this.OutCTransferBill && this.OutPTransferBill)
                        {
                            otherTypes = otherTypes + ",STK_TransferDirect"; //如果2个标志都出现了，则表示全选，不继续分单据类型处理
                            this.OutCTransferBill = false;
                            this.OutPTransferBill = false;
                        }
                        this.OutDateBillTypes = otherTypes;
                    }
                }
                dr.Close();
            }
            #endregion

            #region 载入库存组织            
            System.Text.StringBuilder sbOrgIds = new StringBuilder();
            stmt = "SELECT DISTINCT FSTOCKORGID FROM T_STK_INVAGESCHEMEORG WHERE FID = @FID";
            IDataReader drOrg = DBUtils.ExecuteReader(this._context, stmt, schemeIdParam);
            using (drOrg)
            {
                while (drOrg.Read())
                {
                    // Each id is written with a trailing comma, and the last comma is cut off
                    // below. For ids 100 and 101 this gives "100,101,", stored as "100,101".
                    sbOrgIds.AppendFormat("{0},", Convert.ToInt64(drOrg[0]));
                }
                drOrg.Close();
            }
            if (sbOrgIds.Length > 0)
            {
                this.StockOrgIds = sbOrgIds.ToString(0, sbOrgIds.Length - 1);
            }
            #endregion
            #region 载入入库业务执行顺序
            List<KeyValuePair<string, int>> listIn = new List<KeyValuePair<string, int>>();
            // The CASE prefers the scheme's own in-stock sequence and falls back to the model's
            // default sequence. Because the WHERE clause filters on T2.FID, only bill forms
            // present in this scheme's in-stock rows are returned.
            stmt = @"SELECT T1.FBILLFORMID, CASE WHEN T2.FINSEQUENCE IS NULL THEN T1.FSEQUENCE ELSE T2.FINSEQUENCE END FSEQUENCE 
FROM T_STK_INVAGEBILLSEQMODEL T1 LEFT JOIN T_STK_INVAGESCHEMEIN T2 ON T1.FBILLFORMID = T2.FINBILLFORMID 
WHERE T2.FID = @FID AND T1.FTYPE = 'I' ORDER BY CASE WHEN T2.FINSEQUENCE IS NULL THEN T1.FSEQUENCE ELSE T2.FINSEQUENCE END";
            IDataReader drIn = DBUtils.ExecuteReader(this._context, stmt, schemeIdParam);
            using (drIn)
            {
                while (drIn.Read())
                {
                    listIn.Add(new KeyValuePair<string, int>(Convert.ToString(drIn["FBILLFORMID"]), Convert.ToInt32(drIn["FSEQUENCE"])));
                }
                drIn.Close();
            }
            this.InstockOrderSet = listIn;
            #endregion
        }

        /// <summary>
        /// Overrides the time-rule end date for this instance. Passing DateTime.MinValue restores
        /// the time-rule behaviour.
        /// </summary>
        public void SetSpecifyEndDate(DateTime endDate)
        {
            this._endDate = endDate;
        }

        /// <summary>
        /// Counts TimeRange units back from the end date. For example, TimeRange 3 with TimeUnit
        /// "M" calls AddMonths(-3), which clamps the day to the length of the target month.
        /// </summary>
        public DateTime GetRangeStartDate()
        {
            DateTime endDate = this.GetRangeEndDate();
            DateTime startDate = endDate;
            switch (this.TimeUnit)
            {
                case "D": startDate = startDate.AddDays(-1 * this.TimeRange); break;
                case "M": startDate = startDate.AddMonths(-1 * this.TimeRange); break;
                case "Y": startDate = startDate.AddYears(-1 * this.TimeRange); break;
                default: break;
            }
            return startDate;
        }

        /// <summary>
        /// The explicit end date wins. Otherwise a new InvAgeService computes the date from
        /// TimeRule on every call.
        /// </summary>
        public DateTime GetRangeEndDate()
        {
            if (this._endDate != DateTime.MinValue)
            {
                return this._endDate;
            }
            InvAgeService agService = new InvAgeService();
            return agService.GetTimeRuleDate(this._context, this.TimeRule);
        }
        /// <summary>
        /// 检查方案是否可以计算
        /// </summary>
        /// <returns></returns>
        public bool CanDoAnalize()
        {
            // Returns true unless the task row, joined to a scheme in status 'C', reports process
            // status 'R'.
            SqlParam taskParam = new SqlParam("@FID", KDDbType.Int64, this.TaskId);
            string stmt = "UPDATE T_STK_INVAGETASK SET FPROCESSSTATUS = FPROCESSSTATUS WHERE FID = @FID";
            // Touches the task row before reading it so that, inside the caller's transaction, the
            // row is locked before its status is checked, holding off another starter until
            // commit.
            DBUtils.Execute(_context, stmt, taskParam);//方案是否执行中的判断，可以参考InvAgeTask

            stmt = @"SELECT T1.FPROCESSSTATUS FROM T_STK_INVAGETASK T1 INNER JOIN T_STK_INVAGESCHEME T2 ON T2.FID = T1.FSCHEMEID WHERE T1.FID = @FID AND T2.FDOCUMENTSTATUS = 'C'";
            // Starts as "R" so that a missing task, or a scheme whose FDOCUMENTSTATUS isn't 'C',
            // also yields false.
            string hold = "R";
            using (IDataReader dr = DBUtils.ExecuteReader(_context, stmt, taskParam))
            {
                if (dr.Read())
                {
                    hold = Convert.ToString(dr["FPROCESSSTATUS"]);
                }
                dr.Close();
            }
            return !"R".Equals(hold);
        }
        /// <summary>
        /// 准备计算账龄
        /// </summary>
        public bool StartToProcess()
        {
            bool bDo = false;
            DateTime utcNow = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(_context);
            using (KDTransactionScope tran = new KDTransactionScope(TransactionScopeOption.Required))
            {
                if (this.CanDoAnalize())
                {
                    bDo = true;
                    Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(_context);
                    // Resets the counters that UpdateProgress adds to and computes FPROCPERCENT
                    // from, clears the end time and error text, and stamps the start time.
                    string stmt = @"UPDATE T_STK_INVAGETASK SET FLASTERRMSG = ' ', FPROCESSSTATUS = 'R', FBILLDATACOUNT = 0,FMATCOUNT = 0,
FSTEPCOUNT = 0,FPROCPERCENT = 0, FLASTACTBEGTIME = @BegTime, FLASTACTENDTIME = NULL WHERE FID = @FID";
                    List<SqlParam> parames = new List<SqlParam>();
                    parames.Add(new SqlParam("@BegTime", KDDbType.DateTime, utcNow));
                    parames.Add(new SqlParam("@FID", KDDbType.Int64, this.TaskId));
                    DBUtils.Execute(_context, stmt, parames);
                }
                else
                {
                    Logger.Info("STK", "can't run InvAgeTask,because of task is running or sheme is not audit ");
                }
                tran.Complete();
            }
            // The work tables are rebuilt only after the claim has committed, and only when this
            // caller won it. Both are dropped and recreated, so earlier results for this task are
            // lost.
            if (bDo)
            {
                this.DetailRetTableName = this.ReCreateDetailTable(false, "", false, "");
                this.AgeRetTableName = this.ReCreateAgeTable();
            }
            return bDo;
        }
        /// <summary>
        /// 创建即时库存数据
        /// </summary>
        public void CreateInvBalData()
        {
            this.InvBalTableName = this.ReCreateInvBalData();
        }

        public void UpdateProgress(string fieldName, int process, bool overValue = false)
        {
            //简单赋值或者相加赋值
            string sql = string.Format("UPDATE T_STK_INVAGETASK SET {0} = {1} @Process WHERE FID = @FID",
                fieldName, overValue ? "" : fieldName + " + ");
            List<SqlParam> parames = new List<SqlParam>();
            parames.Add(new SqlParam("@Process", KDDbType.String, process));
            parames.Add(new SqlParam("@FID", KDDbType.Int64, this.TaskId));
            DBUtils.Execute(this._context, sql, parames);

            // Progress percent is ROUND(min(FSTEPCOUNT, FMATCOUNT*15) / 0.152 / FMATCOUNT + 1).
            // For 10 materials and 75 steps: 75/0.152 = 493.42, divided by 10 is 49.34, plus 1 is
            // 50.34, rounded to 50. The cap at 150 steps gives 99.68, rounded to 100; zero
            // materials give 0.
            string sql1 = string.Format(@"UPDATE T_STK_INVAGETASK SET FPROCPERCENT = CASE WHEN FMATCOUNT = 0 THEN 0 ELSE 
ROUND(TO_DECIMAL(TO_DECIMAL(TO_DECIMAL((CASE WHEN FSTEPCOUNT > FMATCOUNT * 15.0 THEN FMATCOUNT * 15.0 ELSE FSTEPCOUNT END), 19,6) / 0.152 ,19, 6) / TO_DECIMAL(FMATCOUNT,19,6),19, 6) + 1, 0) 
END WHERE FID = @FID ");
            parames = new List<SqlParam>();
            parames.Add(new SqlParam("@FID", KDDbType.Int64, this.TaskId));
            DBUtils.Execute(this._context, sql1, parames);
        }

        /// <summary>
        /// Under the shared lock, decrements the running count and records a failure and its
        /// message. The call that brings the count to zero runs FinishProcess, still inside the
        /// lock, with success only when no thread failed.
        /// </summary>
        public void FinishThread(bool sucess, string errMsg)
        {
            lock (ExecuteObject)
            {
                --_threadCount;
                if (!sucess)
                {
                    ++_errThreadCount;
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        this.sb.AppendLine(errMsg);
                    }
                }
                if (_threadCount <= 0)
                {
                    this.FinishProcess(_errThreadCount == 0, sb.ToString());
                }
            }
        }

        /// <summary>
        /// Writes the final task state, then indexes the detail and age tables and optionally
        /// clears the schedule-type cache.
        /// </summary>
        private void FinishProcess(bool success, string errMsg)
        {
            DateTime utcNow = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(_context);
            // On failure the column is assigned to itself, so the last computed progress percent
            // is kept instead of being set to 100.
            string stmt = string.Format(@"UPDATE T_STK_INVAGETASK SET FLASTERRMSG = @ErrMsg, FPROCESSSTATUS = @Status, FPROCPERCENT = {0},
FLASTANALIZETIME = @LastTime,FLASTACTENDTIME = @EndTime WHERE FID = @FID",
 success ? "@Percent" : "FPROCPERCENT");
            List<SqlParam> parames = new List<SqlParam>();
            // Messages longer than 1000 characters are cut to their first 1000.
            parames.Add(new SqlParam("@ErrMsg", KDDbType.String, errMsg.Length > 1000 ? errMsg.Substring(0, 1000) : errMsg));
            if (success)
            {
                parames.Add(new SqlParam("@Status", KDDbType.String, "T"));
                parames.Add(new SqlParam("@Percent", KDDbType.Int32, 100));
                parames.Add(new SqlParam("@LastTime", KDDbType.DateTime, this.LastAnalizTime));
            }
            else
            {
                parames.Add(new SqlParam("@Status", KDDbType.String, "F"));
                // On failure the last analysis time is reset to 1900-01-01, the same value
                // LoadData uses for a blank time.
                parames.Add(new SqlParam("@LastTime", KDDbType.DateTime, new DateTime(1900, 1, 1)));
            }
            parames.Add(new SqlParam("@EndTime", KDDbType.DateTime, utcNow));
            parames.Add(new SqlParam("@FID", KDDbType.Int64, this.TaskId));

            DBUtils.Execute(_context, stmt, parames);

            // These indexes are built only once the last thread finishes, after the rows have been
            // written to both result tables.
            this.CreateResultDetailIndex();
            this.CreateAgeResultIndex();
            if (!string.IsNullOrWhiteSpace(this.ScheduleTypeId))
            {
                FormMetadata meta = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>().Load(this._context, "BOS_SCHEDULETYPE", true) as FormMetadata;
                Kingdee.BOS.App.ServiceHelper.GetService<IBusinessDataService>().ClearCache(this._context, meta.BusinessInfo.GetDynamicObjectType(), new string[] { this.ScheduleTypeId });
            }
        }

        /// <summary>
        /// 按线程重建账龄临时数据表
        /// </summary>
        /// <param name="isDebug"></param>
        public string ReCreateDetailTable(bool isDebug, string threadNo, bool isTmp, string stockIO)
        {
            string tableName = "TINVAGERET" + this.TaskId + stockIO;
            if (isDebug)
            {
                tableName = tableName + "DBG";
            }
            if (!string.IsNullOrWhiteSpace(threadNo))
            {
                tableName = tableName + string.Format("_{0}", threadNo);
                // isTmp is ignored when no thread number is supplied.
                if (isTmp)
                {
                    tableName = tableName + "_T";
                }
            }
            string stmt = string.Format("IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}') DROP TABLE {0} ", tableName);
            DBUtils.Execute(this._context, stmt);
            // Appended only in debug mode; it adds the step code and a debug row number to the
            // column list.
            string DebugColumn = @"
                            , FOPTYPE CHAR(1),  --操作步骤
                            FDBGROWNO INT DEFAULT(0) NOT NULL       --调试数据序号";
            stmt = string.Format(@"CREATE TABLE {0}(                            
                            FROWNO          INT DEFAULT(0) NOT NULL,
                            FFORMID         VARCHAR (36) ,          ---单据类型(FORMID)
                            FENTRYID        BIGINT,                    --单据分录内码                       
                            FBILLNO         NVARCHAR(255),          --单据编号
                            FBILLID         INT,                    --单据内码              
                            FCUSTID         INT,		            --客户ID
                            FSUPLIERID      INT,                    --供应商ID
                            FDEPTID         INT,                    --部门ID
                            FSRCFORMID      VARCHAR (36) ,          --源单类型
                            FSRCENTRYID     BIGINT,                    --源单分录内码
                            FORDERFORMID    VARCHAR(36),            --订单类型
                            FORDERENTRYID   BIGINT,                    --订单分录内码
                            FBILLDATE       DATETIME,				--单据日期
                            FMATMASTERID    INT,                    --物料MasterId
                            FMATERIALID     INT,		            --物料ID
                            FSTOCKORGID     INT,		            --库存组织ID
                            FOWNERTYPEID    VARCHAR (36),		    --货主类型ID
                            FOWNERID        INT,				    --货主ID
                            FKEEPERTYPEID   VARCHAR (36),	        --保管者类别ID
                            FKEEPERID       INT,			        --保管者ID
                            FSTOCKID        INT,				    --仓库ID
                            FSTOCKLOCID     INT,		            --仓位
                            FSTOCKSTATUSID  INT,	                --库存状态
                            FAUXPROPID      INT,		            --辅助属性
                            FLOTNO          NVARCHAR(255),          --批号文本
                            FPRODUCEDATE    DATETIME,		        --生产日期
                            FEXPIRYDATE     DATETIME,		        --有效期至
                            FBOMID          INT,					--BOMID
                            FMTONO          NVARCHAR(255),          --计划跟踪号
                            FPROJECTNO      NVARCHAR(255),          --项目编号
                            FBASEUNITID     INT,		            --基本单位ID                            
                            FUNITID         INT,                    --库存主单位                            
                            FSTOREURNUM     DECIMAL (23, 10),		--库存单位换算分母
                            FSTOREURNOM     DECIMAL (23, 10),		--库存单位换算分子
                            FBASEPRICE      DECIMAL (23, 10),		--基本单位数量
                            FSTOCKIO        CHAR(1) NULL, 			--出入库类型
                            FISINIT         CHAR(1),                --是否期初数据
                            FORDERLEVEL     INT,                    --排序序号
                            FINSTOCKDATE    DATETIME,		        --入库日期
                            FINSTOCKFORMID  VARCHAR (36) ,          --入库单类型
                            FINSTOCKENTRYID BIGINT,                    --入库单据分录内码                           
                            FINSTOCKROWNO   INT ,                   --入库序号
                            FINSTOCKBILLNO  NVARCHAR(255),          --入库单据编号                            
                            FENTRYNO        INT,                    --行号
                            FINVID          INT,                    --即时库存ID
                            FBASEQTY        DECIMAL (23, 10),		--基本单位数量
                            FUSEDQTY        DECIMAL (23, 10),		--库存占用量
                            FREMAINQTY      DECIMAL (23, 10),		--余量,下一字段为Track1处理标志
                            FREMARK         CHAR(1)              
                            {1}
                            )", tableName, isDebug ? DebugColumn : "");
            DBUtils.Execute(this._context, stmt);
            return tableName;
        }

        /// <summary>
        /// 重建即时库存临时数据表
        /// </summary>
        private string ReCreateInvBalData()
        {
            string tableName = "TINVAGEBAL" + this.TaskId;
            string stmt = string.Format("IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}') DROP TABLE {0} ", tableName);
            DBUtils.Execute(this._context, stmt);
            stmt = string.Format(@"CREATE TABLE {0}(                            
                            FINVID          INT DEFAULT(0) NOT NULL,     
                            FBASEQTY        DECIMAL (23, 10),		--基本单位数量                            
                            FMATMASTERID    INT,                    --物料MasterId
                            FMATERIALID     INT,		            --物料ID
                            FSTOCKORGID     INT,		            --库存组织ID
                            FOWNERTYPEID    VARCHAR (36),		    --货主类型ID
                            FOWNERID        INT,				    --货主ID
                            FKEEPERTYPEID   VARCHAR (36),	        --保管者类别ID
                            FKEEPERID       INT,			        --保管者ID
                            FSTOCKID        INT,				    --仓库ID
                            FSTOCKLOCID     INT,		            --仓位
                            FSTOCKSTATUSID  INT,	                --库存状态
                            FAUXPROPID      INT,		            --辅助属性
                            FLOTNO          NVARCHAR(255),          --批号文本
                            FPRODUCEDATE    DATETIME,		        --生产日期
                            FEXPIRYDATE     DATETIME,		        --有效期至
                            FBOMID          INT,					--BOMID
                            FMTONO          NVARCHAR(255),          --计划跟踪号
                            FPROJECTNO      NVARCHAR(255),           --项目编号
                            FOUTDATE        DATETIME                --最新出库日期
                            )", tableName);
            DBUtils.Execute(this._context, stmt);

            // Substituted for null lot, MTO and project numbers in the inserted rows; grouping
            // uses the raw columns, so null values form their own group before substitution.
            string defaultValue = " ";
            if (this._context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                defaultValue = " ";
            }

            // FOUTDATE is not filled by this insert and stays null here.
            stmt = string.Format(@"INSERT INTO {0} (FINVID,FBASEQTY,
  FMATMASTERID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FAUXPROPID,FLOTNO,
  FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FPROJECTNO) 
SELECT ROW_NUMBER() OVER(ORDER BY FMATMASTERID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FAUXPROPID,FLOTNO,
        FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FPROJECTNO) AS FINVID, SUM(CASE WHEN FSTOCKIO = 'I' THEN FBASEQTY ELSE -1.0*FBASEQTY END) FBASEQTY,
  FMATMASTERID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FAUXPROPID,ISNULL(FLOTNO,@DefStr),
  FPRODUCEDATE,FEXPIRYDATE,FBOMID,ISNULL(FMTONO,@DefStr),ISNULL(FPROJECTNO,@DefStr)
FROM {1} GROUP BY FMATMASTERID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,
  FAUXPROPID,FLOTNO,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FPROJECTNO ", tableName, this.BillDataTable);
            DBUtils.Execute(this._context, stmt, new SqlParam("@DefStr", KDDbType.String, defaultValue));
            //创建索引
            this.CreateInvBalIndex();
            return tableName;
        }

        /// <summary>
        /// Drops a table only when its name starts with TINVAGERET and StringUtils.CharAt(name, -2)
        /// returns '_'; blank names and any other names are ignored.
        /// </summary>
        public void DropAgeTmpTable(string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return;
            }
            if (!tableName.StartsWith("TINVAGERET") || StringUtils.CharAt(tableName, -2) != '_')
            {
                return;
            }
            string stmt = string.Format("IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}') DROP TABLE {0} ", tableName);
            DBUtils.Execute(this._context, stmt);
        }

        /// <summary>
        /// 重建账龄最终结果临时数据表
        /// </summary>
        private string ReCreateAgeTable()
        {
            string tableName = "TINVAGERET" + this.TaskId + "A";
            string stmt = string.Format("IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}') DROP TABLE {0} ", tableName);
            DBUtils.Execute(this._context, stmt);
            stmt = string.Format(@"CREATE TABLE {0}(                            
                            FROWNO          INT DEFAULT(0) NOT NULL,
                            FFORMID         VARCHAR (36) ,          ---单据类型(FORMID)
                            FENTRYID        BIGINT,                    --单据分录内码
                            FBILLNO         NVARCHAR(255),          --单据编号
                            FBILLID         INT,                    --单据内码     
                            FCUSTID         INT,		            --客户ID
                            FSUPLIERID      INT,                    --供应商ID
                            FDEPTID         INT,                    --部门ID
                            FBILLDATE       DATETIME,				--单据日期
                            FMATMASTERID    INT,                    --物料MasterId
                            FMATERIALID     INT,		            --物料ID
                            FSTOCKORGID     INT,		            --库存组织ID
                            FOWNERTYPEID    VARCHAR (36),		    --货主类型ID
                            FOWNERID        INT,				    --货主ID
                            FKEEPERTYPEID   VARCHAR (36),	        --保管者类别ID
                            FKEEPERID       INT,			        --保管者ID
                            FSTOCKID        INT,				    --仓库ID
                            FSTOCKLOCID     INT,		            --仓位
                            FSTOCKSTATUSID  INT,	                --库存状态
                            FAUXPROPID      INT,		            --辅助属性
                            FLOTNO          NVARCHAR(255),          --批号文本
                            FPRODUCEDATE    DATETIME,		        --生产日期
                            FEXPIRYDATE     DATETIME,		        --有效期至
                            FBOMID          INT,					--BOMID
                            FMTONO          NVARCHAR(255),          --计划跟踪号
                            FPROJECTNO      NVARCHAR(255),          --项目编号
                            FBASEUNITID     INT,		            --基本单位ID                            
                            FBASEQTY        DECIMAL (23, 10),		--基本单位数量
                            FUNITID         INT,                    --库存主单位                            
                            FSTOREURNUM     DECIMAL (23, 10),		--库存单位换算分母
                            FSTOREURNOM     DECIMAL (23, 10),		--库存单位换算分子
                            FBASEPRICE      DECIMAL (23, 10),		--基本单位数量
                            FISINIT         CHAR(1),                --是否期初数据
                            FORDERLEVEL     INT,                     --排序序号
                            FINSTOCKDATE    DATETIME,		         --入库日期
                            FINSTOCKFORMID  VARCHAR (36) ,           --入库单类型
                            FINSTOCKBILLNO  NVARCHAR(255),          --入库单据编号
                            FDAYS           INT,                     --账龄天数
                            FENTRYNO        INT,                     --行号
                            FINVID          INT                      --即时库存ID
                            )", tableName);
            DBUtils.Execute(this._context, stmt);
            return tableName;
        }

        /// <summary>
        /// Indexes the shared detail table (no stockIO, debug or thread suffix). Each IF NOT EXISTS
        /// guard makes repeat calls leave existing indexes in place.
        /// </summary>
        private void CreateResultDetailIndex()
        {
            string tableName = "TINVAGERET" + this.TaskId;
            string indexName = "IDX_TINVAGERET" + this.TaskId + "_R";

            string stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ( FROWNO )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);

            indexName = "IDX_TINVAGERET" + this.TaskId + "_MS";
            stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ( FMATMASTERID )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);

            indexName = "IDX_TINVAGERET" + this.TaskId + "_MD";
            // FMATERIALID gets the clustered index; the other columns get nonclustered ones.
            stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE CLUSTERED INDEX {0} ON {1} ( FMATERIALID )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);

            indexName = "IDX_TINVAGERET" + this.TaskId + "_IT";
            stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ( FINSTOCKDATE )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);

            indexName = "IDX_TINVAGERET" + this.TaskId + "_OG";
            stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ( FSTOCKORGID )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);

            indexName = "IDX_TINVAGERET" + this.TaskId + "_ID";
            stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ( FINVID )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);
            return;
        }
        /// <summary>
        /// 为即时库存创建索引
        /// </summary>
        private void CreateInvBalIndex()
        {
            string indexName = "PK_TINVAGEBAL" + this.TaskId;
            string tableName = "TINVAGEBAL" + this.TaskId;
            string stmt = string.Format("EXEC P_ALTERPK '{0}', '{1}', 'FINVID', '1'", indexName, tableName);
            DBUtils.Execute(this._context, stmt);

            indexName = "IDX_TINVAGEBAL" + this.TaskId + "_MS";
            stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ( FMATMASTERID )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);

            indexName = "IDX_TINVAGEBAL" + this.TaskId + "_MT";
            stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ( FMATERIALID )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);
        }

        /// <summary>
        /// Same index set as the detail table, applied to the age table with names carrying an
        /// extra 'A' suffix so they don't collide with the detail table's index names.
        /// </summary>
        private void CreateAgeResultIndex()
        {
            string tableName = "TINVAGERET" + this.TaskId + "A";
            string indexName = "IDX_TINVAGERET" + this.TaskId + "_RA";

            string stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ( FROWNO )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);

            indexName = "IDX_TINVAGERET" + this.TaskId + "_MSA";
            stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ( FMATMASTERID )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);

            indexName = "IDX_TINVAGERET" + this.TaskId + "_MDA";
            stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE CLUSTERED INDEX {0} ON {1} ( FMATERIALID )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);

            indexName = "IDX_TINVAGERET" + this.TaskId + "_ITA";
            stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ( FINSTOCKDATE )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);

            indexName = "IDX_TINVAGERET" + this.TaskId + "_OGA";
            stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ( FSTOCKORGID )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);

            indexName = "IDX_TINVAGERET" + this.TaskId + "_IDA";
            stmt = string.Format("IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} ( FINVID )", indexName, tableName);
            DBUtils.Execute(this._context, stmt);
            return;
        }
        #endregion
    }
}
