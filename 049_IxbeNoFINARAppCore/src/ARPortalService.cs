/*
 * Computes accounts-receivable dashboard figures for one settlement organization by running
 * aggregate SQL over receivable, receipt, refund and write-off log tables. GetArReportData and the
 * four month-series methods each build parameterised SELECT statements with SqlParamStringBuilder
 * and map scalar or grouped results into dictionaries; the month-series dictionaries are
 * pre-seeded with zero so months without data read as 0. GetAnalysisData keeps its state in the
 * database: it reserves three temporary table names, creates two tables, fills the staging table
 * through four insert helpers, buckets the rows by age into the second table, reads the bucket
 * totals, and finally drops the tables. Those helpers must run in that order, because each one
 * reads what the previous one wrote. "Today" comes from CommonFunction.GetSystemTime in every
 * method.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.AR.Common.Core;
using IxbeNo.FIN.AR.Contracts;
using IxbeNo.FIN.App.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;
using Kingdee.BOS.Contracts;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.AR.App.Core
{
    /// <summary>
    /// Has no fields, so calls share no in-memory state. The only state crossing method boundaries
    /// is the temporary tables that a single GetAnalysisData call creates, fills and drops.
    /// </summary>
    public class ARPortalService: IARPortalService
    {
        /// <summary>
        /// Returns six figures for the inclusive period startDate..endDate, each taken from its own
        /// scalar query, run one after another on a single reused builder. The overdue figure
        /// ignores the period and is measured against today instead. Each key is added exactly
        /// once, so the dictionary never holds duplicate keys.
        /// </summary>
        public Dictionary<PublicEnums.ArReportDataType, decimal> GetArReportData(Context ctx, long settleOrgID, DateTime startDate, DateTime endDate)
        {
            // One builder serves all six statements. Clear is called after each query runs, so the
            // next statement does not get appended to the previous text.
            SqlParamStringBuilder sql = new SqlParamStringBuilder();
            // The time part is stripped so the overdue test compares against midnight today. For
            // example, a system time of 14:20 on day D becomes 00:00 of D: a plan line ending on
            // D-1 counts as late, but one ending on D does not.
            DateTime receiveddate = CommonFunction.GetSystemTime(ctx).Date;
            Dictionary<PublicEnums.ArReportDataType, decimal> dic = new Dictionary<PublicEnums.ArReportDataType, decimal>();
            // Counts distinct customers that have a qualifying receivable dated in the period. The
            // NOT EXISTS, correlated on customer id, removes customers with any qualifying
            // receivable before startDate, so only customers first billed inside the period are
            // counted. A customer billed in the period and also a year earlier is excluded.
            sql.AppendFormat("SELECT COUNT(DISTINCT(FCUSTOMERID))  from T_AR_RECEIVABLE a WHERE FSETTLEORGID={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' ", settleOrgID.ToSqlParamItem('@'));
            sql.AppendFormat(" AND FDATE BETWEEN {0} AND {1} ", startDate.ToSqlParamItem('@'), endDate.ToSqlParamItem('@'));
            sql.AppendFormat(@" AND NOT EXISTS(SELECT FCUSTOMERID from T_AR_RECEIVABLE b WHERE B.FSETTLEORGID={0} AND B.FDATE<{1} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' 
                                  AND b.FCUSTOMERID=a.FCUSTOMERID )", settleOrgID.ToSqlParamItem('@'), startDate.ToSqlParamItem('@'));
            // COUNT without GROUP BY returns exactly one row, so this yields 0 rather than no row
            // when no customer qualifies. The value is stored under ShouldpayAmount, so that key
            // carries a customer count, not a money total.
            decimal allCustomerCount = DBUtils.ExecuteScalar<decimal>(ctx, sql.ToString(), 0, sql.SqlParams.ToArray());
            dic.Add(PublicEnums.ArReportDataType.ShouldpayAmount, allCustomerCount);
            sql.Clear();
            // Sums FALLAMOUNT from the finance detail rows of receivables dated in the period
            // whose FSETACCOUNTTYPE is '1' or '3'. The single-org filter plus GROUP BY gives at
            // most one row. With no matching bills there is no row, and the result then depends on
            // how ExecuteScalar treats an empty result, with 0 passed as its third argument.
            sql.AppendFormat(@" SELECT SUM(B.FALLAMOUNT) AS FALLAMOUNT FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.FID=B.FID
                                   WHERE  A.FSETTLEORGID={0} AND  A.FDATE BETWEEN {1}  AND {2}  AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B'
                                   AND FSETACCOUNTTYPE IN ('1','3')  GROUP BY FSETTLEORGID", settleOrgID.ToSqlParamItem('@'), startDate.ToSqlParamItem('@'), endDate.ToSqlParamItem('@'));
            decimal currentAmount = DBUtils.ExecuteScalar<decimal>(ctx, sql.ToString(), 0, sql.SqlParams.ToArray());
            dic.Add(PublicEnums.ArReportDataType.CurrentAmount, currentAmount);
            sql.Clear();
            /***当期收款数***/
            sql.AppendFormat(@" SELECT SUM(b.FRECTOTALAMOUNT) as FRECEIVEAMOUNT FROM T_AR_RECEIVEBILL  A 
                                   INNER JOIN T_AR_RECEIVEBILLENTRY B ON A.FID=B.FID AND B.FPURPOSEID=20010
                                   WHERE  FSETTLEORGID={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' AND  FDATE BETWEEN {1} AND {2} GROUP BY FSETTLEORGID ", settleOrgID.ToSqlParamItem('@'), startDate.ToSqlParamItem('@'), endDate.ToSqlParamItem('@'));
            decimal receiveAmount = DBUtils.ExecuteScalar<decimal>(ctx, sql.ToString(), 0, sql.SqlParams.ToArray());
            dic.Add(PublicEnums.ArReportDataType.CurrentReceiveAmount, receiveAmount);
            sql.Clear();
            /***当期退款数***/
            sql.AppendFormat(@" SELECT SUM(b.FRECTOTALAMOUNT)FROM T_AR_RECEIVEBILL  A 
                                   INNER JOIN T_AR_RECEIVEBILLENTRY B ON A.FID=B.FID AND B.FPURPOSEID=20011
                                   WHERE  FSETTLEORGID={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' AND FDATE BETWEEN {1} AND {2} GROUP BY FSETTLEORGID ", settleOrgID.ToSqlParamItem('@'), startDate.ToSqlParamItem('@'), endDate.ToSqlParamItem('@'));
            decimal refundAmount = DBUtils.ExecuteScalar<decimal>(ctx, sql.ToString(), 0, sql.SqlParams.ToArray());
            dic.Add(PublicEnums.ArReportDataType.CurrentRefundAmount, refundAmount);
            sql.Clear();
            // Same tables, status filters and period as the CurrentAmount query, but restricted to
            // FSETACCOUNTTYPE '2'. Together the two sums split qualifying receivables whose type
            // is '1', '2' or '3'.
            sql.AppendFormat(@" SELECT SUM(B.FALLAMOUNT) FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b 
                                     on a.FID=B.FID WHERE  FSETTLEORGID={0} AND FSETACCOUNTTYPE='2' AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' 
                                     AND FDATE BETWEEN {1} AND {2} AND FSETACCOUNTTYPE ='2' GROUP BY FSETTLEORGID", settleOrgID.ToSqlParamItem('@'), startDate.ToSqlParamItem('@'), endDate.ToSqlParamItem('@'));
            decimal otherReceivable = DBUtils.ExecuteScalar<decimal>(ctx, sql.ToString(), 0, sql.SqlParams.ToArray());
            dic.Add(PublicEnums.ArReportDataType.OtherReceivable, otherReceivable);
            sql.Clear();
            /********逾期账款*********/
            sql.AppendFormat(@" SELECT SUM(B.FPAYAMOUNT-b.FWRITTENOFFAMOUNTFOR*C.FEXCHANGERATE) AS FPAYAMOUNT FROM T_AR_RECEIVABLE A INNER JOIN T_AR_RECEIVABLEPLAN B ON A.FID=B.FID 
                                      INNER JOIN t_AR_receivableFIN C ON A.FID=C.FID 
                                      WHERE  FSETTLEORGID={0} AND FSETACCOUNTTYPE IN ('1','3') AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B'
                                     AND B.FENDDATE < {1} AND B.FWRITTENOFFSTATUS<>'C' GROUP BY FSETTLEORGID", settleOrgID.ToSqlParamItem('@'), receiveddate.ToSqlParamItem('@'));
            var lateReceivable = DBUtils.ExecuteScalar<decimal>(ctx, sql.ToString(), 0, sql.SqlParams.ToArray());
            dic.Add(PublicEnums.ArReportDataType.LateReceivable, lateReceivable);
            return dic;
        }

        /// <summary>
        /// Builds an aging profile of open amounts for one organization. Day limits are set up
        /// first. Then the two temporary tables are created and the staging table is filled with
        /// receivable, receipt, refund and other-receivable rows. Those rows are bucketed into the
        /// analysis table, the bucket sums are read back, and a not-yet-due total from a separate
        /// query is added. The result has five keys: ThirtyDays, SixtyDays, NinetyDays,
        /// NinetyMoreDays and UnDue.
        /// </summary>
        public Dictionary<PublicEnums.AnalysisDataType, decimal> GetAnalysisData(Context ctx, long settleOrgId)
        {
            Dictionary<PublicEnums.AnalysisDataType, decimal> sqlParam = new Dictionary<PublicEnums.AnalysisDataType, decimal>();
            // CreateTemporaryTableName is asked for three names, which come back indexed 0 to 2.
            // The same list is handed to DropTable at the end.
            var srv = ServiceHelper.GetService<IDBService>();
            var tmpLst = srv.CreateTemporaryTableName(ctx, 3);
            string tmpTableName = tmpLst[0];
            string tmpResultName = tmpLst[1];
            string tmpAnalysisTblName = tmpLst[2];

            // Maps bucket index to its upper day limit. A limit of 0 marks the last, open-ended
            // bucket, which GetCalculateAgingSql recognises by that zero.
            Dictionary<int, int> balanceDct = new Dictionary<int, int>();
            for (int i = 0; i < 4; i++)
            {
                // The loop gives i=0 -> 30, i=1 -> 60, i=2 -> 90 and i=3 -> 0, so the buckets are
                // 0-30, 31-60, 61-90 and over 90 days.
                int day = i == 3 ? 0 : (i + 1) * 30;
                if (balanceDct.ContainsKey(i))
                {
                    balanceDct[i] = day;
                }
                else
                {
                    balanceDct.Add(i, day);
                }
            }
            // 创建临时表
            GetCreateTmpAnalysisTblNameSql(ctx, tmpAnalysisTblName);
            // 创建临时表
            GetCreateTmpTableNameSql( ctx, tmpTableName);
            // 获取应收数据
            GetReceivableDataSql(ctx, tmpTableName, settleOrgId);

            // 获取收款数据
            GetReceiveDataSql( ctx, tmpTableName, settleOrgId);

            // 获取退款数据
            GetRefundDataSql( ctx, tmpTableName, settleOrgId);

            // 获取其他应收数据
            GetOtherReceivableDataSql(ctx, tmpTableName, settleOrgId);

            // 统计账龄
            GetCalculateAgingSql(ctx, tmpTableName, tmpAnalysisTblName, balanceDct);
            // Reads the aggregated bucket columns back. The loop emits "sum(FBalanceNAmt) as
            // FBalanceNAmt," for N = 1..4, and its trailing comma is needed because fsettleorgid
            // follows. The count of 4 must match the column loop in the table definition and the
            // insert in GetCalculateAgingSql.
            SqlParamStringBuilder sql = new SqlParamStringBuilder();
            sql.AppendLine("SELECT ");
            for (int i = 0; i < 4; i++)
            {
                sql.AppendLine($@"sum(FBalance{i + 1}Amt) as FBalance{i + 1}Amt,");
            }
            sql.AppendFormat(@" fsettleorgid from {0} group by fsettleorgid ",tmpAnalysisTblName);
            // Only the temporary table name varies in this statement, so it is run without
            // parameters.
            DynamicObjectCollection dynamicObjects = DBUtils.ExecuteDynamicObject(ctx, sql.ToString(), null, null);
            decimal amt1 = 0;
            decimal amt2 = 0;
            decimal amt3 = 0;
            decimal amt4 = 0;
            // With no rows, all four amounts stay at 0. The analysis table can hold several rows
            // per organization, because GetCalculateAgingSql also groups by FDigits, so each
            // column is summed across the returned rows.
            if (!dynamicObjects.IsNullOrEmptyOrWhiteSpace() && dynamicObjects.Count() > 0)
            {
                amt1 = dynamicObjects.Sum(P=>Convert.ToDecimal(P["FBalance1Amt"]));
                amt2 = dynamicObjects.Sum(P => Convert.ToDecimal(P["FBalance2Amt"]));
                amt3 = dynamicObjects.Sum(P => Convert.ToDecimal(P["FBalance3Amt"]));
                amt4 = dynamicObjects.Sum(P => Convert.ToDecimal(P["FBalance4Amt"]));
            }
           

            // amt1 to amt4 map in order to ThirtyDays, SixtyDays, NinetyDays and NinetyMoreDays,
            // following bucket indexes 0 to 3.
            if (sqlParam.ContainsKey(PublicEnums.AnalysisDataType.ThirtyDays))
            {
                sqlParam[PublicEnums.AnalysisDataType.ThirtyDays] = amt1;
            }
            else { sqlParam.Add(PublicEnums.AnalysisDataType.ThirtyDays, amt1); }

            if (sqlParam.ContainsKey(PublicEnums.AnalysisDataType.SixtyDays))
            {
                sqlParam[PublicEnums.AnalysisDataType.SixtyDays] = amt2;
            }
            else { sqlParam.Add(PublicEnums.AnalysisDataType.SixtyDays, amt2); }

            if (sqlParam.ContainsKey(PublicEnums.AnalysisDataType.NinetyDays))
            {
                sqlParam[PublicEnums.AnalysisDataType.NinetyDays] = amt3;
            }
            else { sqlParam.Add(PublicEnums.AnalysisDataType.NinetyDays, amt3); }

            if (sqlParam.ContainsKey(PublicEnums.AnalysisDataType.NinetyMoreDays))
            {
                sqlParam[PublicEnums.AnalysisDataType.NinetyMoreDays] = amt4;
            }
            else { sqlParam.Add(PublicEnums.AnalysisDataType.NinetyMoreDays, amt4); }
            sql.Clear();
            // Not-yet-due total: plan lines not written off to status 'C' whose end date is after
            // the current system time. This compares the full timestamp, not midnight. A line
            // ending today at 00:00 is therefore not counted here, but it was aged as 0 days into
            // ThirtyDays, because the aging step only keeps rows whose end date is on or before
            // today.
            sql.AppendFormat(@" SELECT SUM(B.FPAYAMOUNT-b.FWRITTENOFFAMOUNTFOR*C.FEXCHANGERATE) AS FPAYAMOUNT FROM T_AR_RECEIVABLE A INNER JOIN T_AR_RECEIVABLEPLAN B ON A.FID=B.FID 
                                      INNER JOIN t_AR_receivableFIN C ON A.FID=C.FID 
                                      WHERE  FSETTLEORGID={0} AND FSETACCOUNTTYPE IN ('1','3') AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B'
                                     AND B.FENDDATE > {1} AND B.FWRITTENOFFSTATUS<>'C' GROUP BY FSETTLEORGID", settleOrgId.ToSqlParamItem('@'), CommonFunction.GetSystemTime(ctx).ToSqlParamItem('@'));
            var amt5 = DBUtils.ExecuteScalar<decimal>(ctx, sql.ToString(), 0, sql.SqlParams.ToArray());
            // Add is safe here because UnDue is not one of the four keys set above.
            sqlParam.Add(PublicEnums.AnalysisDataType.UnDue, amt5);
            // All three reserved names are dropped as one set. No try/finally wraps the earlier
            // steps, so an exception before this point leaves the tables in place.
            var srv1 = ServiceFactory.GetService<ITemporaryTableService>(ctx);
            srv1.DropTable(ctx, new HashSet<string>(tmpLst));
            return sqlParam;
        }

        #region 账龄数据
        /// <summary>
        /// 创建tmpAnalysisTbl sql
        /// </summary>
        private string GetCreateTmpAnalysisTblNameSql(Context ctx, string tmpAnalysisTblName)
        {
            // Defines the aging result table: identifying columns, the total FBalanceAmt, the four
            // bucket columns FBalance1Amt to FBalance4Amt, and FDigits. The DDL runs inside a
            // RequiresNew scope that is completed, so the create commits independently of any
            // ambient transaction. The returned empty string is ignored by the caller.
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine($@"create table {tmpAnalysisTblName}");
            strSql.AppendLine("(");
            strSql.AppendLine("FID int,");
            strSql.AppendLine("FFORMID nvarchar(80),");
            strSql.AppendLine("FBillNo nvarchar(80),");
            strSql.AppendLine("FEndDate datetime,");
            strSql.AppendLine("FSETTLEORGID int,");
            strSql.AppendLine("FBalanceAmt decimal(23,10),");
            // Emits exactly four bucket columns, one for each entry of balanceDct.
            for (int i = 0; i < 4; i++)
            {
                strSql.AppendLine($@"FBalance{i + 1}Amt decimal(23,10),");
            }
            strSql.AppendLine("FDigits int ");
            strSql.AppendLine(")");
            // RequiresNew opens a separate transaction. Complete marks it to commit when the scope
            // is disposed; without that call, the disposal would roll the create back.
            using (var transactionScope = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                DBUtils.Execute(ctx, strSql.ToString());
                transactionScope.Complete();
            }
            return string.Empty;
        }


        /// <summary>
        /// 创建 临时表 sql
        /// </summary>
        private string GetCreateTmpTableNameSql(Context ctx, string tmpTableName)
        {
            // Defines the staging table that holds one signed open-amount row per source item. All
            // four insert helpers write the same expression into both FNotWrittenOffAmount and
            // FBalanceAmt. The aging step sums FNotWrittenOffAmount.
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine($@"create table {tmpTableName}");
            strSql.AppendLine("(");
            strSql.AppendLine("FID int,");
            strSql.AppendLine("FBillNo nvarchar(80),");
            strSql.AppendLine("FEndDate datetime,");
            strSql.AppendLine("FFORMID nvarchar(80),");
            strSql.AppendLine("FSETTLEORGID int,");
            strSql.AppendLine("FNotWrittenOffAmount decimal(23,10),");
            strSql.AppendLine("FDigits int,");
            strSql.AppendLine("FBalanceAmt decimal(23,10)");
            strSql.AppendLine(")");
            using (var transactionScope = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                DBUtils.Execute(ctx, strSql.ToString());
                transactionScope.Complete();
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取应收的数据并插入临时账龄表SQL
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tmpTableName">临时表</param>
        private void GetReceivableDataSql(Context ctx, string tmpTableName, long settleOrgId)
        {
            // The end of today is formatted as text and later embedded as a {ts'...'} escape
            // literal. Write-off log entries count only when both their report date and their
            // source date are at or before that moment.
            string systemTime = CommonFunction.GetSystemTime(ctx).ToString("yyyy-MM-dd 23:59:59");
            SqlParamStringBuilder strSql = new SqlParamStringBuilder();

            // Inserts one row per payment-plan line of each qualifying receivable, via the join to
            // T_AR_RECEIVABLEPLAN. FEndDate is the plan line's own end date, so each instalment
            // ages from its own due date.
            strSql.AppendFormat($@"Insert into {tmpTableName} ");
            strSql.AppendLine($@"( FID,FBillNo,FEndDate,FFORMID,FSETTLEORGID,FNotWrittenOffAmount,FDigits,");
            strSql.AppendLine($@"FBalanceAmt)");
            strSql.AppendLine($@"select a.FID,a.FBillNo,b.FEndDate, 'AR_receivable' as FFORMID,a.Fsettleorgid,");
            // Open amount = plan amount minus the AP-log and AR-log written-off foreign amounts,
            // each times the finance row's exchange rate. ISNULL turns lines with no log entries
            // into 0. Example: a plan amount of 1000, AR write-off 100 and AP write-off 20 at rate
            // 6.5 gives 1000 - 130 - 650 = 220.
            strSql.AppendLine($@"(b.FPayAmount - ISNULL(APmatchRecord.FCURWRITTENOFFAMOUNTFOR,0) * fin.FExchangeRate - ISNULL(ARmatchRecord.FCURWRITTENOFFAMOUNTFOR,0) * fin.FExchangeRate ) as FNotWrittenOffAmount,");
            // The currency join is a left join, so FDigits falls back to 2 when no currency row is
            // found.
            strSql.AppendLine($@"isnull(t0.FAmountDigits,2) as FDigits,");
            strSql.AppendLine($@"(b.FPayAmount - ISNULL(APmatchRecord.FCURWRITTENOFFAMOUNTFOR,0) * fin.FExchangeRate - ISNULL(ARmatchRecord.FCURWRITTENOFFAMOUNTFOR,0) * fin.FExchangeRate ) as FBalanceAmt ");
            strSql.AppendLine($@"from {"T_AR_RECEIVABLE"} a");
            strSql.AppendLine($@"inner join {"T_AR_RECEIVABLEFIN"} fin on a.FID = fin.FID");
            strSql.AppendLine($@"inner join {"T_AR_RECEIVABLEPLAN"} b on a.FID = b.FID");
            strSql.AppendLine($@"left join {"t_bd_currency"} t0 on fin.FMainBookStdCurrID = t0.FCurrencyID ");
            strSql.AppendLine($@"left join ( ");
            // Log entries are summed per source form, bill and row. Each plan line (b.FEntryId
            // matched to FSrcRowId) therefore joins to at most one aggregated row, and plan rows
            // are not repeated by multiple log entries.
            strSql.AppendLine($@"select data1.FSourceFromid,data1.FSrcBillId,data1.FSrcRowId, ");
            strSql.AppendLine($@"       isnull(sum(data1.FCURWRITTENOFFAMOUNTFOR),0) as FCURWRITTENOFFAMOUNTFOR ");
            strSql.AppendLine($@"from ( ");
            strSql.AppendLine($@"  select LogEntry.FSourceFromid,FSrcBillId,FSrcRowId,LogEntry.FCURWRITTENOFFAMOUNTFOR ");
            strSql.AppendLine($@"  from T_AR_RECMacthLog PayLog ");
            strSql.AppendLine($@"  inner join T_AR_RECMacthLogENTRY LogEntry on PayLog.Fid = LogEntry.Fid ");
            strSql.AppendLine($@"  where LogEntry.FSourceFromid = 'AR_receivable' ");
            // The one literal fills both placeholders, so report date and source date share the
            // same end-of-today cutoff.
            strSql.AppendFormat(" and PayLog.FReportDate <= {0} And LogEntry.FSrcDate <={0} ", "{ts'" + systemTime + "'}");
            strSql.AppendLine($@" ) data1 ");
            strSql.AppendLine($@" group by data1.FSourceFromid,data1.FSrcBillId,data1.FSrcRowId ");
            strSql.AppendLine($@" ) ARmatchRecord on a.FId = ARmatchRecord.FSrcBillId and b.FEntryId = ARmatchRecord.FSrcRowId");
            // Same aggregation as ARmatchRecord, but reads the payable-side matching log
            // T_AP_PAYMatchLog for entries whose source form is the receivable.
            strSql.AppendFormat($@"LEFT JOIN (");
            strSql.AppendLine($@"  select data2.FSourceFromid,data2.FSrcBillId,data2.FSrcRowId, ");
            strSql.AppendLine($@"         isnull(sum(data2.FCURWRITTENOFFAMOUNTFOR),0) as FCURWRITTENOFFAMOUNTFOR ");
            strSql.AppendLine($@"  from ( ");
            strSql.AppendLine($@"  select LogEntry.FSourceFromid,FSrcBillId,FSrcRowId,LogEntry.FCURWRITTENOFFAMOUNTFOR ");
            strSql.AppendLine($@"  from T_AP_PAYMatchLog PayLog ");
            strSql.AppendLine($@"  inner join T_AP_PAYMatchLogEntry LogEntry on PayLog.Fid = LogEntry.Fid ");
            strSql.AppendLine($@"  where LogEntry.FSourceFromid = 'AR_receivable' ");
            strSql.AppendFormat(" and PayLog.FReportDate <= {0} And LogEntry.FSrcDate <={0} ", "{ts'" + systemTime + "'}");
            strSql.AppendLine($@" ) data2 ");
            strSql.AppendLine($@" group by data2.FSourceFromid,data2.FSrcBillId,data2.FSrcRowId ");
            strSql.AppendLine($@" ) APmatchRecord on a.FId = APmatchRecord.FSrcBillId and b.FEntryId = APmatchRecord.FSrcRowId");
            // Filters only by organization and status. Receivables of any date are staged, and
            // selecting by age is left to GetCalculateAgingSql.
            strSql.AppendFormat(@" where a.fsettleorgid={0} AND a.FDOCUMENTSTATUS='C' AND a.FCANCELSTATUS<>'B' ", settleOrgId.ToSqlParamItem('@'));
            DBUtils.Execute(ctx, strSql.ToString(), strSql.SqlParams.ToArray());
        }

        /// <summary>
        /// 获取收款数据并插入临时表SQL
        /// </summary>
        private void GetReceiveDataSql(Context ctx, string tmpTableName, long settleOrgId)
        {
            // The {ts'...'} literal is built once here and reused as the cutoff for later
            // write-offs.
            string systemTime = "{ts'" + CommonFunction.GetSystemTime(ctx).ToString("yyyy-MM-dd 23:59:59") + "'}";
            SqlParamStringBuilder strSql = new SqlParamStringBuilder();
            strSql.AppendLine($@"insert into {tmpTableName} ");
            strSql.AppendLine($@"( FID,FBillNo,FEndDate,FFORMID,FSETTLEORGID,FNotWrittenOffAmount,FDigits,");
            strSql.AppendLine($@"FBalanceAmt)");
            // Receipts age from the bill date, because no plan line exists for them.
            strSql.AppendLine($@"select a.FID,a.FBillNo,a.FDate as FEndDate,'AR_RECEIVEBILL' as FFORMID,a.FSETTLEORGID,");
            // Stored as a negative amount so that it nets against receivables in the bucket sums.
            // The amount is the settle rate times the sum of the unwritten-off entry amount and
            // any write-offs reported after today; adding those back gives the open amount as of
            // today. Example: 200 still open plus 100 written off later, at rate 1, gives -300.
            strSql.AppendLine($@"-1 * a.FSETTLERATE * (ISNULL(ENTRY.FNotWrittenOffAmountFor,0) + ISNULL(t2.FCURWRITTENOFFAMOUNTFOR,0)) as FNotWrittenOffAmount,");
            strSql.AppendLine($@"isnull(t0.FAmountDigits,2) as FDigits,");
            strSql.AppendLine($@"-1 * a.FSETTLERATE * (ISNULL(ENTRY.FNotWrittenOffAmountFor,0) + ISNULL(t2.FCURWRITTENOFFAMOUNTFOR,0)) as FBalanceAmt ");
            strSql.AppendLine($@" from {"T_AR_RECEIVEBILL"} a");
            strSql.AppendLine($@"inner join");
            // Sums, per bill, entry totals minus written-off amounts, counting only entries whose
            // purpose has FFINMANEGEMENT equal to the integer value of FinManagement.Invoice. The
            // inner join drops receipts that have no such entry.
            strSql.AppendLine($@"(select FID, sum(FRECTOTALAMOUNTFOR - FWRITTENOFFAMOUNTFOR) as FNotWrittenOffAmountFor 
                            from {"T_AR_RECEIVEBILLENTRY"}
                            where FPURPOSEID in (select fid from T_CN_RECPAYPURPOSE where FFINMANEGEMENT = '{(int) FinManagement.Invoice}')
                            group by FID) ENTRY on a.FID = ENTRY.FID");
            // Amount digits come from the currency on FMAINBOOKCURID, with the same default of 2
            // when no currency row is found.
            strSql.AppendLine($@" left join {"t_bd_currency"} t0 on a.FMAINBOOKCURID = t0.FCurrencyID ");
            // The inner join keeps only receipts whose pay organization has an 'ARStartDate'
            // profile value. Non-initial bills (FISINIT '0') must be dated on or after that start,
            // and initial bills ('1') on or before it. Receipts of an organization without that
            // profile row are left out.
            strSql.AppendLine($@" inner join {"T_BAS_SYSTEMPROFILE"} bas on a.Fpayorgid = bas.Forgid");
            strSql.AppendLine($@" and bas.Fcategory = 'AR' AND FKEY = 'ARStartDate' and ");
            strSql.AppendLine($@" ((a.fdate >= TO_DATE(FVALUE,'yyyy-MM-dd HH24:mi:ss') and a.FISINIT = '0') ");
            strSql.AppendLine($@" or (a.fdate <= TO_DATE(FVALUE, 'yyyy-MM-dd HH24:mi:ss') and a.FISINIT = '1'))");
            // t2 sums this receipt's write-offs reported after the end of today, grouped per bill
            // only. Each receipt therefore joins to at most one row.
            strSql.AppendLine($@"left join ( ");
            strSql.AppendLine($@"select data.FSourceFromid,data.FSrcBillId,isnull(sum(data.FCURWRITTENOFFAMOUNTFOR),0) as FCURWRITTENOFFAMOUNTFOR ");
            strSql.AppendLine($@"from ( ");
            strSql.AppendLine($@"  select LogEntry.FSourceFromid,FSrcBillId,LogEntry.FCURWRITTENOFFAMOUNTFOR ");
            strSql.AppendLine($@"  from T_AR_RECMacthLog PayLog ");
            strSql.AppendLine($@"  inner join T_AR_RECMacthLogENTRY LogEntry on PayLog.Fid = LogEntry.Fid ");
            strSql.AppendFormat("  where LogEntry.FSourceFromid = 'AR_RECEIVEBILL' and PayLog.FReportDate > {0} ", systemTime);
            strSql.AppendLine($@") data group by data.FSourceFromid,data.FSrcBillId ");
            strSql.AppendLine($@") t2 on a.FId = t2.FSrcBillId ");
            // The organization id is the only bound parameter in this statement; the timestamp is
            // inline text.
            strSql.AppendFormat(@" where a.fsettleorgid={0} AND a.FDOCUMENTSTATUS='C' AND a.FCANCELSTATUS<>'B' ", settleOrgId.ToSqlParamItem('@'));
            DBUtils.Execute(ctx, strSql.ToString(), strSql.SqlParams.ToArray());
        }

        /// <summary>
        /// 获取退款数据并插入临时表SQL
        /// </summary>
        private void GetRefundDataSql(Context ctx, string tmpTableName, long settleOrgId)
        {
            // Mirrors GetReceiveDataSql for refund bills, with the same entry filter, start-date
            // rule and later-write-off add-back, but the amount keeps a positive sign. Refunds
            // therefore offset receipts in the bucket sums rather than reducing receivables.
            string systemTime = "{ts'" + CommonFunction.GetSystemTime(ctx).ToString("yyyy-MM-dd 23:59:59") + "'}";
            SqlParamStringBuilder strSql = new SqlParamStringBuilder();
            strSql.AppendLine($@"insert into {tmpTableName} ");
            strSql.AppendLine($@"( FID,FBillNo,FEndDate,FFORMID,FSETTLEORGID,FNotWrittenOffAmount,FDigits,");
            strSql.AppendLine($@"FBalanceAmt)");
            strSql.AppendLine($@"select a.FID,a.FBillNo,a.FDate as FEndDate,'AR_REFUNDBILL' as FFORMID,a.fsettleorgid,");
            // Example: 80 still open on the refund entries plus 20 written off after today, at
            // settle rate 1, gives +100.
            strSql.AppendLine($@"(ISNULL(ENTRY.FNotWrittenOffAmountFor,0) + ISNULL(t2.FCURWRITTENOFFAMOUNTFOR,0)) * a.FSETTLERATE as FNotWrittenOffAmount,");
            strSql.AppendLine($@"isnull(t0.FAmountDigits,2) as FDigits,");
            strSql.AppendLine($@"(ISNULL(ENTRY.FNotWrittenOffAmountFor,0) + ISNULL(t2.FCURWRITTENOFFAMOUNTFOR,0)) * a.FSETTLERATE as FBalanceAmt ");
            strSql.AppendLine($@" from {"T_AR_REFUNDBILL"} a");
            strSql.AppendLine($@"inner join");
            // Uses FREFUNDAMOUNTFOR in place of the receipt entry total, with the same purpose
            // filter as receipts.
            strSql.AppendLine($@"(select FID, sum(FREFUNDAMOUNTFOR - FWRITTENOFFAMOUNTFOR) as FNotWrittenOffAmountFor 
                            from {"T_AR_REFUNDBILLENTRY"}
                            where  FPURPOSEID in (select fid from T_CN_RECPAYPURPOSE where FFINMANEGEMENT = '{(int) FinManagement.Invoice}')
                            group by FID) ENTRY on a.FID = ENTRY.FID");
            // Digits come from the currency on FMAINBOOKCURRID, falling back to 2.
            strSql.AppendLine($@"left join {"t_bd_currency"} t0 on a.FMAINBOOKCURRID = t0.FCurrencyID ");
            strSql.AppendLine($@" inner join {"T_BAS_SYSTEMPROFILE"} bas on a.Fpayorgid = bas.Forgid");
            strSql.AppendLine($@" and bas.Fcategory = 'AR' AND FKEY = 'ARStartDate' and ");
            strSql.AppendLine($@" ((a.fdate >= TO_DATE(FVALUE,'yyyy-MM-dd HH24:mi:ss') and a.FISINIT = '0') ");
            strSql.AppendLine($@" or (a.fdate <= TO_DATE(FVALUE, 'yyyy-MM-dd HH24:mi:ss') and a.FISINIT = '1'))");
            strSql.AppendLine($@"left join ( ");
            strSql.AppendLine($@"  select data.FSourceFromid,data.FSrcBillId,isnull(sum(data.FCURWRITTENOFFAMOUNTFOR),0) as FCURWRITTENOFFAMOUNTFOR ");
            strSql.AppendLine($@"  from ( ");
            strSql.AppendLine($@"  select LogEntry.FSourceFromid,FSrcBillId,LogEntry.FCURWRITTENOFFAMOUNTFOR ");
            strSql.AppendLine($@"  from T_AR_RECMacthLog PayLog ");
            strSql.AppendLine($@"  inner join T_AR_RECMacthLogENTRY LogEntry on PayLog.Fid = LogEntry.Fid ");
            // Only log entries whose source form is 'AR_REFUNDBILL' and whose report date is after
            // the end of today are added back.
            strSql.AppendFormat("  where LogEntry.FSourceFromid = 'AR_REFUNDBILL' and PayLog.FReportDate > {0} ", systemTime);
            strSql.AppendLine($@") data  group by data.FSourceFromid,data.FSrcBillId ");
            strSql.AppendLine($@" ) t2 on a.FId = t2.FSrcBillId");
            strSql.AppendFormat(@"  where a.FSETTLEORGID={0} AND a.FDOCUMENTSTATUS='C' AND a.FCANCELSTATUS<>'B' ", settleOrgId.ToSqlParamItem('@'));
            DBUtils.Execute(ctx, strSql.ToString(), strSql.SqlParams.ToArray());
        }


        /// <summary>
        /// 获取其他应收的数据并插入临时表SQL
        /// </summary>
        private void GetOtherReceivableDataSql(Context ctx, string tmpTableName, long settleOrgId)
        {
            // Stages other-receivable bills at header level. Each bill contributes one row, using
            // its header FAMOUNT and FENDDATE, minus AR and AP write-offs reported up to the end
            // of today, times the header exchange rate.
            SqlParamStringBuilder strSql = new SqlParamStringBuilder();
            string systemTime = CommonFunction.GetSystemTime(ctx).ToString("yyyy-MM-dd 23:59:59");
            strSql.AppendLine($@"insert into {tmpTableName} ");
            strSql.AppendLine($@"( FID,FBillNo,FEndDate,FFORMID,FSETTLEORGID,FNotWrittenOffAmount,FDigits,");
            strSql.AppendLine($@"FBalanceAmt)");
            strSql.AppendLine($@"select a.FID,a.FBillNo,a.FENDDATE as FEndDate,'AR_OtherRecAble' as FFORMID,a.fsettleorgid,");
            // Example: FAMOUNT 500, AR write-off 30 and AP write-off 10 at rate 2 gives 500 - 20 -
            // 60 = 420.
            strSql.AppendLine($@"(a.FAMOUNT - ISNULL(APmatchRecord.FCURWRITTENOFFAMOUNTFOR,0) * a.FExchangeRate - ISNULL(ARmatchRecord.FCURWRITTENOFFAMOUNTFOR,0) * a.FExchangeRate ) as FNotWrittenOffAmount,");
            strSql.AppendLine($@"isnull(t0.FAmountDigits,2) as FDigits,");
            strSql.AppendLine($@"(a.FAMOUNT - ISNULL(APmatchRecord.FCURWRITTENOFFAMOUNTFOR,0) * a.FExchangeRate - ISNULL(ARmatchRecord.FCURWRITTENOFFAMOUNTFOR,0) * a.FExchangeRate ) as FBalanceAmt ");
            strSql.AppendLine($@"from {"T_AR_OTHERRECABLE"} a");
            // FDigits falls back to 2 when no currency row is found for FMAINBOOKSTDCURRID.
            strSql.AppendLine($@"left join {"t_bd_currency"} t0 on a.FMAINBOOKSTDCURRID = t0.FCurrencyID ");
            strSql.AppendLine($@"left join ( ");
            strSql.AppendLine($@"  select data1.FSourceFromid,data1.FSrcBillId,isnull(sum(data1.FCURWRITTENOFFAMOUNTFOR),0) as FCURWRITTENOFFAMOUNTFOR ");
            strSql.AppendLine($@"  from ( ");
            strSql.AppendLine($@"  select LogEntry.FSourceFromid,FSrcBillId,FSrcRowId,LogEntry.FCURWRITTENOFFAMOUNTFOR ");
            strSql.AppendLine($@"  from T_AR_RECMacthLog PayLog ");
            strSql.AppendLine($@"  inner join T_AR_RECMacthLogENTRY LogEntry on PayLog.Fid = LogEntry.Fid ");
            strSql.AppendLine($@"  where LogEntry.FSourceFromid = 'AR_OtherRecAble' ");
            strSql.AppendFormat(" and PayLog.FReportDate <= {0} And LogEntry.FSrcDate <= {0} ", "{ts'" + systemTime + "'}");
            strSql.AppendLine($@") data1 group by data1.FSourceFromid,data1.FSrcBillId ");
            // Here write-offs join on the bill id alone, so they are summed per bill. Each bill
            // yields a single joined row carrying the header amount.
            strSql.AppendLine($@" ) ARmatchRecord on a.FId = ARmatchRecord.FSrcBillId ");
            strSql.AppendLine($@"left join ( ");
            strSql.AppendLine($@" select data2.FSourceFromid,data2.FSrcBillId,isnull(sum(data2.FCURWRITTENOFFAMOUNTFOR),0) as FCURWRITTENOFFAMOUNTFOR ");
            strSql.AppendLine($@" from ( ");
            strSql.AppendLine($@" select LogEntry.FSourceFromid,FSrcBillId,FSrcRowId,LogEntry.FCURWRITTENOFFAMOUNTFOR ");
            strSql.AppendLine($@" from T_AP_PAYMatchLog PayLog ");
            strSql.AppendLine($@" inner join T_AP_PAYMatchLogENTRY LogEntry on PayLog.Fid = LogEntry.Fid ");
            strSql.AppendLine($@" where LogEntry.FSourceFromid = 'AR_OtherRecAble' ");
            strSql.AppendFormat(" and PayLog.FReportDate <= {0} And LogEntry.FSrcDate <= {0} ", "{ts'" + systemTime + "'}");
            strSql.AppendLine($@" ) data2 group by data2.FSourceFromid,data2.FSrcBillId ");
            strSql.AppendLine($@") APmatchRecord on a.FId = APmatchRecord.FSrcBillId ");
            // The organization id is interpolated here as literal digits; no ToSqlParamItem is
            // called, so this method adds no bound parameters.
            strSql.AppendFormat($@"  where a.fsettleorgid={settleOrgId} AND a.FDOCUMENTSTATUS='C' AND a.FCANCELSTATUS<>'B' ");
            DBUtils.Execute(ctx, strSql.ToString(), strSql.SqlParams.ToArray());
        }

        /// <summary>
        /// Buckets staged rows by age and writes one aggregate row per organization and FDigits
        /// into the analysis table. For each bucket key it left-joins a subquery over the same
        /// staging table that keeps only rows whose age falls in that bucket. Age is datediff in
        /// days from FEndDate to today. The bucket conditions do not overlap and together cover
        /// every age of 0 or more, so each kept row's amount lands in one bucket column.
        /// </summary>
        private void GetCalculateAgingSql(Context ctx, string tmpTableName, string tmpAnalysisTblName, Dictionary<int, int> balanceDct)
        {
            // A tab, used only to indent the generated SQL text.
            var sht = "\t";
            // A date-only literal, so ages are whole days counted from midnight today.
            var systemTime = "{ts'" + CommonFunction.GetSystemTime(ctx).ToString("yyyy-MM-dd") + "'}";
            SqlParamStringBuilder strSql = new SqlParamStringBuilder();
            strSql.AppendLine($@"insert into {tmpAnalysisTblName}(");
            strSql.AppendLine($@"FID,FBillNo,FEndDate,FFORMID,fsettleorgid,");
            strSql.AppendLine($@"FBalanceAmt,");
            for (int i = 0; i < 4; i++)
            {
                strSql.AppendLine($@"FBalance{i + 1}Amt,");
            }
            strSql.AppendLine($@"FDigits)");
            strSql.AppendLine($@"select");
            // The identity columns receive empty-string placeholders, because each inserted row is
            // an aggregate rather than a single bill.
            strSql.AppendLine($@"'' as FID,'' as FBillNo,'' as FEndDate,'' as FFormid,a.fsettleorgid,");
            strSql.AppendLine($@"sum(a.FNotWrittenOffAmount) as FBalanceAmt,");
            for (int i = 0; i < 4; i++)
            {
                // Sums each bucket column over the joined rows. For rows outside a bucket the left
                // join yields NULL, which SUM ignores.
                strSql.AppendLine($@"sum(t{i + 1}.FBalance{i + 1}Amt) as FBalance{i + 1}Amt,");
            }
            strSql.AppendLine($@"{"a.FDigits"} as FDigits ");
            strSql.AppendLine($@"from {tmpTableName} a");
            // Each branch looks up neighbouring limits by key value, so the generated SQL does not
            // depend on the enumeration order of the dictionary.
            foreach (int key in balanceDct.Keys)
            {
                strSql.AppendLine($@"left join");
                strSql.AppendLine($@"(");
                strSql.AppendLine($@"{sht}select FId, FBillNo,FEndDate,FNotWrittenOffAmount as FBalance{key + 1}Amt ");
                strSql.AppendLine($@"{sht}from {tmpTableName}");
                // Key 0 takes ages up to 30. The key whose limit is 0 (key 3) takes ages over
                // balanceDct[2] = 90. Keys 1 and 2 take ages over the previous limit and up to
                // their own, for example age 45 falls in key 1: over 30 and up to 60.
                if (key == 0)
                {
                    strSql.AppendLine($@"{sht}where  datediff(dd,{"FENDDATE"},{systemTime}) <= {balanceDct[key]}");
                }
                else if (balanceDct[key] == 0)
                {
                    strSql.AppendLine($@"{sht}where datediff(dd,{"FENDDATE"},{systemTime}) > {balanceDct[key - 1]} ");
                }
                else
                {
                    strSql.AppendLine($@"{sht}where datediff(dd,{"FENDDATE"},{systemTime}) > {balanceDct[key - 1]} and datediff(dd,{"FENDDATE"},{systemTime}) <= {balanceDct[key]}");
                }
                // Subquery rows are matched back to a on FId, FBillNo and FEndDate, and each alias
                // t1 to t4 is named after key+1.
                strSql.AppendLine($@") t{key + 1} on a.FId = t{key + 1}.FId and a.FBillNo = t{key + 1}.FBillNo and a.FEndDate = t{key + 1}.FEndDate ");
            }
            // Drops rows whose end date is after today. Those amounts are not aged, and
            // GetAnalysisData reports future plan lines separately as UnDue.
            strSql.AppendLine($@"where datediff(dd,a.FEndDate,{systemTime}) >= 0 ");
            // Grouping by FDigits as well means organizations with mixed digit settings get
            // several rows, which GetAnalysisData sums back together.
            strSql.Append($@" group by a.fsettleorgid,a.FDigits ");
            DBUtils.Execute(ctx, strSql.ToString(), strSql.SqlParams.ToArray());
        }

        #endregion



        /// <summary>
        /// Returns receivable totals for the first six calendar months of the current system year,
        /// keyed First to Sixth. Each UNION ALL branch tags rows with a month number from 1 to 6
        /// and a range from the first to the last day of that month. The outer query sums
        /// FALLAMOUNT per tag.
        /// </summary>
        public Dictionary<PublicEnums.partYearMonth,decimal> GetReceivableData(Context ctx, long settleOrgId)
        {
            Dictionary<PublicEnums.partYearMonth, decimal> dic = new Dictionary<PublicEnums.partYearMonth, decimal>();
            var systemTime = CommonFunction.GetSystemTime(ctx);
            int year = systemTime.Year;
            DateTime CurStartTime = new DateTime(year, 1, 1);
            DateTime receiveddate = CommonFunction.GetSystemTime(ctx);

            // Seeding all six keys with zero means months without bills still appear, with value
            // 0.
            dic.Add(PublicEnums.partYearMonth.First, 0.00M);
            dic.Add(PublicEnums.partYearMonth.Second, 0.00M);
            dic.Add(PublicEnums.partYearMonth.Third, 0.00M);
            dic.Add(PublicEnums.partYearMonth.Fourth, 0.00M);
            dic.Add(PublicEnums.partYearMonth.Fifth, 0.00M);
            dic.Add(PublicEnums.partYearMonth.Sixth, 0.00M);
            SqlParamStringBuilder sql = new SqlParamStringBuilder();
            sql.AppendFormat($@" SELECT SUM(FALLAMOUNT) AS FALLAMOUNT,FMONTHTYPE FROM (");
            sql.AppendFormat($@"SELECT b.FALLAMOUNT ,  6  AS FMONTHTYPE  ");
            // Branch 6 covers CurStartTime.AddMonths(5) through
            // CurStartTime.AddMonths(6).AddDays(-1), that is the sixth month of the year up to
            // midnight of its last day. The lower branches shift the same pattern down one month
            // each.
            sql.AppendFormat(@"  FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.fid=b.fid WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and a.fdate between {1} and {2}   ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(5).ToSqlParamItem('@'), CurStartTime.AddMonths(6).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat($@" union all SELECT b.FALLAMOUNT ,  5  AS FMONTHTYPE  ");
            sql.AppendFormat(@"  FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.fid=b.fid WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and a.fdate between {1} and {2}   ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(4).ToSqlParamItem('@'), CurStartTime.AddMonths(5).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat($@" union all SELECT b.FALLAMOUNT ,  4  AS FMONTHTYPE  ");
            sql.AppendFormat(@"  FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.fid=b.fid WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and a.fdate between {1} and {2}  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(3).ToSqlParamItem('@'), CurStartTime.AddMonths(4).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat($@" union all  SELECT b.FALLAMOUNT ,  3  AS FMONTHTYPE  ");
            sql.AppendFormat(@"  FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.fid=b.fid WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B'  and a.fdate between {1} and {2}  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(2).ToSqlParamItem('@'), CurStartTime.AddMonths(3).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat($@" union all SELECT b.FALLAMOUNT ,  2  AS FMONTHTYPE  ");
            sql.AppendFormat(@"  FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.fid=b.fid WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and a.fdate between {1} and {2}  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(1).ToSqlParamItem('@'), CurStartTime.AddMonths(2).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat($@" union all SELECT b.FALLAMOUNT ,  1  AS FMONTHTYPE  ");
            sql.AppendFormat(@"  FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.fid=b.fid WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and a.fdate between {1} and {2} ) temp GROUP BY FMONTHTYPE ", settleOrgId.ToSqlParamItem('@'), CurStartTime.ToSqlParamItem('@'), CurStartTime.AddMonths(1).AddDays(-1).ToSqlParamItem('@'));
            DynamicObjectCollection dynamicObjectCollection = DBUtils.ExecuteDynamicObject(ctx, sql.ToString(), null, null, CommandType.Text, sql.SqlParams.ToArray());
            // With no rows, the zero-seeded dictionary is returned unchanged.
            if (dynamicObjectCollection.IsNullOrEmptyOrWhiteSpace() || dynamicObjectCollection.Count <= 0)
            {
                return dic;
            }
            foreach (DynamicObject dynamicObject in dynamicObjectCollection)
            {
                // Tags are the literals 1 to 6, so the Int16 conversion cannot overflow. The
                // default branch ignores any other value.
                int i = Convert.ToInt16(dynamicObject["FMONTHTYPE"]);
                decimal value = Convert.ToDecimal(dynamicObject["FALLAMOUNT"]);
                switch (i)
                {
                    case 1:
                        dic[PublicEnums.partYearMonth.First] = value;
                        break;
                    case 2:
                        dic[PublicEnums.partYearMonth.Second] =value;
                        break;
                    case 3:
                        dic[PublicEnums.partYearMonth.Third] = value;
                        break;
                    case 4:
                        dic[PublicEnums.partYearMonth.Fourth] = value;
                        break;
                    case 5:
                        dic[PublicEnums.partYearMonth.Fifth] = value;
                        break;
                    case 6:
                        dic[PublicEnums.partYearMonth.Sixth] = value;
                        break;
                    default:
                        break;
                }
            }
            return dic ;
        }

        /// <summary>
        /// 获取近六段的应收账款
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="settleOrgId">结算组织ID</param>
        /// <returns>近六段的应收账款</returns>
        public Dictionary<int, decimal> GetNearYearReceivableData(Context ctx, long settleOrgId)
        {
            // Returns receivable totals for a rolling six months ending today, keyed by calendar
            // month number. CurStartTime is the first day of the month five months back. Example:
            // when now falls in February, the keys are 9, 10, 11, 12, 1 and 2. Six consecutive
            // months never repeat a month number, so the six Add calls cannot collide.
            Dictionary<int, decimal> dic = new Dictionary<int, decimal>();
            var now = CommonFunction.GetSystemTime(ctx).Date;
            var starTime = now.AddMonths(-5);
            DateTime CurStartTime = new DateTime(starTime.Year, starTime.Month, 1);
            dic.Add(now.AddMonths(-5).Month, 0.00M);
            dic.Add(now.AddMonths(-4).Month, 0.00M);
            dic.Add(now.AddMonths(-3).Month, 0.00M);
            dic.Add(now.AddMonths(-2).Month, 0.00M);
            dic.Add(now.AddMonths(-1).Month, 0.00M);
            dic.Add(now.Month, 0.00M);
            SqlParamStringBuilder sql = new SqlParamStringBuilder();
            /********近六个月应收账款数（从数据库近 6个月应收单中按月度统计应收账款的单据总金额（含业务类型为账单等所有类型的应收单）********/
            sql.AppendFormat($@" SELECT SUM(FALLAMOUNT) AS FALLAMOUNT,FMONTHTYPE  FROM (");
            // The current-month branch runs from the first of this month
            // (CurStartTime.AddMonths(5)) to today's date, not to month end. Its tag is the month
            // number, interpolated into the text.
            sql.AppendFormat($@"SELECT b.FALLAMOUNT ,  {now.Month} AS FMONTHTYPE   ");
            sql.AppendFormat(@"  FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.fid=b.fid WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and a.fdate between {1} and {2}   ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(5).ToSqlParamItem('@'), now.ToSqlParamItem('@'));
            sql.AppendFormat($@" union all SELECT b.FALLAMOUNT ,  {now.AddMonths(-1).Month}  AS FMONTHTYPE    ");
            // Each earlier branch spans one whole month, CurStartTime.AddMonths(k) to
            // AddMonths(k+1).AddDays(-1), and is tagged with the matching month number counted
            // back from now.
            sql.AppendFormat(@"  FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.fid=b.fid WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and a.fdate between {1} and {2}   ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(4).ToSqlParamItem('@'), CurStartTime.AddMonths(5).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat($@" union all SELECT b.FALLAMOUNT ,  {now.AddMonths(-2).Month}  AS FMONTHTYPE   ");
            sql.AppendFormat(@"  FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.fid=b.fid WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and a.fdate between {1} and {2}  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(3).ToSqlParamItem('@'), CurStartTime.AddMonths(4).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat($@" union all  SELECT b.FALLAMOUNT ,  {now.AddMonths(-3).Month}  AS FMONTHTYPE  ");
            sql.AppendFormat(@"  FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.fid=b.fid WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B'  and a.fdate between {1} and {2}  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(2).ToSqlParamItem('@'), CurStartTime.AddMonths(3).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat($@" union all SELECT b.FALLAMOUNT ,  {now.AddMonths(-4).Month}  AS FMONTHTYPE   ");
            sql.AppendFormat(@"  FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.fid=b.fid WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and a.fdate between {1} and {2}  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(1).ToSqlParamItem('@'), CurStartTime.AddMonths(2).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat($@" union all SELECT b.FALLAMOUNT ,  {now.AddMonths(-5).Month}  AS FMONTHTYPE   ");
            sql.AppendFormat(@"  FROM T_AR_RECEIVABLE a inner join  t_AR_receivableFIN b on a.fid=b.fid WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and a.fdate between {1} and {2} ) temp  GROUP BY FMONTHTYPE ", settleOrgId.ToSqlParamItem('@'), CurStartTime.ToSqlParamItem('@'), CurStartTime.AddMonths(1).AddDays(-1).ToSqlParamItem('@'));
            DynamicObjectCollection dynamicObjectCollection = DBUtils.ExecuteDynamicObject(ctx, sql.ToString(), null, null, CommandType.Text, sql.SqlParams.ToArray());
            if (dynamicObjectCollection.IsNullOrEmptyOrWhiteSpace() || dynamicObjectCollection.Count <= 0)
            {
                return dic;
            }
            foreach (DynamicObject dynamicObject in dynamicObjectCollection)
            {
                int i = Convert.ToInt16(dynamicObject["FMONTHTYPE"]);
                decimal value = Convert.ToDecimal(dynamicObject["FALLAMOUNT"]);
                // The tags are the same six month numbers that were pre-seeded, so the update
                // branch is the one taken. A tag outside them would be added as a new key.
                if (dic.Keys.Contains(i))
                {
                    dic[i] = value;
                }
                else { dic.Add(i, value); }
            }
            return dic;
        }

        /// <summary>
        /// 获取收款单近六段数据
        /// </summary>
        public Dictionary<PublicEnums.partYearMonth, decimal> GetReceivebillData(Context ctx, long settleOrgId)
        {
            // Same first-half-of-year layout as GetReceivableData, but sums FRECEIVEAMOUNT
            // straight from receipt bill headers whose FBUSINESSTYPE is '1', with no join to a
            // detail table.
            Dictionary<PublicEnums.partYearMonth, decimal> dic = new Dictionary<PublicEnums.partYearMonth, decimal>();
            var systemTime = CommonFunction.GetSystemTime(ctx);
            int year = systemTime.Year;
            DateTime CurStartTime = new DateTime(year, 1, 1);
            DateTime receiveddate = CommonFunction.GetSystemTime(ctx);
            dic.Add(PublicEnums.partYearMonth.First, 0.00M);
            dic.Add(PublicEnums.partYearMonth.Second, 0.00M);
            dic.Add(PublicEnums.partYearMonth.Third, 0.00M);
            dic.Add(PublicEnums.partYearMonth.Fourth, 0.00M);
            dic.Add(PublicEnums.partYearMonth.Fifth, 0.00M);
            dic.Add(PublicEnums.partYearMonth.Sixth, 0.00M);
            SqlParamStringBuilder sql = new SqlParamStringBuilder();
            sql.AppendFormat($@" SELECT SUM(FRECEIVEAMOUNT) AS FRECEIVEAMOUNT,FMONTHTYPE FROM (");
            // Branch 6 covers the sixth month of the system year. The branches below step back one
            // month each down to branch 1, which starts at CurStartTime.
            sql.AppendFormat(@" SELECT FRECEIVEAMOUNT, 6 AS FMONTHTYPE FROM T_AR_RECEIVEBILL WHERE FSETTLEORGID ={0}  AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and fdate BETWEEN {1} AND {2}  AND  FBUSINESSTYPE='1'   ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(5).ToSqlParamItem('@'), CurStartTime.AddMonths(6).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat(@" UNION ALL SELECT FRECEIVEAMOUNT, 5 AS FMONTHTYPE FROM T_AR_RECEIVEBILL WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B'  and fdate BETWEEN {1} AND {2}  AND   FBUSINESSTYPE='1'  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(4).ToSqlParamItem('@'), CurStartTime.AddMonths(5).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat(@"  UNION ALL SELECT FRECEIVEAMOUNT, 4 AS FMONTHTYPE FROM T_AR_RECEIVEBILL WHERE FSETTLEORGID ={0}  AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and fdate BETWEEN {1} AND {2}  AND   FBUSINESSTYPE='1'  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(3).ToSqlParamItem('@'), CurStartTime.AddMonths(4).AddDays(-1).ToSqlParamItem('@'));   
            sql.AppendFormat(@"  UNION ALL SELECT FRECEIVEAMOUNT, 3 AS FMONTHTYPE FROM T_AR_RECEIVEBILL WHERE FSETTLEORGID ={0}  AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and fdate BETWEEN {1} AND {2}  AND  FBUSINESSTYPE='1'  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(2).ToSqlParamItem('@'), CurStartTime.AddMonths(3).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat(@" UNION ALL SELECT FRECEIVEAMOUNT, 2 AS FMONTHTYPE FROM T_AR_RECEIVEBILL WHERE FSETTLEORGID ={0} AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and fdate BETWEEN {1} AND {2}  AND   FBUSINESSTYPE='1'  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(1).ToSqlParamItem('@'), CurStartTime.AddMonths(2).AddDays(-1).ToSqlParamItem('@'));
            sql.AppendFormat(@" UNION ALL SELECT FRECEIVEAMOUNT, 1 AS FMONTHTYPE FROM T_AR_RECEIVEBILL WHERE FSETTLEORGID ={0}  AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and fdate BETWEEN {1} AND {2}  AND   FBUSINESSTYPE='1' ) temp GROUP BY FMONTHTYPE ", settleOrgId.ToSqlParamItem('@'), CurStartTime.ToSqlParamItem('@'), CurStartTime.AddMonths(1).AddDays(-1).ToSqlParamItem('@'));
            DynamicObjectCollection dynamicObjectCollection = DBUtils.ExecuteDynamicObject(ctx, sql.ToString(), null, null, CommandType.Text, sql.SqlParams.ToArray());
            // With no rows, all six months keep their seeded 0.
            if (dynamicObjectCollection.IsNullOrEmptyOrWhiteSpace() || dynamicObjectCollection.Count <= 0)
            {
                return dic;
            }
            foreach (DynamicObject dynamicObject in dynamicObjectCollection)
            {
                int i = Convert.ToInt16(dynamicObject["FMONTHTYPE"]);
                decimal value = Convert.ToDecimal(dynamicObject["FRECEIVEAMOUNT"]);
                switch (i)
                {
                    case 1:
                        dic[PublicEnums.partYearMonth.First] = value;
                        break;
                    case 2:
                        dic[PublicEnums.partYearMonth.Second] = value;
                        break;
                    case 3:
                        dic[PublicEnums.partYearMonth.Third] = value;
                        break;
                    case 4:
                        dic[PublicEnums.partYearMonth.Fourth] = value;
                        break;
                    case 5:
                        dic[PublicEnums.partYearMonth.Fifth] = value;
                        break;
                    case 6:
                        dic[PublicEnums.partYearMonth.Sixth] = value;
                        break;
                    default:
                        break;
                }
            }
            return dic;
        }

        /// <summary>
        /// 获取近六段收款单数据
        /// </summary>
        public Dictionary<int, decimal> GetNearYearReceivebillData(Context ctx, long settleOrgId)
        {
            // Rolling six-month receipt totals ending today, keyed by month number. It uses the
            // same window and key rules as GetNearYearReceivableData, and the same receipt filters
            // as GetReceivebillData.
            Dictionary<int, decimal> dic = new Dictionary<int, decimal>();
            var now = CommonFunction.GetSystemTime(ctx).Date;
            var starTime = now.AddMonths(-5);
            DateTime CurStartTime = new DateTime(starTime.Year, starTime.Month, 1);
            dic.Add(now.AddMonths(-5).Month, 0.00M);
            dic.Add(now.AddMonths(-4).Month, 0.00M);
            dic.Add(now.AddMonths(-3).Month, 0.00M);
            dic.Add(now.AddMonths(-2).Month, 0.00M);
            dic.Add(now.AddMonths(-1).Month, 0.00M);
            dic.Add(now.Month, 0.00M);
            SqlParamStringBuilder sql = new SqlParamStringBuilder();
            /********近六个月数据（从数据库近 6个月收款单中按月度统计数据）********/
            sql.AppendFormat($@" SELECT SUM(FRECEIVEAMOUNT) AS FRECEIVEAMOUNT,FMONTHTYPE FROM (");
            // The month tag is passed as format argument {3}, a plain int rather than a parameter
            // item, so it is written into the SQL as digits. Arguments {0} to {2} are bound
            // parameters.
            sql.AppendFormat(@" SELECT FRECEIVEAMOUNT, {3} AS FMONTHTYPE  FROM T_AR_RECEIVEBILL WHERE FSETTLEORGID ={0}  
                                  AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and fdate BETWEEN {1} AND {2}  AND  FBUSINESSTYPE='1'   ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(5).ToSqlParamItem('@'), now.ToSqlParamItem('@'), now.Month);
            sql.AppendFormat(@" UNION ALL SELECT FRECEIVEAMOUNT, {3} AS FMONTHTYPE  FROM T_AR_RECEIVEBILL WHERE FSETTLEORGID ={0} 
                                   AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B'  and fdate BETWEEN {1} AND {2}  AND   FBUSINESSTYPE='1'  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(4).ToSqlParamItem('@'), CurStartTime.AddMonths(5).AddDays(-1).ToSqlParamItem('@'), now.AddMonths(-1).Month);
            sql.AppendFormat(@"  UNION ALL SELECT FRECEIVEAMOUNT, {3} AS FMONTHTYPE  FROM T_AR_RECEIVEBILL WHERE FSETTLEORGID ={0}  
                                   AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and fdate BETWEEN {1} AND {2}  AND   FBUSINESSTYPE='1'  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(3).ToSqlParamItem('@'), CurStartTime.AddMonths(4).AddDays(-1).ToSqlParamItem('@'), now.AddMonths(-2).Month);            
            sql.AppendFormat(@"  UNION ALL SELECT FRECEIVEAMOUNT, {3} AS FMONTHTYPE  FROM T_AR_RECEIVEBILL WHERE FSETTLEORGID ={0}  
                                    AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and fdate BETWEEN {1} AND {2}  AND  FBUSINESSTYPE='1'  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(2).ToSqlParamItem('@'), CurStartTime.AddMonths(3).AddDays(-1).ToSqlParamItem('@'), now.AddMonths(-3).Month);
            sql.AppendFormat(@" UNION ALL SELECT FRECEIVEAMOUNT, {3} AS FMONTHTYPE  FROM T_AR_RECEIVEBILL WHERE FSETTLEORGID ={0} 
                                 AND FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and fdate BETWEEN {1} AND {2}  AND   FBUSINESSTYPE='1'  ", settleOrgId.ToSqlParamItem('@'), CurStartTime.AddMonths(1).ToSqlParamItem('@'), CurStartTime.AddMonths(2).AddDays(-1).ToSqlParamItem('@'), now.AddMonths(-4).Month);
            sql.AppendFormat(@" UNION ALL SELECT FRECEIVEAMOUNT, {3} AS FMONTHTYPE FROM T_AR_RECEIVEBILL WHERE FSETTLEORGID ={0}  AND 
                           FDOCUMENTSTATUS='C' AND FCANCELSTATUS<>'B' and fdate BETWEEN {1} AND {2}  AND   FBUSINESSTYPE='1' ) temp GROUP BY FMONTHTYPE ", settleOrgId.ToSqlParamItem('@'), CurStartTime.ToSqlParamItem('@'), CurStartTime.AddMonths(1).AddDays(-1).ToSqlParamItem('@'), now.AddMonths(-5).Month);
            DynamicObjectCollection dynamicObjectCollection = DBUtils.ExecuteDynamicObject(ctx, sql.ToString(), null, null, CommandType.Text, sql.SqlParams.ToArray());
            if (dynamicObjectCollection.IsNullOrEmptyOrWhiteSpace() || dynamicObjectCollection.Count <= 0)
            {
                return dic;
            }
            foreach (DynamicObject dynamicObject in dynamicObjectCollection)
            {
                int i = Convert.ToInt16(dynamicObject["FMONTHTYPE"]);
                decimal value = Convert.ToDecimal(dynamicObject["FRECEIVEAMOUNT"]);
                // Tags match the pre-seeded month keys, so the update branch replaces the zero
                // with the month's sum.
                if (dic.Keys.Contains(i))
                {
                    dic[i] = value;
                }
                else
                { dic.Add(i, value); }
            }
            return dic;
        }
    }
}
