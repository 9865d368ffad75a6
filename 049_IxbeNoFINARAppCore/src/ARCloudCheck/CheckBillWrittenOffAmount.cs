/*
 * Finds bills whose stored written-off local-currency amount differs from the total in the match
 * log tables, reports each one as a severe patrol finding, and can rewrite the stored amount to
 * equal the log total. The check and the repair both resolve table and column names through
 * CheckBillCommon from the parameter string, so they must receive the same parameter to act on the
 * same tables. The check writes the key of each mismatched row into SrcEntryId, and the repair
 * reads those keys back to limit its MERGE. Other receivables are compared per bill head; every
 * other form is compared per entry row.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.PAT;
using IxbeNo.Core.PAT.Model;
using IxbeNo.FIN.App.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.ARCloudCheck
{
   /// <summary>
   /// Implements the patrol service contract with a check, a repair and an empty rollback; it keeps
   /// no fields, so each call rebuilds its table metadata from the parameter string.
   /// </summary>
   public class CheckBillWrittenOffAmount: IPatrolMainService
    {
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            // BeginTime and EndTime bracket the query and the building of the results.
            model.BeginTime = AppServiceContext.GetSysDate(ctx);
            StringBuilder sd = new StringBuilder();
            CheckBillCommon objs  = new CheckBillCommon();
            // CheckParameter supplies the optional begin date, and CheckFields supplies the form
            // id, the table names and the two amount column names spliced into the SQL below.
            CheckParameter cp = objs.GetCheckParameter(paramter);
            CheckFields fid = objs.GetCheckField(cp);

        

            // FSourceFormID carries its own single quotes, so it is compared against a quoted
            // literal and spliced straight into the SQL as a string value.
            if (fid.FSourceFormID.Equals("'AR_OtherRecAble'"))
            {
                  // diffAmount is the head amount minus the log total; a head amount of 100
                  // against log rows summing to 80 gives a sumCurAmount of 80 and a diffAmount of
                  // 20.
                  sd.AppendLine($" select a.FBILLNO, a.FID, isnull(D.AMOUNT,0) as sumCurAmount,a.{fid.FAmountForBillMatchLocal} as {fid.FAmountForBillMatchLocal}, ");
                  sd.AppendLine($" (a.{fid.FAmountForBillMatchLocal}-isnull(D.AMOUNT,0)) as diffAmount ,                   ");
                  sd.AppendLine($" {fid.FSourceFormID} AS FFORMID ,bill.Fname as FBILLTYPENAME  ");
                  sd.AppendLine($" from {fid.FTableBillHead} a      ");
                  // The log subquery groups by bill only, so each bill yields at most one D row and
                  // the head is compared against the total of all its log rows.
                  sd.AppendLine($" left JOIN (    select FSRCBILLID, fsrcbillno, sum({fid.FAmountForLogMatchLocal}) AS AMOUNT, FSOURCEFROMID    ");
                  sd.AppendLine($"                from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID = {fid.FSourceFormID} group by fsrcbillno,FSRCBILLID,FSOURCEFROMID  ");
                  sd.AppendLine($" ) D  ON a.fid = D.FSRCBILLID                                          ");
                  // The inner join to the localized bill-type names drops any bill whose type has
                  // no name row in the user's locale, so such bills are never reported.
                  sd.AppendLine($" inner JOIN t_bas_billtype_l bill on bill.FBilltypeid = a.FBillTypeID and bill.FlocaleID = {ctx.UserLocale.LCID}  ");
                  // isnull turns a bill with no log rows into a log total of 0, so that bill is
                  // reported whenever its stored amount is non-zero.
                  sd.AppendLine($" WHERE  (isnull(D.AMOUNT,0) <> a.{fid.FAmountForBillMatchLocal})   ");

            }
            else
            {
                  // Here the comparison is per entry row, and the totals from the receivable log
                  // (D) and the payable log (E) are added; for example, 30 plus 50 against a
                  // stored 90 gives a diffAmount of 10.
                  sd.AppendLine($" select a.FBILLNO, a.FID, b.FENTRYID, (isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0)) as sumCurAmount,B.{fid.FAmountForBillMatchLocal} as {fid.FAmountForBillMatchLocal}, ");
                  sd.AppendLine($" (B.{fid.FAmountForBillMatchLocal}-(isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0))) as diffAmount ,                   ");
                  sd.AppendLine($" {fid.FSourceFormID} AS FFORMID ,bill.Fname as FBILLTYPENAME  ");
                // Payment bills read their entries from FTableBillEntry_O instead of
                // FTableBillEntry, and the repair makes the same choice.
                if (fid.FSourceFormID.Equals("'AP_PAYBILL'"))
                {
                    sd.AppendLine($" from {fid.FTableBillHead} a inner join {fid.FTableBillEntry_O} b on a.fid = b.fid      ");
                }
                else
                {
                    sd.AppendLine($" from {fid.FTableBillHead} a inner join {fid.FTableBillEntry} b on a.fid = b.fid      ");
                }
                
                  // Both subqueries group by row id as well as bill id, and the joins match on
                  // both, so each entry gets at most one D row and one E row.
                  sd.AppendLine($" left JOIN (    select FSRCBILLID, fsrcbillno, sum({fid.FAmountForLogMatchLocal}) AS AMOUNT, FSOURCEFROMID, FSRCROWID    ");
                  sd.AppendLine($"                from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID = {fid.FSourceFormID} group by fsrcbillno,FSRCROWID,FSRCBILLID,FSOURCEFROMID  ");
                  sd.AppendLine($" ) D  ON B.FENTRYID = D.FSRCROWID  AND b.fid = D.FSRCBILLID                                                                                        ");
                  sd.AppendLine($" left JOIN (    select FSRCBILLID, fsrcbillno, sum({fid.FAmountForLogMatchLocal}) AS AMOUNT, FSOURCEFROMID, FSRCROWID ");
                  sd.AppendLine($"                from T_AP_PAYMATCHLOGENTRY where FSOURCEFROMID = {fid.FSourceFormID} group by fsrcbillno,FSRCROWID,FSRCBILLID,FSOURCEFROMID  ");
                  sd.AppendLine($" ) E  ON B.FENTRYID = E.FSRCROWID  AND b.fid = E.FSRCBILLID                                                                                        ");
                  sd.AppendLine($" inner JOIN t_bas_billtype_l bill on bill.FBilltypeid = a.FBillTypeID and bill.FlocaleID = {ctx.UserLocale.LCID}  ");
                  sd.AppendLine($" WHERE  ((isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0)) <> B.{fid.FAmountForBillMatchLocal})   ");
                // For payment and refund bills, rows with FSOURCESYSTEM '5' or FBUSINESSTYPE '5'
                // are skipped; for other payables, rows with FSOURCESYSTEM '5' or FBUSINESSTYPE
                // 'OTHER' are skipped. The repair does not repeat these filters and relies on the
                // ids from this check.
                if (fid.FSourceFormID.Equals("'AP_PAYBILL'") || fid.FSourceFormID.Equals("'AP_REFUNDBILL'"))
                {
                    sd.AppendLine($@" and  a.FSOURCESYSTEM <> '5' AND  a.FBUSINESSTYPE <> '5'  ");
                }
                else if (fid.FSourceFormID.Equals("'AP_OtherPayable'"))
                {
                    sd.AppendLine($@" and  a.FSOURCESYSTEM <> '5' AND  a.FBUSINESSTYPE <> 'OTHER'  ");
                }
            }
            // The begin date is passed as a parameter rather than spliced into the text; with no
            // begin date, the query covers all bills.
            List<SqlParam> paramList = new List<SqlParam>();
            if (!string.IsNullOrWhiteSpace(cp.FBillBeginDate))
            {
                sd.AppendLine(" and a.FDATE>=@FBillBeginDate ");
                paramList.Add(GetBeginDateParam(cp.FBillBeginDate));
            }
            // Findings are listed newest business date first.
            sd.AppendLine("order by a.FDATE desc");

            DynamicObjectCollection dycolNodes = DBUtils.ExecuteDynamicObject(ctx, sd.ToString(), null, null, CommandType.Text, paramList.ToArray());
            if (dycolNodes.Count == 0)
            {
                // With no mismatches, the model is filled with its default data instead of being
                // marked severe.
                model.SetDefaultData();
            }
            else
            {
                foreach (var dc in dycolNodes)
                {
                    // Each mismatch becomes its own head holding a single entry, so the head list
                    // has one item per row returned.
                    PatCheckResultHead rs = new PatCheckResultHead(0);
                    PatCheckResultEntry ry = new PatCheckResultEntry(0);
                    ry.SrcBillNo = dc["FBILLNO"].ToString();
                    ry.TryToSrcBillId(dc["FID"]);
                    // SrcEntryId holds the bill id for other receivables and the entry id
                    // otherwise; RepairCheckItem filters on a.fid or b.fentryid to match, so these
                    // two choices must stay in step.
                    if (fid.FSourceFormID.Equals("'AR_OtherRecAble'"))
                    {
                        ry.SrcEntryId = System.Convert.ToInt64(dc["FID"]);
                    }
                    else
                    {
                        ry.SrcEntryId = System.Convert.ToInt64(dc["FENTRYID"]);
                    }
                    
                    ry.Detail = string.Format(ResManager.LoadKDString("单据编号为'{0}'的已核销金额本位币数据有误,单据已核销金额本位币为:{1},但核销记录上本次核销金额本位币之和为:{2}", "003184000021769", SubSystemType.AR), dc["FBILLNO"], dc[fid.FAmountForBillMatchLocal], dc["sumCurAmount"]);
                    ry.OperSuggest = string.Format(ResManager.LoadKDString("在修复数据之前请确认核销记录是否正确，如正确则请修复单据'{0}'的已核销金额本位币,必要时请联系管理人员。", "003184000021770", SubSystemType.AR), dc["FBILLNO"]);
                    ry.CreateTime = AppServiceContext.GetSysDate(ctx);
                    ry.SrcBillTypeId = dc["FFORMID"].ToString();
                    rs.CheckResultEntryList.Add(ry);
                    model.CheckResultHeadList.Add(rs);
                }
                // Any finding marks the whole result as Severety.
                model.CheckResult = CheckResult.Severety;
            }
            model.EndTime = AppServiceContext.GetSysDate(ctx);
              
        }

        /// <summary>
        /// Collects the keys stored by the check, then runs the same mismatch query again as the
        /// source of a MERGE and sets the stored amount to the log total for each row that is still
        /// mismatched.
        /// </summary>
        public void RepairCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            CheckBillCommon objs = new CheckBillCommon();
            CheckParameter cp = objs.GetCheckParameter(paramter);
            CheckFields fid = objs.GetCheckField(cp);

            
            List<long> lBillId = new List<long>();
            foreach (PatCheckResultHead rh in model.CheckResultHeadList)
            {
                foreach (PatCheckResultEntry re in rh.CheckResultEntryList)
                {
                    // Duplicate keys are kept out of the list, which is joined into a literal IN
                    // clause below.
                    long _FID = Convert.ToInt64(re.SrcEntryId);
                    if (!lBillId.Contains(_FID))
                    {
                        lBillId.Add(_FID);
                    }
                }
            }
            StringBuilder sd = new StringBuilder();
            // No begin-date filter applies here; the id list alone limits which rows are updated.
            if (fid.FSourceFormID.Equals("'AR_OtherRecAble'"))
            {
                sd.AppendLine($" MERGE INTO {fid.FTableBillHead} t0 USING ( ");
                sd.AppendLine($" select a.FBILLNO, a.FID,  isnull(D.AMOUNT,0) as sumCurAmount,a.{fid.FAmountForBillMatchLocal} as {fid.FAmountForBillMatchLocal}, ");
                sd.AppendLine($" (a.{fid.FAmountForBillMatchLocal}-isnull(D.AMOUNT,0)) as diffAmount ,                                                   ");
                sd.AppendLine($" {fid.FSourceFormID} AS FFORMID ,bill.Fname as FBILLTYPENAME  ");
                sd.AppendLine($" from {fid.FTableBillHead} a   ");
                sd.AppendLine($" left JOIN (    select FSRCBILLID, fsrcbillno, sum({fid.FAmountForLogMatchLocal}) AS AMOUNT, FSOURCEFROMID    ");
                sd.AppendLine($"{@"                from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID = "}{fid.FSourceFormID}{@" group by fsrcbillno,FSRCBILLID,FSOURCEFROMID "}");
                sd.AppendLine($" ) D  ON   a.fid = D.FSRCBILLID                                   ");
                sd.AppendLine($" inner JOIN t_bas_billtype_l bill on bill.FBilltypeid = a.FBillTypeID and bill.FlocaleID = {ctx.UserLocale.LCID}   ");
                sd.AppendLine($" WHERE   (isnull(D.AMOUNT,0) <> a.{fid.FAmountForBillMatchLocal})   ");
                sd.AppendLine($" and a.fid in ({string.Join(",", lBillId)})  ");
                // Because the source still carries the mismatch condition, a row that has been
                // brought into line since the check no longer matches and is left alone.
                sd.AppendLine($@" )t4 on t4.fid = t0.fid   ");
                sd.AppendLine($" WHEN MATCHED THEN ");
                // Adding minus diffAmount leaves the log total: a stored 100 with a diffAmount of
                // 20 becomes 80, and a stored 60 with a diffAmount of -15 becomes 75.
                sd.AppendLine($" UPDATE SET  t0.{fid.FAmountForBillMatchLocal}=t0.{fid.FAmountForBillMatchLocal}+(-1*t4.diffAmount); ");
                DBUtils.Execute(ctx, sd.ToString());
            }
            else
            {
                if (fid.FSourceFormID.Equals("'AP_PAYBILL'"))
                {
                    // The target entry table follows the same payment-bill choice as the check, so
                    // the entry ids refer to the same rows.
                    sd.AppendLine($@" MERGE INTO {fid.FTableBillEntry_O} t0 USING ( ");
                }
                else 
                {
                    sd.AppendLine($@" MERGE INTO {fid.FTableBillEntry} t0 USING ( ");
                }
 
                sd.AppendLine($" select a.FBILLNO, a.FID, b.FENTRYID, (isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0)) as sumCurAmount,B.{fid.FAmountForBillMatchLocal} as {fid.FAmountForBillMatchLocal}, ");
                sd.AppendLine($" (B.{fid.FAmountForBillMatchLocal}-(isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0))) as diffAmount ,                                                   ");
                sd.AppendLine($" {fid.FSourceFormID} AS FFORMID ,bill.Fname as FBILLTYPENAME  ");
                if (fid.FSourceFormID.Equals("'AP_PAYBILL'"))
                {
                    sd.AppendLine($" from {fid.FTableBillHead} a inner join {fid.FTableBillEntry_O} b on a.fid = b.fid      ");
                }
                else
                {
                    sd.AppendLine($" from {fid.FTableBillHead} a inner join {fid.FTableBillEntry} b on a.fid = b.fid      ");
                }
  
                sd.AppendLine($" left JOIN (    select FSRCBILLID, fsrcbillno, sum({fid.FAmountForLogMatchLocal}) AS AMOUNT, FSOURCEFROMID, FSRCROWID    ");
                sd.AppendLine($"{@"                from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID = "}{fid.FSourceFormID}{@" group by fsrcbillno,FSRCROWID,FSRCBILLID,FSOURCEFROMID "}");
                sd.AppendLine($" ) D  ON B.FENTRYID = D.FSRCROWID AND b.fid = D.FSRCBILLID                                   ");
                sd.AppendLine($" left JOIN (    select FSRCBILLID, fsrcbillno, sum({fid.FAmountForLogMatchLocal}) AS AMOUNT, FSOURCEFROMID, FSRCROWID ");
                sd.AppendLine($"{@"                from T_AP_PAYMATCHLOGENTRY where FSOURCEFROMID = "}{fid.FSourceFormID}{@" group by fsrcbillno,FSRCROWID,FSRCBILLID,FSOURCEFROMID "}");
                sd.AppendLine($" ) E  ON B.FENTRYID = E.FSRCROWID AND b.fid = E.FSRCBILLID                                                                                        ");
                sd.AppendLine($" inner JOIN t_bas_billtype_l bill on bill.FBilltypeid = a.FBillTypeID and bill.FlocaleID = {ctx.UserLocale.LCID}   ");
                sd.AppendLine($" WHERE   ((isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0)) <> B.{fid.FAmountForBillMatchLocal})   ");
                // Filtering on entry id works because the check stored FENTRYID in SrcEntryId for
                // these forms.
                sd.AppendLine($" and b.fentryid in ({string.Join(",", lBillId)})  ");
                // Matching on both entry id and bill id updates only the entry row that the source
                // row came from.
                sd.AppendLine($@" )t4 on (t4.fentryid = t0.fentryid and t4.fid = t0.fid)  ");
                sd.AppendLine($" WHEN MATCHED THEN ");
                sd.AppendLine($" UPDATE SET  t0.{fid.FAmountForBillMatchLocal}=t0.{fid.FAmountForBillMatchLocal}+(-1*t4.diffAmount); ");
                DBUtils.Execute(ctx, sd.ToString());
            }
            // The result is set to OK once the statement has run, without checking the data again.
            model.CheckResult = CheckResult.OK;
        }

        /// <summary>
        /// Nothing is undone here; repaired amounts are not restored by this class.
        /// </summary>
        public void RollBACKCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
        }

        /// <summary>
        /// Trims whitespace and then enclosing single quotes so that a quoted parameter value
        /// parses; DateTime.Parse throws FormatException if what remains is not a date.
        /// </summary>
        private static SqlParam GetBeginDateParam(string beginDate)
        {
            return new SqlParam("@FBillBeginDate", KDDbType.DateTime, DateTime.Parse(beginDate.Trim().Trim('\'')));
        }
    }
}
