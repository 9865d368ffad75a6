/*
 * Turns AR or AP match (write-off) logs into credit usage detail rows. NewActualUpdateMatchCredit
 * gathers the written-off amount per source bill into a session temp table. It sums those amounts
 * per credit archive entry and currency into a second temp table, then logs them to
 * T_CRE_CREDITUSEDETAIL. When material or material-group archives are involved, GetAllocationRow
 * splits each bill's amount across its entry rows, and a second per-entry pass is summed and
 * logged. When a write-off is being cancelled, the method also clears the matching
 * T_CRE_TMPENTRY_CRE entries at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用管理服务
    /// </summary>
    public partial class CreditService : ICreditService
    {
        #region 额度匹配
        /// <summary>
        /// Runs for one batch of match log ids, so every detail row written here carries the first
        /// log id as its bill id. IsCheck picks the sign of the logged amounts and whether the
        /// cancel-only extra sources and the T_CRE_TMPENTRY_CRE cleanup run. Both temp tables are
        /// created inside the session scope and are dropped at the end of the normal path.
        /// </summary>
        public void NewActualUpdateMatchCredit(Context ctx, List<long> LogIds, string SubsysId, bool IsCheck)
        {
            using (var se = new SessionScope())
            {
                //回写额度占用单据临时表
                string writelist = CreditUtils.CreateTempWriteTable(ctx);
                //回写额度使用临时汇总表
                string sumtable = CreditUtils.CreateTempSumWriteTable(ctx);
                // The joined string is not referenced by the later SQL, which receives the ids
                // through the @FID table parameter instead.
                string fids = string.Join(",", LogIds);
                // Any subsystem id other than "AR" (compared case-insensitively) reads the AP
                // pay-match log entries.
                string matchsource = SubsysId.EqualsIgnoreCase("AR") ? "T_AR_RECMACTHLOGENTRY" : "T_AP_PAYMATCHLOGENTRY";
                int number = LogIds.Count();
                // The subquery splits @FID into a single-column set of ids. The cardinality hint
                // gives the optimizer the id count, so 3 log ids produce "cardinality(ss 3)".
                string fcursortbalanceid = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)",number.ToString());
                // First pass: one FTYPE '0' row per source form and source bill, holding the total
                // written off across all selected log entries. Two log lines of 100 and 50 against
                // the same receivable give a single row of 150.
                string insertwritebilllist = string.Format(@"INSERT INTO {0} (FTYPE,FSOURCEFROMID,FSRCBILLID,FCURWRITTENOFFAMOUNTFOR)
SELECT '0' AS FTYPE,T1.FSOURCEFROMID,T1.FSRCBILLID,sum(T1.FCURWRITTENOFFAMOUNTFOR) AS FCURWRITTENOFFAMOUNTFOR
FROM {1} T1
INNER JOIN {2} TD ON T1.FID = TD.FID
GROUP BY T1.FSOURCEFROMID,T1.FSRCBILLID 
", writelist, matchsource, fcursortbalanceid);
                // The log ids go in as an integer-table parameter bound to the @FID placeholder
                // used inside the split subquery.
                SqlParam sqlParam = new SqlParam("@FID", KDDbType.udt_inttable, LogIds.ToArray());
                DBUtils.Execute(ctx, insertwritebilllist, sqlParam);
                // The sign is spliced into "0{sign}FWRITTENOFFAMOUNT" in the detail inserts. A
                // summed amount of -300 is therefore logged as -300 when checking and as 300 when
                // cancelling.
                string Symbol = IsCheck ? "+" : "-";
                var tempsql = string.Empty;
                //核销于核销取消时判断是否为现金信用政策单据
                if (!IsCheck)
                {
                    // Only when cancelling, entries recorded in T_CRE_TMPENTRY_CRE but absent from
                    // the bill's own credit table are also counted. These use the same sign rules
                    // as the main query: negated for receivables, other receivables and refunds,
                    // and positive for receive bills.
                    tempsql = string.Format(@"UNION ALL
SELECT distinct t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {0} t1
join T_AR_RECEIVABLEENTRY e on t1.FSRCBILLID=e.FID
join T_CRE_TMPENTRY_CRE t2 on e.FENTRYID = t2.FENTRYID AND t2.FBILLFORMID = 'AR_receivable'
WHERE t1.FSOURCEFROMID = 'AR_receivable'  AND t2.FBILLCREDITAMOUNT <> 0 
    AND t2.FENTRYID NOT IN (SELECT FENTRYID FROM T_AR_RECEIVABLEENTRY_CRE)
UNION ALL
SELECT distinct t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {0} t1
join T_AR_OTHERRECABLEENTRY e on t1.FSRCBILLID=e.FID
join T_CRE_TMPENTRY_CRE t2 on e.FENTRYID = t2.FENTRYID AND t2.FBILLFORMID = 'AR_OtherRecAble'
WHERE t1.FSOURCEFROMID = 'AR_OtherRecAble'  AND t2.FBILLCREDITAMOUNT <> 0 
    AND t2.FENTRYID NOT IN (SELECT FENTRYID FROM T_AR_ORENTRY_CRE)
UNION ALL
SELECT distinct t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {0} t1
join T_AR_RECEIVEBILLENTRY e on t1.FSRCBILLID=e.FID
join T_CRE_TMPENTRY_CRE t2 on e.FENTRYID = t2.FENTRYID AND t2.FBILLFORMID = 'AR_RECEIVEBILL'
WHERE t1.FSOURCEFROMID = 'AR_RECEIVEBILL'  AND t2.FBILLCREDITAMOUNT <> 0 
    AND t2.FENTRYID NOT IN (SELECT FENTRYID FROM T_AR_RECEIVEENTRY_CRE)
UNION ALL
SELECT distinct t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {0} t1
join T_AR_REFUNDBILLENTRY e on t1.FSRCBILLID=e.FID
join T_CRE_TMPENTRY_CRE t2 on e.FENTRYID = t2.FENTRYID AND t2.FBILLFORMID = 'AR_REFUNDBILL' 
WHERE t1.FSOURCEFROMID = 'AR_REFUNDBILL'  AND t2.FBILLCREDITAMOUNT <> 0
    AND t2.FENTRYID NOT IN (SELECT FENTRYID FROM T_AR_REFUNDENTRY_CRE)", writelist);
                }
                //执行前台临时表
                insertwritebilllist = string.Format(@"INSERT INTO {0}(FORGID,FARCHIVEENTRYID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FWRITTENOFFAMOUNT)
SELECT 0 AS FORGID,FARCHIVEENTRYID,0 AS FDEPTID,' ' AS FOBJECTTYPE,0 AS FOBJECTID,FCURRENCYID,SUM(FWRITTENOFFAMOUNT) AS FWRITTENOFFAMOUNT
FROM (
SELECT distinct t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {1} t1
join T_AR_RECEIVABLEENTRY e on t1.FSRCBILLID=e.FID
join T_AR_RECEIVABLEENTRY_CRE t2 on e.FENTRYID = t2.FENTRYID 
WHERE t1.FSOURCEFROMID = 'AR_receivable' AND t2.FBILLCREDITAMOUNT <> 0
UNION ALL
SELECT distinct t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {1} t1
join T_AR_RECEIVEBILLENTRY e on t1.FSRCBILLID=e.FID
join T_AR_RECEIVEENTRY_CRE t2 on e.FENTRYID = t2.FENTRYID 
WHERE t1.FSOURCEFROMID = 'AR_RECEIVEBILL'  AND t2.FBILLCREDITAMOUNT <> 0
UNION ALL
SELECT distinct t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {1} t1
join T_AR_REFUNDBILLENTRY e on t1.FSRCBILLID=e.FID
join T_AR_REFUNDENTRY_CRE t2 on e.FENTRYID = t2.FENTRYID 
WHERE t1.FSOURCEFROMID = 'AR_REFUNDBILL'  AND t2.FBILLCREDITAMOUNT <> 0
UNION ALL
SELECT distinct t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {1} t1
join T_AR_OTHERRECABLEENTRY e on t1.FSRCBILLID=e.FID
join T_AR_ORENTRY_CRE t2 on e.FENTRYID = t2.FENTRYID 
WHERE t1.FSOURCEFROMID = 'AR_OtherRecAble'  AND t2.FBILLCREDITAMOUNT <> 0
{2}
) t
GROUP BY FARCHIVEENTRYID,FCURRENCYID", sumtable, writelist, tempsql);
                // The sum is grouped per archive entry and currency. Receivable, refund and
                // other-receivable amounts are negated, and receive-bill amounts are kept
                // positive. For example, a receivable of 300 matched with a receive bill of 300 on
                // the same archive entry nets to 0. The returned count is the number of grouped
                // rows inserted.
                int rowcount = DBUtils.Execute(ctx, insertwritebilllist);
                // When no bill maps to any credit archive entry, the method stops here, so nothing
                // is logged and the remaining steps do not run.
                if (rowcount == 0) return;
                long sourcemyentryid = LogIds[0];
                // The system time from the time service, not the local clock, stamps every detail
                // row of this call.
                var timera = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
                var dt = timera.GetSystemDateTime(ctx);
                // Each summed row is joined to its archive entry and header to pick up the
                // organisation, object type, scope and sales fields. Only the customer, group
                // customer, department, saler, sale group and organisation object types listed
                // here are logged in this pass. Each row gets a fresh NEWID() row id and the type
                // "WRITEOFF".
                insertwritebilllist = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCREDITAMOUNT,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FDATETIME,FSALERID,FSALEGROUPID ,FCUSTOMERID)
SELECT NEWID(),TH.FORGID,TH.FOBJECTTYPE,TE.FOBJECTID,T1.FCURRENCYID,0{0}FWRITTENOFFAMOUNT,TH.FCTRLSCOPE,T1.FARCHIVEENTRYID,TH.FDEPTID,'{1}',' ',{2} ,{3},TH.FSALERID,TH.FSALEGROUPID ,TH.FCUSTOMERID
FROM {4} T1
JOIN T_CRE_CUSTARCHIVESENTRY TE ON T1.FARCHIVEENTRYID = TE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TH ON TE.FID = TH.FID
WHERE TH.FOBJECTTYPE IN ('BD_Customer','BD_GroupCustomer','BD_Department','BD_Saler','BD_SaleGroup','ORG_Organizations') ", Symbol, "WRITEOFF", sourcemyentryid.ToString(), dt.ToKSQlFormat(), sumtable);
                DBUtils.Execute(ctx, insertwritebilllist);

                //执行物料与物料组额度扣减
                string matchobjlist = string.Format(@"SELECT COUNT(1) FROM T_CRE_CUSTARCHIVES TH
JOIN T_CRE_CUSTARCHIVESENTRY TE ON TH.FID = TE.FID
WHERE TH.FOBJECTTYPE IN ('{0}','{1}') AND TE.FENTRYID IN (SELECT FARCHIVEENTRYID FROM {2}) ", "BD_MATERIAL", "BD_MATERIALGROUP", sumtable);
                // Counts whether any summed archive entry belongs to a material or material-group
                // archive. The 0 argument is the value used when the scalar comes back empty.
                var objcnt = DBUtils.ExecuteScalar<int>(ctx, matchobjlist, 0);
                if (objcnt > 0)
                {
                    // Builds the per-bill entry lists with their allocated shares. The queries
                    // below read FTYPE '1' rows keyed by FSRCENTRYID from the same write table, so
                    // this allocation and write must happen before them.
                    var fentryobjlist = GetAllocationRow(ctx, writelist);
                    //回写物料汇总表
                    WriteAllocationRowToTable(ctx, fentryobjlist, writelist);
                    tempsql = string.Empty;
                    //核销于核销取消时判断是否为现金信用政策单据
                    if (!IsCheck)
                    {
                        // Cancel-only extra sources for the entry-level pass. They join on
                        // FSRCENTRYID instead of the bill id and cover receivables, receive bills
                        // and refunds.
                        tempsql = string.Format(@"UNION ALL
SELECT distinct t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {0} t1
join T_CRE_TMPENTRY_CRE t2 on t1.FSRCENTRYID = t2.FENTRYID  AND t2.FBILLFORMID = 'AR_receivable'
WHERE t1.FTYPE='1' AND t1.FSOURCEFROMID = 'AR_receivable'  AND t2.FBILLCREDITAMOUNT <> 0 
    AND t2.FENTRYID NOT IN (SELECT FENTRYID FROM T_AR_RECEIVABLEENTRY_CRE)
UNION ALL
SELECT distinct t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {0} t1
join T_CRE_TMPENTRY_CRE t2 on t1.FSRCENTRYID = t2.FENTRYID  AND t2.FBILLFORMID = 'AR_RECEIVEBILL'
WHERE t1.FTYPE='1' AND t1.FSOURCEFROMID = 'AR_RECEIVEBILL'  AND t2.FBILLCREDITAMOUNT <> 0
    AND t2.FENTRYID NOT IN (SELECT FENTRYID FROM T_AR_RECEIVEENTRY_CRE)
UNION ALL
SELECT distinct t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {0} t1
join T_CRE_TMPENTRY_CRE t2 on t1.FSRCENTRYID = t2.FENTRYID  AND t2.FBILLFORMID = 'AR_REFUNDBILL' 
WHERE t1.FTYPE='1' AND t1.FSOURCEFROMID = 'AR_REFUNDBILL'  AND t2.FBILLCREDITAMOUNT <> 0
    AND t2.FENTRYID NOT IN (SELECT FENTRYID FROM T_AR_REFUNDENTRY_CRE)", writelist);
                    }
                    //执行后台临时表
                    insertwritebilllist = string.Format(@"INSERT INTO {0}(FORGID,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FWRITTENOFFAMOUNT)
SELECT 0 AS FORGID,FARCHIVEENTRYID,0 AS FCUSTOMERID,0 AS FDEPTID,' ' AS FOBJECTTYPE,0 AS FOBJECTID,FCURRENCYID,SUM(FWRITTENOFFAMOUNT) AS FWRITTENOFFAMOUNT
FROM (
SELECT t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {1} t1
join T_AR_RECEIVABLEENTRY_CRE t2 on t1.FSRCENTRYID = t2.FENTRYID 
WHERE t1.FTYPE='1' AND t1.FSOURCEFROMID = 'AR_receivable' AND t2.FBILLCREDITAMOUNT <> 0
UNION ALL
SELECT t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {1} t1
join T_AR_RECEIVEENTRY_CRE t2 on t1.FSRCENTRYID = t2.FENTRYID 
WHERE t1.FTYPE='1' AND t1.FSOURCEFROMID = 'AR_RECEIVEBILL'  AND t2.FBILLCREDITAMOUNT <> 0
UNION ALL
SELECT t1.FSRCBILLID,t2.FARCHIVEENTRYID AS FARCHIVEENTRYID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {1} t1
join T_AR_REFUNDENTRY_CRE t2 on t1.FSRCENTRYID = t2.FENTRYID 
WHERE t1.FTYPE='1' AND t1.FSOURCEFROMID = 'AR_REFUNDBILL'  AND t2.FBILLCREDITAMOUNT <> 0
{2}
) t
GROUP BY FARCHIVEENTRYID,FCURRENCYID", sumtable, writelist, tempsql);
                    // The first pass's rows are cleared from the sum table, so only the per-row
                    // amounts are logged below.
                    DBUtils.Execute(ctx, string.Format("DELETE FROM {0}", sumtable));
                    // Refills the sum table with per-entry totals, grouped again by archive entry
                    // and currency with the same sign rules as the first pass.
                    DBUtils.Execute(ctx, insertwritebilllist);
                    // Logs only material and material-group archives. Unlike the first pass, it
                    // writes the customer from the header but no saler or sale group columns.
                    insertwritebilllist = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FCUSTOMERID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCREDITAMOUNT,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FDATETIME)
SELECT NEWID(),TH.FORGID,TH.FCUSTOMERID,TH.FOBJECTTYPE,TE.FOBJECTID,T1.FCURRENCYID,0{0}FWRITTENOFFAMOUNT,TH.FCTRLSCOPE,T1.FARCHIVEENTRYID,TH.FDEPTID,'{1}',' ',{2} ,{3}
FROM {4} T1
JOIN T_CRE_CUSTARCHIVESENTRY TE ON T1.FARCHIVEENTRYID = TE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TH ON TE.FID = TH.FID
WHERE TH.FOBJECTTYPE IN ('BD_MATERIAL','BD_MATERIALGROUP') ", Symbol, "WRITEOFF", sourcemyentryid.ToString(), dt.ToKSQlFormat(), sumtable);
                    DBUtils.Execute(ctx, insertwritebilllist);
                }
                //取消核销时反写核销判断临时表
                if (!IsCheck)
                {
                    // These deletes run only after both summing passes have read
                    // T_CRE_TMPENTRY_CRE. Deleting earlier would drop those cash-policy entries
                    // from the cancelled totals. Each delete limits itself to one form id and the
                    // entries of bills in the first-pass FTYPE '0' rows.
                    insertwritebilllist = string.Format(@"DELETE T_CRE_TMPENTRY_CRE WHERE FBILLFORMID = 'AR_RECEIVEBILL' AND  FENTRYID IN (SELECT e.FENTRYID
FROM {0} t1
join T_AR_RECEIVEBILLENTRY e on t1.FSRCBILLID=e.FID
WHERE t1.FTYPE = '0' AND t1.FSOURCEFROMID = 'AR_RECEIVEBILL' ) ", writelist);
                    DBUtils.Execute(ctx, insertwritebilllist);
                    insertwritebilllist = string.Format(@"DELETE T_CRE_TMPENTRY_CRE WHERE FBILLFORMID = 'AR_REFUNDBILL' AND  FENTRYID IN (SELECT e.FENTRYID
FROM {0} t1
join T_AR_REFUNDBILLENTRY e on t1.FSRCBILLID=e.FID
WHERE t1.FTYPE = '0' AND t1.FSOURCEFROMID = 'AR_REFUNDBILL' ) ", writelist);
                    DBUtils.Execute(ctx, insertwritebilllist);
                    insertwritebilllist = string.Format(@"DELETE T_CRE_TMPENTRY_CRE WHERE FBILLFORMID = 'AR_receivable' AND  FENTRYID IN (SELECT e.FENTRYID
FROM {0} t1
join T_AR_RECEIVABLEENTRY e on t1.FSRCBILLID=e.FID
WHERE t1.FTYPE = '0' AND t1.FSOURCEFROMID = 'AR_receivable' ) ", writelist);
                    DBUtils.Execute(ctx, insertwritebilllist);
                    insertwritebilllist = string.Format(@"DELETE T_CRE_TMPENTRY_CRE WHERE FBILLFORMID = 'AR_OtherRecAble' AND  FENTRYID IN (SELECT e.FENTRYID
FROM {0} t1
join T_AR_OTHERRECABLEENTRY e on t1.FSRCBILLID=e.FID
WHERE t1.FTYPE = '0' AND t1.FSOURCEFROMID = 'AR_OtherRecAble' ) ", writelist);
                    DBUtils.Execute(ctx, insertwritebilllist);
                }
                // Releases both session temp tables once all inserts and deletes that read them
                // have finished.
                DBUtils.DropSessionTemplateTable(ctx, writelist);
                DBUtils.DropSessionTemplateTable(ctx, sumtable);
            }
        }

        /// <summary>
        /// 获取核销明细行的分配汇总信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempwritetable">临时核销表，只含单据行</param>
        /// <returns>以核销的单据行 和 需要参与分配的单据物料行 为行，Value为每行的物料金额</returns>
        private Dictionary<string, List<CREPartionRow>> GetAllocationRow(Context ctx, string tempwritetable)
        {
            // Keyed by "formId|billId", for example "AR_receivable|1001". Each value lists that
            // bill's entry rows for the allocation.
            Dictionary<string, List<CREPartionRow>> fentryobjlist = new Dictionary<string, List<CREPartionRow>>();
            //应收单
            string sqlfilter = string.Format(@"SELECT T1.FID,T1.FENTRYID,T2.FCURRENCYID,T3.FAMOUNTDIGITS,T1.FALLAMOUNTFOR AS FENTRYAMOUNT,
T2.FALLAMOUNTFOR AS FBILLAMOUNT,TW.FCURWRITTENOFFAMOUNTFOR
FROM T_AR_RECEIVABLEENTRY T1
JOIN T_AR_RECEIVABLE T2 ON T1.FID = T2.FID
JOIN T_BD_CURRENCY T3 ON T2.FCURRENCYID = T3.FCURRENCYID 
JOIN {0} TW ON TW.FTYPE='0' AND TW.FSOURCEFROMID = 'AR_receivable' AND T1.FID = TW.FSRCBILLID ", tempwritetable);
            // Receivable entries use their own total amount as the allocation weight, and the bill
            // total is kept in billAmount. The written-off amount comes from the first-pass FTYPE
            // '0' row for the same bill.
            DynamicObjectCollection appentrycols = DBUtils.ExecuteDynamicObject(ctx, sqlfilter);
            var t1fsrcbillidformat = string.Empty;
            if (!ObjectUtils.IsNullOrEmpty(appentrycols) && appentrycols.Count > 0)
            {
                foreach (var item in appentrycols)
                {
                    t1fsrcbillidformat = "AR_receivable";
                    var bill_id = Convert.ToInt64(item["FID"]);
                    // Every entry of the same bill builds the same key, so all of them land in one
                    // list.
                    var fsourceformidkey = string.Format("{0}|{1}", t1fsrcbillidformat, bill_id.ToString());
                    // Returns the list stored under this key in fentryobjlist, and the new row is
                    // appended to it.
                    var fentryobj = GetBillPartionRow(fentryobjlist, fsourceformidkey);
                    CREPartionRow entryobj = new CREPartionRow();
                    entryobj.FormId = t1fsrcbillidformat;
                    entryobj.BillId = bill_id;
                    entryobj.EntryId = Convert.ToInt64(item["FENTRYID"]);
                    entryobj.billAmount = Convert.ToDecimal(item["FBILLAMOUNT"]);
                    entryobj.entryAmount = Convert.ToDecimal(item["FENTRYAMOUNT"]);
                    entryobj.preAmount = Convert.ToDecimal(item["FCURWRITTENOFFAMOUNTFOR"]);
                    // The currency's amount precision is later used to round this row's allocated
                    // share.
                    entryobj.AmountDigits = Convert.ToInt32(item["FAMOUNTDIGITS"]);
                    fentryobj.Add(entryobj);
                }
            }
            //预收款
            sqlfilter = string.Format(@"SELECT T1.FID,T1.FENTRYID,T2.FCURRENCYID,T3.FAMOUNTDIGITS,T1.FRECTOTALAMOUNTFOR AS FENTRYAMOUNT,
0 AS FBILLAMOUNT,TW.FCURWRITTENOFFAMOUNTFOR
FROM T_AR_RECEIVEBILLENTRY T1
JOIN T_AR_RECEIVEBILL T2 ON T1.FID = T2.FID
JOIN T_BD_CURRENCY T3 ON T2.FCURRENCYID = T3.FCURRENCYID 
JOIN {0} TW ON TW.FTYPE='0' AND TW.FSOURCEFROMID = 'AR_RECEIVEBILL' AND T1.FID = TW.FSRCBILLID ", tempwritetable);
            // Receive-bill entries are weighted by their total receive amount, with billAmount
            // fixed at 0.
            appentrycols = DBUtils.ExecuteDynamicObject(ctx, sqlfilter);
            if (!ObjectUtils.IsNullOrEmpty(appentrycols) && appentrycols.Count > 0)
            {
                foreach (var item in appentrycols)
                {
                    t1fsrcbillidformat = "AR_RECEIVEBILL";
                    var bill_id = Convert.ToInt64(item["FID"]);
                    var fsourceformidkey = string.Format("{0}|{1}", t1fsrcbillidformat, bill_id.ToString());
                    var fentryobj = GetBillPartionRow(fentryobjlist, fsourceformidkey);
                    CREPartionRow entryobj = new CREPartionRow();
                    entryobj.FormId = t1fsrcbillidformat;
                    entryobj.BillId = bill_id;
                    entryobj.EntryId = Convert.ToInt64(item["FENTRYID"]);
                    entryobj.billAmount = Convert.ToDecimal(item["FBILLAMOUNT"]);
                    entryobj.entryAmount = Convert.ToDecimal(item["FENTRYAMOUNT"]);
                    entryobj.preAmount = Convert.ToDecimal(item["FCURWRITTENOFFAMOUNTFOR"]);
                    entryobj.AmountDigits = Convert.ToInt32(item["FAMOUNTDIGITS"]);
                    fentryobj.Add(entryobj);
                }
            }
            //退款单
            sqlfilter = string.Format(@"SELECT T1.FID,T1.FENTRYID,T2.FCURRENCYID,T3.FAMOUNTDIGITS,T1.FREFUNDAMOUNTFOR AS FENTRYAMOUNT,
0 AS FBILLAMOUNT,TW.FCURWRITTENOFFAMOUNTFOR
FROM T_AR_REFUNDBILLENTRY T1
JOIN T_AR_REFUNDBILL T2 ON T1.FID = T2.FID
JOIN T_BD_CURRENCY T3 ON T2.FCURRENCYID = T3.FCURRENCYID 
JOIN {0} TW ON TW.FTYPE='0' AND TW.FSOURCEFROMID = 'AR_REFUNDBILL' AND T1.FID = TW.FSRCBILLID ", tempwritetable);
            // Refund entries are weighted by their refund amount, with billAmount fixed at 0.
            appentrycols = DBUtils.ExecuteDynamicObject(ctx, sqlfilter);
            if (!ObjectUtils.IsNullOrEmpty(appentrycols) && appentrycols.Count > 0)
            {
                foreach (var item in appentrycols)
                {
                    t1fsrcbillidformat = "AR_REFUNDBILL";
                    var bill_id = Convert.ToInt64(item["FID"]);
                    var fsourceformidkey = string.Format("{0}|{1}", t1fsrcbillidformat, bill_id.ToString());
                    var fentryobj = GetBillPartionRow(fentryobjlist, fsourceformidkey);
                    CREPartionRow entryobj = new CREPartionRow();
                    entryobj.FormId = t1fsrcbillidformat;
                    entryobj.BillId = bill_id;
                    entryobj.EntryId = Convert.ToInt64(item["FENTRYID"]);
                    entryobj.billAmount = Convert.ToDecimal(item["FBILLAMOUNT"]);
                    entryobj.entryAmount = Convert.ToDecimal(item["FENTRYAMOUNT"]);
                    entryobj.preAmount = Convert.ToDecimal(item["FCURWRITTENOFFAMOUNTFOR"]);
                    entryobj.AmountDigits = Convert.ToInt32(item["FAMOUNTDIGITS"]);
                    fentryobj.Add(entryobj);
                }
            }
            //分配物料行
            foreach (var fentryobj in fentryobjlist.Values)
            {
                // Each bill's list is handled on its own. The total is the sum of the entry
                // amounts, while maxentryid and preAmout take the values of the last row visited.
                // Every row of a bill carries the same written-off amount, so preAmout is that
                // bill's amount.
                decimal totalamout = 0;
                long maxentryid = 0;
                decimal preAmout = 0;
                foreach (var fentry in fentryobj)
                {
                    var formid = fentry.FormId;
                    var billid = fentry.BillId;
                    var entryamount = fentry.entryAmount;
                    totalamout = totalamout + entryamount;
                    maxentryid = fentry.EntryId;
                    preAmout = fentry.preAmount;
                }
                //分母为0时不需进行分配
                if (totalamout == 0)
                {
                    // A bill whose entry amounts sum to zero cannot be split proportionally, so
                    // its rows keep the default appAmount.
                    continue;
                }
                var checkvalue = 0m;
                foreach (var fentry in fentryobj)
                {
                    var entryamount = fentry.entryAmount;
                    var amountdigits = fentry.AmountDigits;
                    // Each share is the written-off amount times the row's weight, rounded to the
                    // currency's digits. With 100 written off across three entries of 10 each at 2
                    // digits, every row gets 33.33.
                    var objappamount = Math.Round((preAmout * (entryamount / totalamout)), amountdigits);
                    fentry.appAmount = objappamount;
                    checkvalue = checkvalue + objappamount;
                }
                // Rounding can leave a remainder. In the three-way example the shares sum to 99.99
                // against 100, a difference of 0.01.
                if (checkvalue != preAmout)//含误差
                {
                    var matchrow = fentryobj.Where(p => p.EntryId == maxentryid).FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmpty(matchrow))
                    {
                        // The remainder is added to the preAmount of the row whose EntryId equals
                        // maxentryid, that is, the last row visited for the bill.
                        matchrow.preAmount = matchrow.preAmount + (preAmout - checkvalue);
                    }
                }
            }
            return fentryobjlist;
        }
        #endregion
    }
}
