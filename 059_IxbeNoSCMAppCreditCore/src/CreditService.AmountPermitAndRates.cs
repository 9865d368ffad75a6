/*
 * Looks up the over-limit credit allowance that a bill's organization and approver hold, records
 * each use of it with a running remaining balance, periodically folds credit usage rows into
 * summed rows, and converts amounts between currencies. GetCreditAmountPermitInfo is meant to run
 * before InsertAmountPermitDetail: it returns the chosen permit entry together with the latest
 * usage row, and the insert subtracts the new use from whichever of the two applies.
 * SumCreditDetail normally runs at most once per day; NeedSumCredit enforces this by keeping the
 * last run date in T_BAS_SYSTEMPROFILE through GetCreBasSysProfile and SetCreBasSysProfile.
 * Exchange rates are read from T_BD_RATE using the rate type set for the organization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Core.CRE;
using IxbeNo.SCM.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // IxbeNo.SCM.Contracts has a ServiceFactory too
namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService:ICreditService
    {
        #region IAmountPermitService
        /// <summary>
        /// 返回存在信用额度授信时返回授信实体，不存在返回NULL
        /// </summary>
        public AmountPermitInfo GetCreditAmountPermitInfo(Context ctx, CreditAmountPermitBillInfo billInfo,
            CreditAmountPermitReturnInfo returnInfo)
        {
            // The info object is filled only when a permit row exists; a null return, not an empty
            // object, tells callers that no permit applies.
            AmountPermitInfo amountPermitInfo = new AmountPermitInfo();
            string sql = string.Empty;
            //1、按单据的组织及对应的上级组织及审批人查找存在审批额度信息.

            sql = string.Format(@"SELECT TCC.FCREATEORGID,TCC.FNEEDINPUTPASS,TCC.FPASSWORD,TCC.FCURRENCYID,TCC.FSALT,TCCE.FENTRYID,TCCE.FSTARTYEAR,TCCE.FSTARTPERIOD,
                    TCCE.FOVERAMOUNT,TCCE.FOVERDAYS,TCCE.FOVERDUEAMOUNT,TCCE.FMONTHLYROLL
                    FROM T_CRE_CREDITSUMPERMIT TCC 
                    INNER JOIN T_CRE_CREDITSUMPERMITENTRY TCCE ON TCC.FID=TCCE.FID
                    WHERE (TCC.FCREATEORGID={0} OR (TCC.FCREATEORGID={1} AND TCC.FRANGE<>'3') OR (TCC.FCREATEORGID=1 AND TCC.FRANGE = '1'))
                    AND TCC.FUSERID={2} AND (TCCE.FSTARTYEAR<{3} OR (TCCE.FSTARTYEAR={3} AND TCCE.FSTARTPERIOD<={4}))
                    AND TCC.FDOCUMENTSTATUS='C' AND TCC.FFORBIDSTATUS='A'",
                    billInfo.BillOrgId, billInfo.ParentOrgId, returnInfo.SpecialApproveId, billInfo.BillDate.Year, billInfo.BillDate.Month);
            // Matches entries created by the bill's own organization, by its parent unless FRANGE
            // is '3', or by organization 1 when FRANGE is '1'. The permit must belong to the
            // approver and must not start after the bill's year and month. For a bill in period 5,
            // entries from any earlier year match, and so do entries in periods 1 to 5 of the same
            // year.
            DynamicObjectCollection objPermitCol =
                DBUtils.ExecuteDynamicObject(ctx, sql);
            // Callers must check for null here: no matching, approved, active permit entry means
            // no allowance at all.
            if (objPermitCol == null || objPermitCol.Count == 0)
            {
                return null;
            }
            // Builds "year/period" and parses it as a date, so several matching entries sort by
            // time rather than as text (period 11 comes after period 2). The entry with the latest
            // start wins.
            DynamicObject objPermitDetail =
                    objPermitCol.OrderByDescending(p =>
                        Convert.ToDateTime(Convert.ToString(p["FStartYear"]) + "/" + Convert.ToString(p["FStartPeriod"])))
                        .FirstOrDefault();

            //存放额度授信信息
            CreditAmountPermitDetail permitDetail = new CreditAmountPermitDetail();

            //存在额度授信数据 
            permitDetail.EntryId = Convert.ToInt64(objPermitDetail["FEntryId"]);
            permitDetail.StartYear = Convert.ToInt32(objPermitDetail["FStartYear"]);
            permitDetail.StartPeriod = Convert.ToInt32(objPermitDetail["FStartPeriod"]);
            permitDetail.PermissionOverAmount = Convert.ToDecimal(objPermitDetail["FOverAmount"]);
            permitDetail.PermissionOverDays = Convert.ToInt32(objPermitDetail["FOverDays"]);
            permitDetail.PermissionOverDueAmount = Convert.ToDecimal(objPermitDetail["FOverDueAmount"]);
            // The flag is stored as an integer: only 1 counts as true, and any other value is
            // false.
            permitDetail.IsMonthlyRoll = Convert.ToInt32(objPermitDetail["FMonthlyRoll"]) == 1 ? true : false;
            permitDetail.CreditOrgId = Convert.ToInt64(objPermitDetail["FCreateOrgId"]);
            // The password flag, FPassword and FSalt are copied as they are; no check on them
            // happens in this method.
            permitDetail.IsNeedInputMM = Convert.ToInt32(objPermitDetail["FNeedInputPass"]) == 1 ? true : false;
            permitDetail.StrJmmm = Convert.ToString(objPermitDetail["FPassword"]);
            permitDetail.CurrencyId = Convert.ToInt64(objPermitDetail["FCurrencyId"]);
            permitDetail.Salt = Convert.ToString(objPermitDetail["FSalt"]);

            amountPermitInfo.AmountPermitDetail = permitDetail;

            // InsertAmountPermitDetail reads these top-level copies, and so do the usage queries
            // below.
            amountPermitInfo.IsMonthlyRoll = permitDetail.IsMonthlyRoll;
            amountPermitInfo.PermitEntryId = permitDetail.EntryId;

            //2、读取认审额度数据使用信息是否存在:1月度滚动，存在当月数据则返回存在
            if (amountPermitInfo.IsMonthlyRoll)//月度滚动
            {
                // With monthly rolling, only usage rows in the bill's year and month count, so
                // each month starts from the full permitted amount. Without it, any usage row of
                // the entry counts.
                sql = string.Format(@"SELECT 1 FROM T_CRE_PERMITAMOUNTUSEDETAIL TCP WHERE TCP.FPERMITENTRY = {0} AND TCP.FSTARTYEAR={1} AND TCP.FSTARTPERIOD={2} ",
                   amountPermitInfo.PermitEntryId, billInfo.BillDate.Year, billInfo.BillDate.Month);
            }
            else
            {
                sql = string.Format(@"SELECT 1 FROM T_CRE_PERMITAMOUNTUSEDETAIL TCP WHERE TCP.FPERMITENTRY = {0} ",
                   amountPermitInfo.PermitEntryId);
            }

            // The scalar is the first column of the first row, which is 1 when any usage row
            // exists and the default 0 when none does.
            int count = DBUtils.ExecuteScalar<int>(ctx, sql, 0);

            amountPermitInfo.ExistsDetailData = count == 1 ? true : false;

            //3、判断授信使用明细中是否存在
            RestAmountPermitDetail existsPermitDetail;
            if (amountPermitInfo.ExistsDetailData)  //存在授信使用明细信息
            {
                //返回此授信条目的剩余额度信息 ，1月度滚动仅返回当月数据 
                if (amountPermitInfo.IsMonthlyRoll)//月度滚动
                {
                    // The usage row with the lowest spare amount is taken as the current balance.
                    // Among rows with equal balances, the one with the highest FNUMBER, which is
                    // the later sequence value, wins.
                    sql = string.Format(@"SELECT TOP 1 TCP.FNUMBER,TCP.FSTARTYEAR,TCP.FSTARTPERIOD,TCP.FPERMITENTRY,TCP.FCREATEORGID,TCP.FSPAREAMOUNT,TCP.FSPAREDUEAMOUNT,
                      TCP.FID,TCP.FBILLFORMID,TCP.FBILLNO
                      FROM T_CRE_PERMITAMOUNTUSEDETAIL TCP 
                      LEFT JOIN T_CRE_CREDITSUMPERMITENTRY TCCE ON TCP.FPERMITENTRY=TCCE.FENTRYID
                      LEFT JOIN T_CRE_CREDITSUMPERMIT TCC ON TCCE.FID=TCC.FID 
                      WHERE  TCP.FPERMITENTRY = {0}
                      AND TCP.FSTARTYEAR={1} AND TCP.FSTARTPERIOD={2} ORDER BY TCP.FSPAREAMOUNT ASC,TCP.FNUMBER DESC ",
                      amountPermitInfo.PermitEntryId, billInfo.BillDate.Year, billInfo.BillDate.Month);
                }
                else
                {
                    sql = string.Format(@"SELECT TOP 1 TCP.FNUMBER,TCP.FSTARTYEAR,TCP.FSTARTPERIOD,TCP.FPERMITENTRY,TCP.FCREATEORGID,TCP.FSPAREAMOUNT,TCP.FSPAREDUEAMOUNT,
                      TCP.FID,TCP.FBILLFORMID,TCP.FBILLNO
                      FROM T_CRE_PERMITAMOUNTUSEDETAIL TCP 
                      LEFT JOIN T_CRE_CREDITSUMPERMITENTRY TCCE ON TCP.FPERMITENTRY=TCCE.FENTRYID
                      LEFT JOIN T_CRE_CREDITSUMPERMIT TCC ON TCCE.FID=TCC.FID 
                      WHERE  TCP.FPERMITENTRY = {0} ORDER BY TCP.FSPAREAMOUNT ASC,TCP.FNUMBER DESC ",
                      amountPermitInfo.PermitEntryId);
                }
                // FirstOrDefault yields null when the query returns no rows, and the check below
                // catches that.
                objPermitDetail = DBUtils.ExecuteDynamicObject(ctx, sql).FirstOrDefault();
                if (ObjectUtils.IsNullOrEmpty(objPermitDetail))
                {
                    amountPermitInfo.RestPermitDetail = null;
                }
                else
                {
                    // RestAmount and RestDueAmount are the balances that InsertAmountPermitDetail
                    // subtracts the next use from.
                    existsPermitDetail = new RestAmountPermitDetail();
                    existsPermitDetail.BillId = Convert.ToInt64(objPermitDetail["FID"]);
                    existsPermitDetail.BillFormId = Convert.ToString(objPermitDetail["FBillFormId"]);
                    existsPermitDetail.BillNo = Convert.ToString(objPermitDetail["FBillNo"]);
                    existsPermitDetail.CreditOrgId = Convert.ToInt64(objPermitDetail["FCreateOrgId"]);
                    existsPermitDetail.OrderNumber = Convert.ToInt64(objPermitDetail["FNumber"]);
                    existsPermitDetail.PermitEntryId = Convert.ToInt64(objPermitDetail["FPermitEntry"]);
                    existsPermitDetail.RestAmount = Convert.ToDecimal(objPermitDetail["FSpareAmount"]);
                    existsPermitDetail.RestDueAmount = Convert.ToDecimal(objPermitDetail["FSpareDueAmount"]);
                    existsPermitDetail.StartYear = Convert.ToInt32(objPermitDetail["FStartYear"]);
                    existsPermitDetail.StartPeriod = Convert.ToInt32(objPermitDetail["FStartPeriod"]);


                    amountPermitInfo.RestPermitDetail = existsPermitDetail;
                }
            }
            else
            {
                // No usage has been recorded for this entry, or for this month when rolling, so
                // the entry's full permitted amounts are the starting balance.
                amountPermitInfo.RestPermitDetail = null;
                // 本月对应的额度授信使用信息没有找到，则本次审批的额度授信有效；放入审批额度信息中
            }

            return amountPermitInfo;
        }

        /// <summary>
        /// 根据额度授信信息，给数据库写入授信额度的使用记录信息
        /// </summary>
        public void InsertAmountPermitDetail(Context ctx,
            CreditAmountPermitReturnInfo returnInfo, AmountPermitInfo permitinfo, CreditAmountPermitBillInfo billInfo)
        {
            // permitinfo must come from GetCreditAmountPermitInfo; restPermitDetail is read only
            // when ExistsDetailData is true.
            RestAmountPermitDetail restPermitDetail = permitinfo.RestPermitDetail;
            CreditAmountPermitDetail permitDetail = permitinfo.AmountPermitDetail;
            // Over amounts arrive in the bill's currency. When both currency ids are positive and
            // differ, they are multiplied by the rate from the bill currency to the permit
            // currency, so balances stay in the permit currency. For example, 100 at a rate of 0.5
            // deducts 50. An id of 0 on either side skips the conversion.
            long billCyId = returnInfo.BillCurrencyId;
            long creCyId = permitDetail.CurrencyId;
            decimal overAmount = returnInfo.OverCreditAmount;
            decimal overDueAmount = returnInfo.OverDueCreditAmount;

            ///添加汇率转换
            if (billCyId > 0 && creCyId > 0 && billCyId != creCyId)
            {
                ///额度授信使用币别
                decimal exRate =
                  GetCreditExchangeRate(ctx, billInfo.BillOrgId, creCyId, billCyId);
                //相关单据金额
                overAmount = overAmount * exRate;
                overDueAmount = overDueAmount * exRate;
            }
            ///SQL语句
            IDBService fService = ServiceFactory.GetDBService(ctx);
            //取得ID,由于int可能会太小，使用int64
            long ID = fService.GetSequenceInt64(ctx, "T_CRE_PERMITAMOUNTUSEDETAIL", 1)
                .FirstOrDefault();


            // The parameter names differ from the column names: @FCREDITORGID fills FCREATEORGID,
            // @FSPECIALAPPROVEID fills FUSERID, @FBILLID fills FID, and @FRESTAMOUNT and
            // @FRESTDUEAMOUNT fill the spare columns. The column list and the VALUES list must
            // stay in the same order.
            string sql = @"
INSERT INTO T_CRE_PERMITAMOUNTUSEDETAIL
(
FNUMBER,
FSTARTYEAR, 
FSTARTPERIOD,
FPERMITENTRY,
FCREATEORGID, 
FUSERID, 
FID, 
FBILLFORMID, 
FOBJECTTYPE,  
FOBJECTID, 
FBILLDATE,  
FBILLNO,                 
FOVERCREDITAMOUNT, 
FAPPROVEAMOUNT, 
FSPAREAMOUNT,
FSPAREDUEAMOUNT,
FOVERDAYS,
FOVERDUECREDITAMOUNT, 
FISPERMITAPPROVE) 
VALUES
(
@FNUMBER,
@FSTARTYEAR, 
@FSTARTPERIOD,
@FPERMITENTRY,
@FCREDITORGID,
@FSPECIALAPPROVEID,
@FBILLID,
@FBILLFORMID,
@FOBJECTTYPE,
@FOBJECTID,
@FBILLDATE,
@FBILLNO,
@FOVERCREDITAMOUNT,
@FAPPROVEAMOUNT,
@FRESTAMOUNT,
@FRESTDUEAMOUNT,
@FOVERDAYS,
@FOVERDUECREDITAMOUNT,
@FISPERMITAPPROVE
)
";
            List<SqlParam> paramsList = new List<SqlParam>();
            // FNUMBER takes a fresh sequence value, so later usage rows get higher numbers; the
            // lookup in GetCreditAmountPermitInfo uses this to break ties.
            paramsList.Add(new SqlParam("@FNUMBER", KDDbType.Int64, ID));
            // Monthly rolling stamps the bill's own year and month, so the per-month lookup finds
            // the row. Otherwise the row copies the start period of the previous balance row, or
            // of the entry when there is none, so every row of a non-rolling entry keeps the
            // entry's start period.
            if (permitinfo.IsMonthlyRoll)//月度滚动
            {
                paramsList.Add(new SqlParam("@FSTARTYEAR", KDDbType.Int32, billInfo.BillDate.Year));
                paramsList.Add(new SqlParam("@FSTARTPERIOD", KDDbType.Int32, billInfo.BillDate.Month));
            }
            else
            {
                paramsList.Add(new SqlParam("@FSTARTYEAR", KDDbType.Int32,
                    permitinfo.ExistsDetailData ? restPermitDetail.StartYear : permitDetail.StartYear));
                paramsList.Add(new SqlParam("@FSTARTPERIOD", KDDbType.Int32,
                    permitinfo.ExistsDetailData ? restPermitDetail.StartPeriod : permitDetail.StartPeriod));
            }
            paramsList.Add(new SqlParam("@FPERMITENTRY", KDDbType.Int64, permitDetail.EntryId));
            paramsList.Add(new SqlParam("@FCREDITORGID", KDDbType.Int64, permitDetail.CreditOrgId));
            paramsList.Add(new SqlParam("@FSPECIALAPPROVEID", KDDbType.Int64, returnInfo.SpecialApproveId));
            paramsList.Add(new SqlParam("@FBILLID", KDDbType.Int64, billInfo.BillId));
            paramsList.Add(new SqlParam("@FBILLFORMID", KDDbType.String, billInfo.BillFormId));
            paramsList.Add(new SqlParam("@FOBJECTTYPE", KDDbType.String, billInfo.ObjectType));
            paramsList.Add(new SqlParam("@FOBJECTID", KDDbType.Int64, billInfo.ObjectId));
            paramsList.Add(new SqlParam("@FBILLDATE", KDDbType.DateTime, billInfo.BillDate));
            paramsList.Add(new SqlParam("@FBILLNO", KDDbType.String, billInfo.BillNo));
            paramsList.Add(new SqlParam("@FOVERCREDITAMOUNT", KDDbType.Decimal, overAmount));
            // The approved amount recorded here is the same converted over amount.
            paramsList.Add(new SqlParam("@FAPPROVEAMOUNT", KDDbType.Decimal, overAmount));
            // The new balance is the prior balance minus this use. For example, a permit of 1000
            // with no usage writes 1000 - 300 = 700; a later use of 200 then reads 700 and writes
            // 500. Nothing stops the value from going below zero.
            paramsList.Add(new SqlParam("@FRESTAMOUNT", KDDbType.Decimal,
                (permitinfo.ExistsDetailData ? restPermitDetail.RestAmount : permitDetail.PermissionOverAmount) - overAmount));
            paramsList.Add(new SqlParam("@FRESTDUEAMOUNT", KDDbType.Decimal,
                (permitinfo.ExistsDetailData ? restPermitDetail.RestDueAmount : permitDetail.PermissionOverDueAmount) - overDueAmount));
            paramsList.Add(new SqlParam("@FOVERDAYS", KDDbType.Int32, returnInfo.OverDays));
            paramsList.Add(new SqlParam("@FOVERDUECREDITAMOUNT", KDDbType.Decimal, overDueAmount));
            // Each row written by this method carries "1" in FISPERMITAPPROVE.
            paramsList.Add(new SqlParam("@FISPERMITAPPROVE", KDDbType.String, "1"));

            //执行
            DBUtils.Execute(ctx, sql, paramsList);
        }
        #endregion

        #region 额度授信
        /// <summary>
        /// 根据已经设置的额度授信单据状态判断是否是额度授信的单据
        /// </summary>
        public bool IsCreditBillByTable(Context ctx, string formId)
        {
            // Only the table name is formatted into the text; the form id is passed as a
            // parameter, and null becomes an empty string. The result is true when at least one
            // configured row matches.
            string strSql = string.Format(@"SELECT 1 FROM {0} WHERE FBillFormId = @FormId", "T_CRE_CREDITBILLSET");
            SqlParam formIdParam = new SqlParam("@FormId", KDDbType.String, formId ?? string.Empty);
            int count = DBUtils.ExecuteScalar<int>(ctx, strSql, 0, formIdParam);
            if (count == 0)
                return false;
            else
                return true;
        }
        #endregion

        /// <summary>
        /// Replaces the current rows of T_CRE_CREDITUSEDETAIL with one summed row per combination
        /// of organization, object, currency, scope, archive entry, customer and department, and
        /// keeps the original rows in T_CRE_USEDETAILBAK.
        /// </summary>
        public void SumCreditDetail(Context ctx, string sumType)
        {
            #region 判断是否应该进行汇总
            List<string> sqllist = new List<string>();
            // Any sumType except "RECAL" (case ignored) goes through the once-a-day gate. "RECAL"
            // skips the gate, and the summed rows are then stamped "SUM-RECAL".
            if (!StringUtils.EqualsIgnoreCase(sumType, "RECAL"))
            {
                bool need = NeedSumCredit(ctx);
                if (!need)
                {
                    return;
                }
            }
            else
            {
                sumType = "SUM-RECAL";
            }

            // The system time from ITimeService becomes FDATETIME on every summed row.
            ITimeService timeService = ServiceHelper.GetService<ITimeService>();
            DateTime dt = timeService.GetSystemDateTime(ctx);

            #endregion

            // The session scope holds the temporary table created just below; it is dropped after
            // the transaction ends.
            using (var session = new SessionScope())
            {
                #region 建立临时表，复制当前详情数据做为正常增量
                string tmpcurtablename = CreditUtils.CreateReCalDetailTempTable(ctx);

                string dtstr = DateTimeFormatUtils.ToKSQlFormat(dt);

                // All statements run in one batch inside one transaction. If Complete is not
                // reached, disposing the scope rolls the work back, so detail rows are not deleted
                // without their sums and backups.
                using (KDTransactionScope ts = new KDTransactionScope(TransactionScopeOption.Required))
                {
                    string sql;
                    // 1、把当前数据insert到临时表
                    sql = string.Format(@"INSERT INTO {0} (FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,FCREDITAMOUNT,FDATETIME,FTYPE,FFORMID,FBILLID)
SELECT FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,FCREDITAMOUNT,FDATETIME,FTYPE,FFORMID,FBILLID
FROM T_CRE_CREDITUSEDETAIL
", tmpcurtablename);
                    // The temporary table is a snapshot. The delete below removes only the FROWIDs
                    // copied into it, so rows added after the copy stay unsummed until the next
                    // run.
                    sqllist.Add(sql);

                    sql = string.Format("DELETE T_CRE_CREDITUSEDETAIL WHERE FROWID IN (SELECT FROWID FROM {0})", tmpcurtablename);
                    sqllist.Add(sql);

                    #region 2、汇总临时表 Insert
                    // Amounts are summed per group, and groups that net to zero get no row. For
                    // example, +500 and -500 for the same key leave nothing, while +500 and -200
                    // leave one row of 300. FFORMID and FBILLID are not carried into the summed
                    // rows.
                    sql = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL (FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,FCREDITAMOUNT,FTYPE,FDATETIME)
SELECT NEWID(),FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,SUM(FCREDITAMOUNT) AS FSUMCREDITAMOUNT,'{0}' ,{1}
FROM {2}
GROUP BY FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID
HAVING SUM(FCREDITAMOUNT) <> 0
", EscapeSqlValue(sumType), dtstr, tmpcurtablename);
                    sqllist.Add(sql);


                    #endregion


                    #region 3、把使用详情的当前增量转到备份表，当前增量因为已经汇总，直接干掉

                    // Every snapshot row is copied to the backup table under a new FBAKID, so the
                    // amounts that were summed can still be traced.
                    sql = string.Format(@"INSERT INTO T_CRE_USEDETAILBAK (FBAKID,FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,FCREDITAMOUNT,FDATETIME,FTYPE,FFORMID,FBILLID)
SELECT NEWID(),FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,FCREDITAMOUNT,FDATETIME,FTYPE,FFORMID,FBILLID
FROM {0} ", tmpcurtablename);
                    sqllist.Add(sql);

                    DBUtils.ExecuteBatch(ctx, sqllist, 100);
                    ts.Complete();
                }
                #endregion
                // The table is dropped whether or not the transaction was completed.
                DBUtils.DropSessionTemplateTable(ctx, tmpcurtablename);
                #endregion
            }
        }

        /// <summary>
        /// Returns false when the stored CRESUMDATE equals today's yyyy-MM-dd. Otherwise it saves
        /// today's date first and then returns true. Calling it therefore marks the day as done,
        /// and only the first caller each day gets true.
        /// </summary>
        public bool NeedSumCredit(Context ctx)
        {
            ITimeService timeService = ServiceHelper.GetService<ITimeService>();
            DateTime dt = timeService.GetSystemDateTime(ctx);
            string key = "CRESUMDATE";
            string value = GetCreBasSysProfile(ctx, key);
            string today = dt.ToString("yyyy-MM-dd");
            if (StringUtils.EqualsIgnoreCase(value, today))
            {
                return false;
            }

            SetCreBasSysProfile(ctx, key, today);
            return true;
        }

        /// <summary>
        /// Reads the profile value for the key under category 'CRE'; when no row exists, the given
        /// default is returned.
        /// </summary>
        public string GetCreBasSysProfile(Context ctx, string key)
        {
            string strSql = "SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = 'CRE' AND FKEY = @Key";
            SqlParam keyParam = new SqlParam("@Key", KDDbType.String, key ?? string.Empty);

            return DBUtils.ExecuteScalar<string>(ctx, strSql, "", keyParam);
        }

        /// <summary>
        /// Replaces the value by deleting and then inserting in one batch, so each key keeps a
        /// single row. Quotes are doubled because the values are formatted into the SQL text.
        /// </summary>
        public void SetCreBasSysProfile(Context ctx, string key, string val)
        {
            List<string> sqllist = new List<string>();
            string strSql = string.Format("DELETE T_BAS_SYSTEMPROFILE WHERE FCATEGORY = 'CRE' AND FKEY = '{0}'", EscapeSqlValue(key));
            sqllist.Add(strSql);

            strSql = string.Format(@"INSERT INTO T_BAS_SYSTEMPROFILE(FCATEGORY,FORGID,FACCOUNTBOOKID,FKEY,FVALUE,FACCTPOLICYID,FACCTSYSTEMID)
        VALUES ('CRE',0,0,'{0}','{1}',0,0)", EscapeSqlValue(key), EscapeSqlValue(val));
            sqllist.Add(strSql);
            DBUtils.ExecuteBatch(ctx, sqllist, 100);
        }

        /// <summary>
        /// Doubles single quotes so the value stays one string literal inside the statement; null
        /// passes through unchanged.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 取汇率
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="accMainOrgId">核算组织</param>
        /// <param name="tocyId">额度授信币别</param>
        /// <param name="fromcyId">单据币别</param>
        /// <returns>返回tocyId和fromcyId的汇率</returns>
        public decimal GetCreditExchangeRate(Context ctx, long accMainOrgId, long tocyId, long fromcyId)
        {
            //币别相同
            if (tocyId == fromcyId)
            {
                // Equal currencies need no lookup.
                return 1;
            }

            #region 取得当前汇率
            // Uses the organization's rate type, and falls back to rate type id 1 when the
            // organization has no row.
            string sql = @"select FRATETYPEID from v_org_orgratetype where forgid= @OrgId";
            SqlParam param1 = new SqlParam("@OrgId", KDDbType.Int64, accMainOrgId);
            int rateTypeId = DBUtils.ExecuteScalar<int>(ctx, sql, 1, param1);

            #region 直接查找
            // Direct lookup: a rate stored from the bill currency to the permit currency whose
            // validity range contains today's date. The row with the latest begin date wins.
            sql = @"SELECT top 1 T1.FEXCHANGERATE FROM T_BD_RATE T1 WHERE FCYFORID = @cyId AND T1.FCYTOID = @toId AND T1.FRATETYPEID = @rateTypeId
	 AND FBEGDATE<=@curDate AND FENDDATE >=@curDate1 ORDER BY FBEGDATE desc";
            ITimeService timeService = ServiceHelper.GetService<ITimeService>();
            DateTime nowDateTime = timeService.GetSystemDateTime(ctx);
            var curDate = nowDateTime.Date;
            SqlParam[] paramList2 = new[] {
                new SqlParam("@cyId", KDDbType.Int64, fromcyId)
                ,new SqlParam("@toId", KDDbType.Int64,tocyId)
                ,new SqlParam("@curDate", KDDbType.Date,curDate)
                ,new SqlParam("@curDate1", KDDbType.Date, curDate)
                ,new SqlParam("@rateTypeId", KDDbType.Int64, rateTypeId)
               };
            decimal rate = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramList2);
            #endregion

            #region 间接查找
            // A result of 0 means no direct rate was found. The lookup then searches for a row
            // stored in the opposite direction and uses its FREVERSEEXRATE column, so a single row
            // serves both directions.
            if (rate == 0)
            {
                sql = @"SELECT top 1 T1.FREVERSEEXRATE FROM T_BD_RATE T1 WHERE FCYFORID = @cyId AND T1.FCYTOID = @toId AND T1.FRATETYPEID = @rateTypeId
	 AND FBEGDATE<=@curDate AND FENDDATE >=@curDate1 ORDER BY FBEGDATE desc";
                SqlParam[] paramList3 = new[] {
                new SqlParam("@cyId", KDDbType.Int64, tocyId),
                new SqlParam("@toId", KDDbType.Int64, fromcyId),
                new SqlParam("@curDate", KDDbType.Date, curDate),
                new SqlParam("@curDate1", KDDbType.Date, curDate),
                new SqlParam("@rateTypeId", KDDbType.Int64, rateTypeId)};
                rate = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramList3);
            }
            #endregion
            // When neither lookup finds a nonzero rate, a KDException is thrown instead of
            // converting at 0.
            if (rate != 0)
            {
                return rate;
            }
            #endregion

            throw new KDException("", ResManager.LoadKDString("在信用处理过程中发现信用档案的币别和单据的币别没有对应的换算汇率，请检查汇率体系数据"
                                                , "004114030008390",
                                                SubSystemType.SCM));
        }

        /// <summary>
        /// Loads every rate for the organization's rate types from v_cre_newrate and picks the
        /// match in memory. The dictionary is local to the call, so nothing is kept between calls.
        /// </summary>
        public decimal GetCreditExchangeRate_Old(Context ctx, long accMainOrgId, long tocyId, long fromcyId)
        {
            //币别相同
            if (tocyId == fromcyId)
            {
                return 1;
            }

            var exchageTableCache = new Dictionary<long, DynamicObjectCollection>();
            DynamicObjectCollection exchangeRateTabel = null;

            ITimeService timeService = ServiceHelper.GetService<ITimeService>();
            DateTime nowDateTime = timeService.GetSystemDateTime(ctx);
            exchangeRateTabel = GetMainAcctBookForOrgBatchExchange(ctx, accMainOrgId,
                   nowDateTime);

            exchageTableCache.Add(accMainOrgId, exchangeRateTabel);

            return GetRateFromExchangeTable(exchangeRateTabel, tocyId, fromcyId);
        }

        private decimal GetRateFromExchangeTable(DynamicObjectCollection exchangeRateTabel, long tocyId, long fromcyId)
        {
            //币别相同
            if (tocyId == fromcyId)
            {
                return 1;
            }

            // The direct row's fexchangerate is used first. Otherwise the reverse row's rate is
            // inverted, so a stored rate of 8 gives 0.125. If neither row exists, an exception is
            // thrown.
            DynamicObject exchangeRateObj =
               (from p in exchangeRateTabel where Convert.ToInt64(p["fcyforid"]) == fromcyId && Convert.ToInt64(p["fcytoid"]) == tocyId select p)
                   .FirstOrDefault();
            if (exchangeRateObj != null)
            {
                return Convert.ToDecimal(exchangeRateObj["fexchangerate"]);
            }

            DynamicObject revertExchangeRateObj =
                (from p in exchangeRateTabel where Convert.ToInt64(p["fcyforid"]) == tocyId && Convert.ToInt64(p["fcytoid"]) == fromcyId select p)
                    .FirstOrDefault();
            if (revertExchangeRateObj != null)
            {
                return 1 / Convert.ToDecimal(revertExchangeRateObj["fexchangerate"]);
            }

            throw new KDException("", ResManager.LoadKDString("在信用处理过程中发现信用档案的币别和单据的币别没有对应的换算汇率，请检查汇率体系数据"
                                                , "004114030008390",
                                                SubSystemType.SCM));
        }

        ///批量取汇率
        private DynamicObjectCollection GetMainAcctBookForOrgBatchExchange(Context ctx, long accountOrgID,
             DateTime dt)
        {
            ///查出可以会用到的币别汇率
            string sql = @"select b.* from v_org_orgratetype a
       inner join v_cre_newrate b on a.FRATETYPEID=b.FRATETYPEID
        where a.forgid= @OrgId
       ";
            // The query filters only by organization through its rate types and applies no date
            // condition of its own.
            SqlParam param1 = new SqlParam("@OrgId", KDDbType.Int64, accountOrgID);
            return DBUtils.ExecuteDynamicObject(ctx, sql,
                parameters: param1);
        }

    }
}
