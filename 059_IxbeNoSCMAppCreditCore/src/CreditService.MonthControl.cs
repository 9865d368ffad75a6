/*
 * Builds and reads monthly credit-control rows in T_CRE_MONTHCONTROL, one per organization,
 * customer archive entry, year and month. GetCustMonthControlData resolves the period dates and
 * loads audited customer credit archive entries into a session temp table. It then applies dated
 * detail amounts and temporary credit, and calls NewGetCurrenceArReceive to collect open
 * receivable amounts into a second temp table. TransferCreditMonthCtrlCurrencyAmount converts
 * those amounts into each archive's currency, and the month's rows are then replaced and returned.
 * The other methods are single queries or statements: name, archive and year lookups, plus a
 * single-row insert and update that callers drive with their own MonthControl values.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Core.CRE;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Resource;
using IxbeNo.Core.SCM.CRE;
using System.Text;
using Kingdee.BOS.Core;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用管理服务实现类
    /// </summary>
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// 获取客户名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="custID"></param>
        /// <returns></returns>
        public List<string> getCustName(Context ctx, List<long> custID)
        {
            // The ids are formatted directly into the IN clause, so ids 5 and 7 give "IN (5,7)";
            // the list is expected to hold at least one id.
            string CustIds = String.Join(",", custID);
            string sql = string.Format(@"SELECT FNAME,FCUSTID FROM T_BD_CUSTOMER_L WHERE FCUSTID in ({0})", CustIds);
            DynamicObjectCollection result = DBUtils.ExecuteDynamicObject(ctx, sql);
            List<string> custName = new List<string>();
            // Only FNAME is kept, one name per returned row in the order the database returns
            // them, so names cannot be paired back to ids by position.
            foreach (DynamicObject item in result)
            {
                custName.Add(item["FNAME"].ToString());
            }
            return custName;

        }

        /// <summary>
        /// 判断该月份是否计算过科目余额表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgID"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public DynamicObjectCollection isCalculateOfMonthControl(Context ctx, long orgID, string year, string month)
        {
            // The organization id is formatted into the text, while year and month are bound as
            // string parameters; a null year or month is sent as an empty string. Callers can test
            // the returned collection's count to see whether the month already has rows.
            string sql = string.Format(@"SELECT * FROM T_CRE_MONTHCONTROL WHERE FORGID={0} AND FYEAR=@FYEAR AND FMONTH=@FMONTH",
                orgID);
            List<SqlParam> list = new List<SqlParam>();
            list.Add(new SqlParam("@FYEAR", KDDbType.String, year ?? string.Empty));
            list.Add(new SqlParam("@FMONTH", KDDbType.String, month ?? string.Empty));

            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, list.ToArray());

        }
        /// <summary>
        /// 判断该月份是否计算过科目余额表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgID"></param>
        /// <param name="custId"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="fid"></param>
        /// <returns></returns>
        public DynamicObjectCollection isCalculateByCustID(Context ctx, long orgID, long custId, string year, string month, string fid)
        {
            // Narrows the same lookup to one customer and one month-control FID, all string values
            // being bound and null ones sent as empty strings.
            string sql = string.Format(@"SELECT * FROM T_CRE_MONTHCONTROL WHERE FORGID={0} AND FOBJECTID={1}  AND FYEAR=@FYEAR AND FMONTH=@FMONTH AND FID=@FID",
                orgID, custId);
            List<SqlParam> list = new List<SqlParam>();
            list.Add(new SqlParam("@FYEAR", KDDbType.String, year ?? string.Empty));
            list.Add(new SqlParam("@FMONTH", KDDbType.String, month ?? string.Empty));
            list.Add(new SqlParam("@FID", KDDbType.String, fid ?? string.Empty));

            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, list.ToArray());

        }

        /// <summary>
        /// 修改月份报表的值
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="monthControl"></param>
        public void UpdateMonthControl(Context txt, MonthControl monthControl)
        {
            // Rows are matched by FID alone, and only the two amounts, the temporary amount and
            // the over-limit flag change; organization, customer, year and month stay as stored.
            string sql = @"UPDATE T_CRE_MONTHCONTROL SET FCREIDTAMOUNT=@FCREIDTAMOUNT,FARRECEIVABLE=@FARRECEIVABLE,
FTMPCREIDTAMOUNT=@FTMPCREIDTAMOUNT,FOVERPROOF=@FOVERPROOF WHERE FID=@FID";
            List<SqlParam> list = new List<SqlParam>();
            list.Add(new SqlParam("@FCREIDTAMOUNT", KDDbType.Decimal, monthControl.creditAmount));
            list.Add(new SqlParam("@FARRECEIVABLE", KDDbType.Decimal, monthControl.arReceivable));
            list.Add(new SqlParam("@FTMPCREIDTAMOUNT", KDDbType.Decimal, monthControl.tmpCreditAmount));
            list.Add(new SqlParam("@FOVERPROOF", KDDbType.String, monthControl.overProof));
            list.Add(new SqlParam("@FID", KDDbType.String, monthControl.fid));
            DBUtils.Execute(txt, sql, list);

        }
        /// <summary>
        /// 根据客户及月份信息插入新数据
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="monthControl"></param>
        public void insertMonthControl(Context txt, MonthControl monthControl)
        {
            // The caller supplies FID, year and month; FARCHIVEENTRYID, FCTRLSCOPE and FOBJECTTYPE
            // are not in the column list, unlike the rows GetCustMonthControlData writes.
            string sql = @"
INSERT INTO T_CRE_MONTHCONTROL
(
FORGID,
FOBJECTID, 
FCREDITSTATUS,
FCURRENCYID, 
FCREIDTAMOUNT, 
FARRECEIVABLE, 
FTMPCREIDTAMOUNT, 
FOVERPROOF,
FID,  
FYEAR, 
FMONTH) 
VALUES
(
@FORGID,
@FOBJECTID, 
@FCREDITSTATUS,
@FCURRENCYID,
@FCREIDTAMOUNT,
@FARRECEIVABLE,
@FTMPCREIDTAMOUNT,
@FOVERPROOF,
@FID,
@FYEAR,
@FMONTH
)
";
            List<SqlParam> list = new List<SqlParam>();
            list.Add(new SqlParam("@FORGID", KDDbType.Int64, monthControl.orgID));
            list.Add(new SqlParam("@FOBJECTID", KDDbType.Int64, monthControl.objectID));
            list.Add(new SqlParam("@FCREDITSTATUS", KDDbType.String, monthControl.creditStatus));
            list.Add(new SqlParam("@FCURRENCYID", KDDbType.Int64, monthControl.currencyId));
            list.Add(new SqlParam("@FCREIDTAMOUNT", KDDbType.Decimal, monthControl.creditAmount));
            list.Add(new SqlParam("@FARRECEIVABLE", KDDbType.Decimal, monthControl.arReceivable));
            list.Add(new SqlParam("@FTMPCREIDTAMOUNT", KDDbType.Decimal, monthControl.tmpCreditAmount));
            list.Add(new SqlParam("@FOVERPROOF", KDDbType.String, monthControl.overProof));
            list.Add(new SqlParam("@FID", KDDbType.String, monthControl.fid));
            list.Add(new SqlParam("@FYEAR", KDDbType.String, monthControl.year));
            list.Add(new SqlParam("@FMONTH", KDDbType.String, monthControl.month));
            DBUtils.Execute(txt, sql, list);

        }

        /// <summary>
        /// Returns temporary credit archive lines for the given customers in one organization,
        /// restricted to FCTRLSCOPE '3', FOBJECTTYPE 'BD_Customer' and the literal audit, document
        /// and forbid status codes in the WHERE clause.
        /// </summary>
        public Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection getTmpArchieves(Context txt, List<Int64> custId, Int64 orgID)
        {
            // Duplicates are removed so the cardinality hint matches the id count: ids 5, 5 and 7
            // become 5 and 7, and the hint becomes "cardinality(ss 2)".
            List<long> datas = custId.Distinct().ToList();
            List<SqlParam> list = new List<SqlParam>();
            int ccunt = datas.Count;

            // The ids reach SQL as one table-typed parameter split by fn_StrSplit, and the hint
            // tells the optimizer how many rows that split yields.
            string temp = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", ccunt.ToString());

            string sql = string.Format(@"SELECT A.FORGID,B.FOBJECTID,B.FCREDITAMOUNT,B.FEFFECTIVEDATE,B.FROWINVALIDDATE 
FROM T_CRE_TMPCUSTARCHIVES A
	INNER JOIN T_CRE_TMPCUSTARCHIVESENTRY B ON A.FID=B.FID
    INNER JOIN {0} C ON B.FOBJECTID=C.FID 
WHERE A.FORGID=@FORGID AND A.FOBJECTTYPE = 'BD_Customer' AND A.FCTRLSCOPE = '3' AND b.FROWAUDITSTATUS = 'A'  AND a.FDOCUMENTSTATUS ='C' AND a.FFORBIDSTATUS = 'A'  ", temp);

            list.Add(new SqlParam("@FORGID", KDDbType.Int64, orgID));
            list.Add(new SqlParam("@FID", KDDbType.udt_inttable, datas.ToArray()));
            return DBUtils.ExecuteDynamicObject(txt, sql, null, null, CommandType.Text, list.ToArray());
        }

        /// <summary>
        /// 获取客户月份报表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        public DynamicObjectCollection GetCustMonthControlData(Context ctx, long orgId, int year, int month)
        {
            string sql;

            // Finds the accounting calendar of the default accounting policy in the default
            // accounting system that includes this organization.
            sql = $@"SELECT T4.FACCTCALENDARID
FROM T_ORG_ACCOUNTSYSTEM T1
JOIN T_ORG_ACCTSYSENTRY T2 ON T1.FACCTSYSTEMID = T2.FACCTSYSTEMID
JOIN T_ORG_ACCTSYSDETAIL T3 ON T2.FENTRYID = T3.FENTRYID
JOIN T_FA_ACCTPOLICY T4 ON T2.FDEFACCTPOLICY = T4.FACCTPOLICYID
WHERE T3.FSUBORGID = {orgId} AND T1.FISDEFAULT = '1' ";
            // ExecuteScalar returns the 0 default when no row is found, so 0 means no calendar was
            // resolved.
            long aId = DBUtils.ExecuteScalar<long>(ctx, sql, 0L, null);

            // With a resolved calendar the period comes from that calendar; otherwise the lookup
            // ignores the calendar, and FirstOrDefault takes whichever matching period row comes
            // back first.
            if (aId > 0)
            {
                sql = $@"SELECT FPERIODSTARTDATE,FPERIODENDDATE
        FROM T_BD_ACCOUNTPERIOD WHERE  FID={aId}  AND FYEAR = {year} AND FPERIOD ={month} ";

            }
            else
            {
                sql = $@"SELECT FPERIODSTARTDATE,FPERIODENDDATE
        FROM T_BD_ACCOUNTPERIOD WHERE FYEAR = {year} AND FPERIOD ={month} ";
            }

            DynamicObject ad = DBUtils.ExecuteDynamicObject(ctx, sql).FirstOrDefault();
            // The fallback period is the calendar month: its first day at midnight through the end
            // of its last day, so month 2 of a leap year ends at the end of day 29.
            DateTime periodBeginDate = Convert.ToDateTime($"{Convert.ToInt32(year)}-{Convert.ToInt32(month)}-01 00:00:00");
            DateTime periodEndDate = DateTimeFormatUtils.EndDateTimeOfDay(periodBeginDate.AddMonths(1).AddDays(-1));
            // A period row found above overrides the calendar-month fallback, and its end date is
            // pushed to the end of that day.
            if (!ObjectUtils.IsNullOrEmpty(ad))
            {
                periodBeginDate = Convert.ToDateTime(ad["FPERIODSTARTDATE"]);
                periodEndDate = DateTimeFormatUtils.EndDateTimeOfDay(Convert.ToDateTime(ad["FPERIODENDDATE"]));
            }

            // Both temp tables are session tables, so every statement down to the drops runs
            // inside this scope on the same session.
            using (SessionScope sessionScope = new SessionScope())
            {
                string creditArchivesTable = CreditUtils.CreateCreMonthCtrlArchiveTempTable(ctx);
                string creditARTmpTable = CreditUtils.CreateCreMonthCtrlARDataTempTable(ctx);

                // Loads customer archive entries of this organization whose FAUDITSTATUS is 'A'
                // and that have no department, salesman or sales group. FINVALIDDATE comes from
                // the archive header.
                sql = $@"INSERT INTO {creditArchivesTable}(FARCHIVEENTRYID,FORGID,FOBJECTTYPE,FCTRLSCOPE,FOBJECTID,FCREDITSTATUS,
    FCURRENCYID,FCREDITAMOUNT,FEFFECTIVEDATE,FINVALIDDATE,FISCHECKDATE)
SELECT b.FENTRYID,a.FORGID,a.FOBJECTTYPE,a.FCTRLSCOPE, b.FOBJECTID,b.FCREDITSTATUS,
    b.FCURRENCYID,b.FCREDITAMOUNT,b.FEFFECTIVEDATE,a.FINVALIDDATE,a.FISCHECKDATE
FROM T_CRE_CUSTARCHIVES a 
JOIN T_CRE_CUSTARCHIVESENTRY b ON a.FID = b.FID
WHERE  a.FORGID={orgId} AND a.FAUDITSTATUS='A' AND a.FOBJECTTYPE='BD_Customer'  
    AND  a.FDEPTID = 0 AND a.FSALERID = 0 AND a.FSALEGROUPID = 0 ";
                DBUtils.Execute(ctx, sql);
                // For entries with FISCHECKDATE '1', picks the detail row overlapping the period
                // (effective by period end, still valid at period start) with the latest effective
                // date. If details effective on the 1st and the 15th both overlap, the 15th wins
                // and replaces the entry's amount and dates.
                sql = $@"MERGE INTO {creditArchivesTable} LT USING (
SELECT FENTRYID,FSUBCREDITAMOUNT,FSUBEFFECTIVEDATE,FSUBINVALIDDATE
FROM (
	SELECT FENTRYID,FSUBCREDITAMOUNT,FSUBEFFECTIVEDATE,FSUBINVALIDDATE ,ROW_NUMBER() OVER(PARTITION BY T.FENTRYID ORDER BY T.FSUBEFFECTIVEDATE DESC) AS FROW
	FROM T_CRE_CUSTARCHIVESDETAIL T
	WHERE FSUBEFFECTIVEDATE<={DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(periodEndDate))} AND FSUBINVALIDDATE >= {DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(periodBeginDate))}
    ) TT
WHERE TT.FROW = 1
) LD ON (LT.FARCHIVEENTRYID = LD.FENTRYID AND LT.FISCHECKDATE='1')
WHEN MATCHED THEN UPDATE SET LT.FCREDITAMOUNT = LD.FSUBCREDITAMOUNT,LT.FEFFECTIVEDATE=LD.FSUBEFFECTIVEDATE,LT.FINVALIDDATE = LD.FSUBINVALIDDATE";
                DBUtils.Execute(ctx, sql);


                // Sums temporary credit lines per source archive entry that are effective by the
                // period end and still valid at the period end. Lines that lapse earlier in the
                // period are excluded, and entries without such lines keep their FTMPCREDITAMOUNT
                // unchanged.
                sql = $@"MERGE INTO {creditArchivesTable} LT USING (
SELECT B.FSRCENTRYID,SUM(B.FCREDITAMOUNT) AS FCREDITAMOUNT 
FROM T_CRE_TMPCUSTARCHIVESENTRY B
JOIN T_CRE_TMPCUSTARCHIVES A ON B.FID = A.FID
WHERE B.FEFFECTIVEDATE <= {DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(periodEndDate))} AND B.FROWINVALIDDATE >= {DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(periodEndDate))} and B.FROWAUDITSTATUS = 'A' AND A.FFORBIDSTATUS = 'A'
GROUP BY B.FSRCENTRYID
)  LD ON (LT.FARCHIVEENTRYID = LD.FSRCENTRYID )
WHEN MATCHED THEN UPDATE SET LT.FTMPCREDITAMOUNT = LD.FCREDITAMOUNT ";
                DBUtils.Execute(ctx, sql);


                // Must run after the archive table is complete, since the receivable query joins
                // on it; this step fills the AR temp table and converts its currencies.
                this.NewGetCurrenceArReceive(ctx, creditArchivesTable, creditARTmpTable, periodBeginDate, periodEndDate);

                // Clearing the month first makes a rerun replace earlier rows. A missing exchange
                // rate throws inside the previous call, before this delete, so old rows stay in
                // that case.
                sql = $@"DELETE T_CRE_MONTHCONTROL WHERE FORGID = {orgId} AND FYEAR={year} AND FMONTh = {month}";
                DBUtils.Execute(ctx, sql);

                // The inner join keeps only entries that have receivable rows, and FDESTAMOUNTFOR
                // is summed across bill currencies. FOVERPROOF is '0' when credit plus temporary
                // credit minus receivable is positive, else '1': with 1000 and 200 against 1100
                // the result 100 gives '0', while 1300 gives -100 and '1', and an exact match also
                // gives '1'.
                sql = $@"INSERT INTO T_CRE_MONTHCONTROL(FID,FARCHIVEENTRYID,FORGID,FCTRLSCOPE,FOBJECTTYPE,FOBJECTID,FCREDITSTATUS,FCURRENCYID,FCREIDTAMOUNT,FTMPCREIDTAMOUNT,FARRECEIVABLE,FOVERPROOF,FYEAR,FMONTH)
SELECT NEWID(),T1.FARCHIVEENTRYID,T1.FORGID,T1.FCTRLSCOPE,T1.FOBJECTTYPE,T1.FOBJECTID,T1.FCREDITSTATUS,T1.FCURRENCYID,T1.FCREDITAMOUNT,T1.FTMPCREDITAMOUNT,T2.FDESTAMOUNTFOR,
	CASE WHEN T1.FCREDITAMOUNT + T1.FTMPCREDITAMOUNT - T2.FDESTAMOUNTFOR >0 THEN '0' ELSE '1' END AS FOVERPROOF ,{year},{month}
FROM {creditArchivesTable} T1
JOIN (SELECT FARCHIVEENTRYID,SUM(FDESTAMOUNTFOR) AS FDESTAMOUNTFOR FROM {creditARTmpTable} GROUP BY FARCHIVEENTRYID) T2 ON T1.FARCHIVEENTRYID = T2.FARCHIVEENTRYID ";
                DBUtils.Execute(ctx, sql);
                // Re-reads the rows just written, including the generated FID values, and these
                // become the return value.
                sql = $@"SELECT FID,FARCHIVEENTRYID,FORGID,FCTRLSCOPE,FOBJECTTYPE,FOBJECTID,FCREDITSTATUS,FCURRENCYID,FCREIDTAMOUNT,FTMPCREIDTAMOUNT,FARRECEIVABLE,FOVERPROOF,FYEAR,FMONTH
FROM T_CRE_MONTHCONTROL WHERE FORGID = {orgId} AND FYEAR={year} AND FMONTH = {month}";

                DynamicObjectCollection datas = DBUtils.ExecuteDynamicObject(ctx, sql);
                
                DBUtils.DropSessionTemplateTable(ctx, creditArchivesTable);
                DBUtils.DropSessionTemplateTable(ctx, creditARTmpTable);

                return datas;

            }

        }

        public  void NewGetCurrenceArReceive(Context ctx, string tmpArchivesTable, string ardataTmpTable, DateTime periodBeginDate, DateTime periodEndDate) {


            List<Dictionary<string, object>> utilData = new List<Dictionary<string, object>>();
            IMetaDataService service = ServiceHelper.GetService<IMetaDataService>();
            // Reads the credit bill settings for receipts, refunds and receivables; when FCUSTID
            // is blank, FCUSTITEMID is used as the customer field name.
            string sql = @"SELECT  T.FBILLFORMID,T.FBILLNO,CASE WHEN ISNULL(T.FCUSTID,' ')=' ' THEN T.FCUSTITEMID ELSE T.FCUSTID END AS FCUSTID,T.FORGID,T.FDATE,T.FAMOUNT,FENTRYKEY,T.FCURRENCYID
                              FROM T_CRE_CREDITBILLSET T WHERE T.FBILLFORMID IN ('AR_RECEIVEBILL','AR_REFUNDBILL','AR_receivable') ";

            DynamicObjectCollection creditSetEntryDatas = DBUtils.ExecuteDynamicObject(ctx, sql);
            string sqlPart = "";

            // Only the receivable setting is used. Without it sqlPart stays empty, nothing is
            // inserted or converted, and the caller's inner join then writes no month rows.
            DynamicObject arRRow = creditSetEntryDatas.Where(p => Convert.ToString(p["FBILLFORMID"]).EqualsIgnoreCase("AR_receivable")).FirstOrDefault();
            if (!ObjectUtils.IsNullOrEmpty(arRRow))
            {
                // The configured value becomes a column name of T_AR_RECEIVABLE, with FCUSTOMERID
                // as the default when it is blank.
                string custItemName = Convert.ToString(arRRow["FCUSTID"]);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(custItemName))
                {
                    custItemName = "FCUSTOMERID";
                }
                // Sums the unpaid part (pay amount minus written-off) of receivable plan rows,
                // matched to archives by customer master id. Scope '1' matches any sales
                // organization, '2' a sales organization whose parent is the archive organization,
                // and '3' the archive organization itself. Only bills dated up to the period end
                // are counted, with no lower date bound, so all earlier outstanding amounts count.
                sqlPart = $@"SELECT TDA.FORGID,TDA.FCTRLSCOPE,TDA.FARCHIVEENTRYID,TC.FMASTERID AS FCUSTMASTERID, TDA.FCURRENCYID AS FARCHIVECURRENCYID,T1.FCURRENCYID AS FBILLCURRENCYID,SUM(TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR) AS FCURRENCEARRECEIVEFROM,0 AS FRECEIVEAMOUNTFOR,0 AS FREFUNDTOTALAMOUNTFOR
FROM T_AR_RECEIVABLE T1
JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
JOIN T_BD_CUSTOMER TC ON T1.{custItemName} = TC.FCUSTID
JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0 
JOIN {tmpArchivesTable} TDA ON TC.FMASTERID = TDA.FOBJECTID
WHERE ( TDA.FCTRLSCOPE = '1' OR (TDA.FCTRLSCOPE = '2' AND TORG.FPARENTID=TDA.FORGID) OR (TDA.FCTRLSCOPE = '3' AND T1.FSALEORGID=TDA.FORGID) )  
    AND T1.FDOCUMENTSTATUS='C' AND  T1.FSETACCOUNTTYPE<>'2' 
    AND T1.FCASHSALE = '0' AND T1.FDATE<={DateTimeFormatUtils.ToKSQlFormat(periodEndDate)}
GROUP BY TDA.FORGID,TDA.FCTRLSCOPE,TDA.FARCHIVEENTRYID,TC.FMASTERID,TDA.FCURRENCYID,T1.FCURRENCYID";
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sqlPart))
            {
                // Writes one row per archive entry and bill currency, where FAMOUNTFOR is
                // receivable minus receipts plus refunds; receipts and refunds are zero here, so
                // it equals the receivable sum.
                string sql1 = $@"INSERT INTO {ardataTmpTable} (FORGID,FARCHIVEENTRYID,FDESTCURRENCYID,FCURRENCYID,FARAMOUNTFOR,FRECEIVEAMOUNTFOR,FREFUNDAMOUNTFOR,FAMOUNTFOR)
SELECT FORGID,FARCHIVEENTRYID,FARCHIVECURRENCYID,FBILLCURRENCYID,
SUM(ISNULL(FCURRENCEARRECEIVEFROM,0)) AS FCURRENCEARRECEIVEFROM,SUM(ISNULL(FRECEIVEAMOUNTFOR,0)) AS FRECEIVEAMOUNTFOR,SUM(ISNULL(FREFUNDTOTALAMOUNTFOR,0))  AS FREFUNDTOTALAMOUNTFOR,
SUM(ISNULL(FCURRENCEARRECEIVEFROM,0)) - SUM(ISNULL(FRECEIVEAMOUNTFOR,0)) + SUM(ISNULL(FREFUNDTOTALAMOUNTFOR,0)) AS FSUMAMOUNTFOR
FROM ( {sqlPart} ) T 
GROUP BY FORGID,FARCHIVEENTRYID,FARCHIVECURRENCYID,FBILLCURRENCYID";

                DBUtils.Execute(ctx, sql1);
                // Conversion has to follow the insert, since it reads FAMOUNTFOR, FCURRENCYID and
                // FDESTCURRENCYID from these rows.
                this.TransferCreditMonthCtrlCurrencyAmount(ctx, ardataTmpTable);
                return;
            }

        }

        /// <summary>
        /// 换算币别金额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="creditARTmpTable"></param>
        /// <exception cref="KDBusinessException"></exception>
        private void TransferCreditMonthCtrlCurrencyAmount(Context ctx, string creditARTmpTable)
        {
            // Rows already in the archive currency are copied unchanged.
            string sql = $@"UPDATE {creditARTmpTable} AS T SET FDESTAMOUNTFOR= FAMOUNTFOR WHERE FCURRENCYID=FDESTCURRENCYID";
            DBUtils.Execute(ctx, sql);

            // For other currencies the rate comes from the organization's rate type and is
            // multiplied in, so 100 at rate 7 becomes 700; rows with no rate keep a null
            // FDESTAMOUNTFOR.
            sql = $@"MERGE INTO {creditARTmpTable} LT USING (SELECT distinct T1.FARCHIVEENTRYID,T1.FCURRENCYID,T1.FDESTCURRENCYID,
                T3.FEXCHANGERATE
    FROM {creditARTmpTable} T1
    JOIN V_ORG_ORGRATETYPE T2 ON T1.FORGID = T2.FORGID
    JOIN V_CRE_NEWRATE T3 ON T2.FRATETYPEID=T3.FRATETYPEID AND T1.FCURRENCYID=T3.FCYFORID AND T1.FDESTCURRENCYID=T3.FCYTOID
    WHERE T1.FCURRENCYID<>T1.FDESTCURRENCYID) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID
			AND LT.FCURRENCYID=TT.FCURRENCYID 
			AND LT.FDESTCURRENCYID=TT.FDESTCURRENCYID)
WHEN MATCHED THEN UPDATE SET LT.FDESTAMOUNTFOR = LT.FAMOUNTFOR*TT.FEXCHANGERATE";

            DBUtils.Execute(ctx, sql);

            sql = $@"SELECT 1 FROM {creditARTmpTable} WHERE FDestAmountFor is null";

            // The query yields 1 when any unconverted row exists and the 0 default otherwise.
            int count = DBUtils.ExecuteScalar<int>(ctx, sql, 0, null);

            if (count > 0)
            {
                // Lists the bill and archive currency numbers of each unconverted row to build the
                // error text.
                sql = $@"SELECT t2.FNUMBER,t3.FNUMBER from {creditARTmpTable} t1
join t_BD_Currency t2 on t1.FCurrencyId = t2.FCURRENCYID 
join t_BD_Currency t3 on t1.FDestCurrencyId = t3.FCURRENCYID 
WHERE t1.FDestAmountFor is null";

                StringBuilder curStr = new StringBuilder();
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql))
                {
                    while (reader.Read())
                    {
                        // Appends one bracketed "from-to" pair per unconverted row, so a pair can
                        // repeat across archive entries.
                        curStr.Append(string.Format(ResManager.LoadKDString("【{0}-{1}】", "004001030001663", SubSystemType.SCM), reader.GetString(0), reader.GetString(1)));
                    }
                }
                // Throwing here aborts GetCustMonthControlData before it deletes and rewrites the
                // month's rows.
                throw new KDBusinessException("", string.Format(ResManager.LoadKDString("汇率体系缺少{0}的汇率算换，请检查汇率体系数据", "004001030001666", SubSystemType.SCM), curStr.ToString()));


            }
        }

        /// <summary>
        /// 获取已经计算月份报表的客户
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="orgID"></param>
        /// <returns></returns>
        public DynamicObjectCollection getCustsArchieves(Context txt, long orgID)
        {
            // Uses the same archive filters as GetCustMonthControlData, but left joins the
            // details, so an entry appears once with null detail columns when it has none, and
            // once per detail otherwise.
            string sql = string.Format(@"SELECT b.FENTRYID,a.FORGID,a.FOBJECTTYPE,a.FCTRLSCOPE, b.FOBJECTID,b.FCREDITSTATUS,b.FCURRENCYID,b.FCREDITAMOUNT,b.FEFFECTIVEDATE,a.FINVALIDDATE,
	a.FISCHECKDATE,c.FSUBCREDITAMOUNT,c.FSUBEFFECTIVEDATE,c.FSUBINVALIDDATE　
FROM T_CRE_CUSTARCHIVES a 
JOIN T_CRE_CUSTARCHIVESENTRY b ON a.FID = b.FID
LEFT JOIN T_CRE_CUSTARCHIVESDETAIL c ON b.FENTRYID = c.FENTRYID
WHERE  a.FORGID={0} AND a.FAUDITSTATUS='A' AND a.FOBJECTTYPE='BD_Customer'  
    AND  a.FDEPTID = 0 AND a.FSALERID = 0 AND a.FSALEGROUPID = 0 ", orgID);

            return DBUtils.ExecuteDynamicObject(txt, sql);

        }

        /// <summary>
        /// 获取信用业务年份
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="BusinessType"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetARAPBusinessYear(Context ctx,int BusinessType)
        {
            // Returns the distinct years, ascending, of periods in calendars with FISSYSPRESET 1,
            // FDOCUMENTSTATUS 'C' and FFORBIDSTATUS 'A'.
            StringBuilder sb = new StringBuilder();
            sb.Append($"select distinct t2.FYEAR from t_bd_accountcalendar t1 ");
            sb.Append($"inner join T_BD_ACCOUNTPERIOD t2 on t1.fid=t2.fid and t1.FISSYSPRESET=1 and t1.FDOCUMENTSTATUS='C' and FFORBIDSTATUS='A' order by t2.FYEAR ");
            return DBUtils.ExecuteDynamicObject(ctx, sb.ToString());
        }

        
    }

}
