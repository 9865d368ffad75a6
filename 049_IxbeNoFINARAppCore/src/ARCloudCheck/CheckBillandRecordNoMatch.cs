/*
 * Finds documents whose write-off log amounts in local currency do not add up to the document's
 * own local amount, reports each one as a failed check row, and can repair them by adjusting a
 * single log row. ExecutePatrolCheckItem resolves table and column names through CheckBillCommon
 * from the parameter string. It builds one of two queries: per document head when the source form
 * is 'AR_OtherRecAble', per document entry otherwise. Each hit becomes a result head with one
 * entry. RepairCheckItem must run on a model filled by that check: it reads back the log entry ids
 * stored in the result entries and reruns the same query as the source of MERGE statements that
 * push each difference onto those log rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.PAT;
using IxbeNo.Core.PAT.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxbeNo.FIN.App.Core;

namespace IxbeNo.FIN.AR.App.Core.ARCloudCheck
{    
    /// <summary>
    /// 核销记录本位币金额与单据本位币金额不匹配
    /// </summary>
    public class CheckBillandRecordNoMatch : IPatrolMainService
    {
        #region IPatrolMainService 成员

        /// <summary>
        /// 执行体检逻辑
        /// </summary>
        /// <param name="ctx">执行体检的上下文信息</param>
        /// <param name="paramter">不同的体检事项根据各自需要传入的参数</param>
        /// <param name="model">返回的体检结果对象</param>
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            // The start time is stamped before any query runs and EndTime at the end of the
            // method, so the recorded span covers both the SQL and the building of the results.
            model.BeginTime =AppServiceContext.GetSysDate(ctx);
            //执行体检的逻辑，如果存在问题需要设置体检返回的结果对象，具体参考PatCheckResult
            
            StringBuilder strSql=new StringBuilder();
            //根据传入的业务对象分别体检
            CheckBillCommon checkBillCommon = new CheckBillCommon();
            // The raw parameter string is parsed first, and GetCheckField then maps it to the
            // table and column names used in the SQL below, so every {n} placeholder takes a
            // column or table name rather than a value.
            CheckParameter checkParam=checkBillCommon.GetCheckParameter(paramter);
            CheckFields checkFields= checkBillCommon.GetCheckField(checkParam);

            // The form id is compared with its SQL quotes included, because the same string is
            // pasted as a literal into the query (AS FFORMID, FSOURCEFROMID = ...). This branch
            // works at head level: no entry table is joined and only the receivable match log is
            // summed.
            if (checkFields.FSourceFormID.Equals("'AR_OtherRecAble'"))
            {
                // sumCurAmount is the summed log amount per document, or 0 when no log exists, and
                // diffAmount is the head amount minus that sum. For example, a head of 1000 with
                // logs of 300 and 650 gives sumCurAmount 950 and diffAmount 50.
                strSql.AppendLine(string.Format(" select a.FBILLNO, a.FID, isnull(D.AMOUNT,0) as sumCurAmount,a.{0} as {0}, ",checkFields.FAmountForBillEntryLocal));
                strSql.AppendLine(string.Format(" (a.{0}-isnull(D.AMOUNT,0)) as diffAmount ,           ",checkFields.FAmountForBillEntryLocal));
                // FENTRYIDA is the largest log entry id in the document's log group, or 0 without
                // logs; it is the row the repair later adjusts.
                strSql.AppendLine(string.Format(" a.{0} ,{1} AS FFORMID ,bill.Fname as FBILLTYPENAME,isnull(D.fentryid,0) as FENTRYIDA  ",checkFields.FMatchStatus,checkFields.FSourceFormID));
                strSql.AppendLine(string.Format(" from {0} a    ",checkFields.FTableBillHead));
                // Logs are filtered to the same source form before grouping, so logs of other
                // forms never add to a document's sum.
                strSql.AppendLine(string.Format(" left JOIN (    select max(fentryid) as fentryid,FSRCBILLID, fsrcbillno, sum({0}) AS AMOUNT, FSOURCEFROMID ",checkFields.FAmountForLogMatchLocal));
                // The join below is on bill id only, so logs are grouped per bill and one total
                // per bill is compared against the full head amount.
                strSql.AppendLine(string.Format("                from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID = {0}  group by fsrcbillno,FSRCBILLID,FSOURCEFROMID ",checkFields.FSourceFormID));
                strSql.AppendLine(string.Format(" ) D  ON  a.fid =   D.FSRCBILLID                   "));
                // This inner join reads bill type names in the user's locale, so a document whose
                // type has no name row for that locale drops out of the result.
                strSql.AppendLine(string.Format(" inner JOIN t_bas_billtype_l bill on bill.FBilltypeid = a.FBillTypeID and bill.FlocaleID = {0}      ",ctx.UserLocale.LCID));
                // Only documents with match status 'C' are checked. A zero log sum is excluded, so
                // documents with no logs at all, or whose logs net to zero, are never reported.
                strSql.AppendLine(string.Format(" WHERE a.{0} = 'C' and  (isnull(D.AMOUNT,0)<>0 )      ",checkFields.FMatchStatus));
                strSql.AppendLine(string.Format(" and  (isnull(D.AMOUNT,0) <> a.{0})   ",checkFields.FAmountForBillEntryLocal));
            }
            else
            {
                // In the entry-level branch, each entry row is compared with the sum of its logs
                // from both the receivable match log (D) and the payable match log (E), with an
                // absent side counting as 0.
                strSql.AppendLine(string.Format(" select a.FBILLNO, a.FID, b.FENTRYID, (isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0)) as sumCurAmount,B.{0} as {0}, ", checkFields.FAmountForBillEntryLocal));
                strSql.AppendLine(string.Format(" (B.{0}-(isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0))) as diffAmount ,                                                   ", checkFields.FAmountForBillEntryLocal));
                // FENTRYIDA and FENTRYIDB are the largest log entry ids in the receivable and
                // payable groups for this entry; each is 0 if that log has no rows.
                strSql.AppendLine(string.Format(" B.{0} ,{1} AS FFORMID ,bill.Fname as FBILLTYPENAME,isnull(D.fentryid,0) as FENTRYIDA,isnull(E.fentryid,0) as FENTRYIDB  ", checkFields.FMatchStatus, checkFields.FSourceFormID));
                strSql.AppendLine(string.Format(" from {0} a inner join {1} b on a.fid = b.fid      ", checkFields.FTableBillHead, checkFields.FTableBillEntry));
                strSql.AppendLine(string.Format(" left JOIN (    select max(fentryid) as fentryid,FSRCBILLID, fsrcbillno, sum({0}) AS AMOUNT, FSOURCEFROMID, FSRCROWID ", checkFields.FAmountForLogMatchLocal));
                strSql.AppendLine(string.Format("                from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID = {0}  group by fsrcbillno,FSRCROWID,FSRCBILLID,FSOURCEFROMID ", checkFields.FSourceFormID));
                // A log counts toward an entry only when both its source row id and its source
                // document id match the entry.
                strSql.AppendLine(string.Format(" ) D  ON B.FENTRYID = D.FSRCROWID   and b.fid =   D.FSRCBILLID                   "));
                // The payable match log is summed the same way, so an entry written off through
                // both logs is compared against the combined total. For example, an entry of 500
                // with receivable logs of 200 and payable logs of 280 gives sumCurAmount 480 and
                // diffAmount 20.
                strSql.AppendLine(string.Format(" left JOIN (    select max(fentryid) as fentryid,FSRCBILLID, fsrcbillno, sum({0}) AS AMOUNT, FSOURCEFROMID, FSRCROWID ", checkFields.FAmountForLogMatchLocal));
                strSql.AppendLine(string.Format("                from T_AP_PAYMATCHLOGENTRY where FSOURCEFROMID = {0}  group by fsrcbillno,FSRCROWID,FSRCBILLID,FSOURCEFROMID ", checkFields.FSourceFormID));
                strSql.AppendLine(string.Format(" ) E  ON B.FENTRYID = E.FSRCROWID    and b.fid =   E.FSRCBILLID                        "));
                strSql.AppendLine(string.Format(" inner JOIN t_bas_billtype_l bill on bill.FBilltypeid = a.FBillTypeID and bill.FlocaleID = {0}          ", ctx.UserLocale.LCID));
                strSql.AppendLine(string.Format(" WHERE b.{0} = 'C' and  ((isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0))<>0 )      ", checkFields.FMatchStatus));
                strSql.AppendLine(string.Format(" and  ((isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0)) <> B.{0})   ", checkFields.FAmountForBillEntryLocal));

                // For these two source forms, documents with FSOURCESYSTEM '5' or FBUSINESSTYPE
                // '5' are left out; a document stays in the result only if both values differ from
                // '5'.
                if (checkFields.FSourceFormID.Equals("'AP_PAYBILL'") || checkFields.FSourceFormID.Equals("'AP_REFUNDBILL'"))
                {
                    strSql.AppendLine(string.Format(" and  a.FSOURCESYSTEM <> '5' AND  a.FBUSINESSTYPE <> '5'  "));
                }
                else if (checkFields.FSourceFormID.Equals("'AP_OtherPayable'"))
                {
                    // For 'AP_OtherPayable' the excluded business type is 'OTHER' instead of '5',
                    // and any other source form gets no extra filter.
                    strSql.AppendLine(string.Format(" and  a.FSOURCESYSTEM <> '5' AND  a.FBUSINESSTYPE <> 'OTHER'  "));
                }
            }


             

            //单据日期范围过滤
            List<SqlParam> sqlParams = new List<SqlParam>();
            DateTime billBeginDate;
            // The begin date arrives as text, possibly wrapped in single quotes, so it is trimmed
            // of whitespace and quotes before parsing. A blank or unparsable value adds no date
            // filter, and then all dates are checked.
            if (!string.IsNullOrWhiteSpace(checkParam.FBillBeginDate)
                && DateTime.TryParse(checkParam.FBillBeginDate.Trim().Trim('\''), out billBeginDate))
            {
                // Unlike the column names, the date is bound as a parameter. The condition starts
                // with "and", so it relies on the WHERE clause built above in either branch.
                strSql.AppendLine(" and a.FDATE>=@FBillBeginDate ");
                sqlParams.Add(new SqlParam("@FBillBeginDate", KDDbType.DateTime, billBeginDate));
            }
           
            // ORDER BY has to be the last clause appended, after every "and" filter; the newest
            // documents come first.
            strSql.AppendLine("order by a.FDATE desc");
              
            //执行脚本，获取核销记录本位币金额与单据本位币金额不匹配的单据
            DynamicObjectCollection datas = DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
            // When no mismatching rows are found, the model is filled with its default data and
            // CheckResult is not set here.
            if (datas.Count == 0)
            {
                //如果未出现体检异常，设置默认数据
                model.SetDefaultData();
            }
            else
            {
                // Each mismatching row becomes its own result head holding exactly one entry.
                // Every row sets CheckResult to Fail, so a single hit fails the whole item.
                foreach (var rowData in datas)
                {
                    PatCheckResultHead aRCheckDiffCurAmtResultHead = new PatCheckResultHead(0);
                    PatCheckResultEntry aRCheckDiffCurAmtResultEntry = new PatCheckResultEntry(0);
                    aRCheckDiffCurAmtResultEntry.SrcBillNo = rowData["FBILLNO"].ToString();
                    // SrcBillId carries FENTRYIDA, the largest receivable log entry id, not the
                    // document FID. RepairCheckItem reads it back as the log row to update, so
                    // changing what is stored here changes which row the repair touches.
                    aRCheckDiffCurAmtResultEntry.TryToSrcBillId(rowData["FENTRYIDA"]);
                    if (checkFields.FSourceFormID.Equals("'AR_OtherRecAble'"))
                    {
                        // The head-level query selects no FENTRYIDB column, so the payable log id
                        // is fixed at 0 here.
                        aRCheckDiffCurAmtResultEntry.SrcEntryId = 0;
                    }
                    else
                    {
                        // SrcEntryId carries the largest payable log entry id, or 0 without
                        // payable logs; the second MERGE of the repair uses it.
                        aRCheckDiffCurAmtResultEntry.SrcEntryId = Convert.ToInt64(rowData["FENTRYIDB"]);     
                    }
                    
                    // The message shows the document number, the compared amount (the head amount
                    // in the head branch, the entry amount otherwise) and the summed log amount,
                    // all read from the same row.
                    aRCheckDiffCurAmtResultEntry.Detail = string.Format(ResManager.LoadKDString("单据编号为'{0}'的核销记录本位币金额数据有误,单据总金额本位币为:{1},但核销记录上本次核销金额本位币之和为:{2}", "003184000021767", SubSystemType.FIN), rowData["FBILLNO"], rowData[checkFields.FAmountForBillEntryLocal], rowData["sumCurAmount"]);
                    aRCheckDiffCurAmtResultEntry.OperSuggest = string.Format(ResManager.LoadKDString("修复单据'{0}'的核销信息,必要时请联系管理人员。", "003184000039579", SubSystemType.FIN), rowData["FBILLNO"]);
                    aRCheckDiffCurAmtResultEntry.CreateTime = AppServiceContext.GetSysDate(ctx);
                    // FFORMID holds the quoted source form id that the query selected as a
                    // literal.
                    aRCheckDiffCurAmtResultEntry.SrcBillTypeId = rowData["FFORMID"].ToString();
                    aRCheckDiffCurAmtResultHead.CheckResultEntryList.Add(aRCheckDiffCurAmtResultEntry);
                    model.CheckResultHeadList.Add(aRCheckDiffCurAmtResultHead);

                    //套前面的单据体检，设置体检项目不合格
                    model.CheckResult = CheckResult.Fail;
                }
            }
            model.EndTime = AppServiceContext.GetSysDate(ctx);
        }

        /// <summary>
        /// 执行体检异常修复逻辑
        /// </summary>
        /// <param name="ctx">执行体检的上下文信息</param>
        /// <param name="paramter">不同的体检事项根据各自需要传入的参数</param>
        /// <param name="model">返回的体检结果对象</param>
        public void RepairCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            //根据传入的业务对象分别体检
            CheckBillCommon checkBillCommon = new CheckBillCommon();
            // Parameter parsing repeats the check's steps, so the same paramter string must be
            // passed to get the same tables and columns; the MERGE sources below rebuild the check
            // query from them.
            CheckParameter checkParam = checkBillCommon.GetCheckParameter(paramter);
            CheckFields checkFields = checkBillCommon.GetCheckField(checkParam);

            // listFSRCBILLID collects receivable log entry ids (taken from SrcBillId) and
            // listFSRCENTRYID collects payable log entry ids (taken from SrcEntryId), each without
            // duplicates or zeros.
            List<long> listFSRCBILLID = new List<long>();
            List<long> listFSRCENTRYID = new List<long>();
            foreach (var item in model.CheckResultHeadList)
            {
                foreach (var entry in item.CheckResultEntryList)
                {
                    long strFSRCBILLID = Convert.ToInt64(entry.SrcBillId);
                    long strFSRCENTRYID = Convert.ToInt64(entry.SrcEntryId);
                    // A zero id means the row had no receivable log, so nothing is added. When the
                    // receivable id was already collected, the continue skips the rest of the
                    // entry, so a payable id is gathered only when its receivable id is 0 or seen
                    // for the first time.
                    if (strFSRCBILLID != 0)
                    {
                        if (listFSRCBILLID.Contains(strFSRCBILLID))
                        {
                            continue;
                        }
                        listFSRCBILLID.Add(strFSRCBILLID);
                    }

                   if (strFSRCENTRYID != 0)
                   {
                      if (!listFSRCENTRYID.Contains(strFSRCENTRYID))
                      {
                           listFSRCENTRYID.Add(strFSRCENTRYID);
                      }
                   }

                }
            }
            
            #region 单据核销记录汇总金额不相等
            {
                {
                    StringBuilder strSql2= new StringBuilder();
                    // The head-level repair uses the check query as the MERGE source, restricted
                    // to the collected log ids, and applies each document's difference to the log
                    // row with the largest entry id.
                    if (checkFields.FSourceFormID.Equals("'AR_OtherRecAble'"))
                    {
                        strSql2.AppendLine(string.Format(" MERGE INTO T_AR_RECMACTHLOGENTRY t0 USING ( "));
                        strSql2.AppendLine(string.Format(" select a.FBILLNO, a.FID, isnull(D.AMOUNT,0) as sumCurAmount,a.{0} as {0}, ", checkFields.FAmountForBillEntryLocal));
                        strSql2.AppendLine(string.Format(" (a.{0}-isnull(D.AMOUNT,0)) as diffAmount ,           ", checkFields.FAmountForBillEntryLocal));
                        strSql2.AppendLine(string.Format(" a.{0} ,{1} AS FFORMID ,bill.Fname as FBILLTYPENAME,isnull(D.fentryid,0) as FENTRYIDA  ", checkFields.FMatchStatus, checkFields.FSourceFormID));
                        strSql2.AppendLine(string.Format(" from {0} a    ", checkFields.FTableBillHead));
                        strSql2.AppendLine(string.Format(" left JOIN (    select max(fentryid) as fentryid,FSRCBILLID, fsrcbillno, sum({0}) AS AMOUNT, FSOURCEFROMID ", checkFields.FAmountForLogMatchLocal));
                        strSql2.AppendLine(string.Format("                from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID = {0}  group by fsrcbillno,FSRCBILLID,FSOURCEFROMID ", checkFields.FSourceFormID));
                        strSql2.AppendLine(string.Format(" ) D  ON  a.fid =   D.FSRCBILLID                   "));
                        strSql2.AppendLine(string.Format(" inner JOIN t_bas_billtype_l bill on bill.FBilltypeid = a.FBillTypeID and bill.FlocaleID = {0}      ", ctx.UserLocale.LCID));
                        strSql2.AppendLine(string.Format(" WHERE a.{0} = 'C' and  (isnull(D.AMOUNT,0)<>0 )      ", checkFields.FMatchStatus));
                        strSql2.AppendLine(string.Format(" and  (isnull(D.AMOUNT,0) <> a.{0})   ", checkFields.FAmountForBillEntryLocal));
                        // D.FENTRYID is the group's largest log entry id, which matches the ids
                        // collected from SrcBillId. With no ids the list becomes "0", so the IN
                        // clause stays valid SQL.
                        strSql2.AppendLine(string.Format(" and  D.FENTRYID in ({0})  ", (listFSRCBILLID.Count > 0 ? string.Join(",", listFSRCBILLID) : "0")));
                        strSql2.AppendLine(string.Format(" )t4 on  t0.fentryid = t4.FENTRYIDA  "));
                        strSql2.AppendLine(string.Format(" WHEN MATCHED THEN "));
                        // On that log row, the bill-side amount is set to the document amount,
                        // both log-side amounts grow by diffAmount and the unwritten-off amount
                        // becomes 0. For example, with a head of 1000 and logs of 300 and 650, if
                        // the 650 row has the larger id it becomes 700; the group then totals 1000
                        // and a rerun of the check skips the document.
                        strSql2.AppendLine(string.Format(" UPDATE SET t0.{0}=t4.{1} , t0.{2}=t0.{2}+t4.diffAmount , t0.fnotwrittenoffamount = 0, ", checkFields.FAmountForBillMatchLocal, checkFields.FAmountForBillEntryLocal, checkFields.FAmountForLogMatchLocal));
                        strSql2.AppendLine(string.Format(" t0.{0} = t0.{0}+t4.diffAmount; ", checkFields.FAmountForLogBillMatchLocal));
                        DBUtils.Execute(ctx, strSql2.ToString());
                    }
                    else
                    {
                        // The entry-level repair runs two MERGEs in order. The first adjusts each
                        // entry's receivable log row by the combined difference of both logs, and
                        // the FENTRYIDA <> 0 guard leaves entries with no receivable log
                        // untouched.
                        strSql2.AppendLine(string.Format(" MERGE INTO T_AR_RECMACTHLOGENTRY t0 USING ( "));
                        strSql2.AppendLine(string.Format(" select a.FBILLNO, a.FID, b.FENTRYID, (isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0)) as sumCurAmount,B.{0} as {0}, ", checkFields.FAmountForBillEntryLocal));
                        strSql2.AppendLine(string.Format(" (B.{0}-(isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0))) as diffAmount ,                                                   ", checkFields.FAmountForBillEntryLocal));
                        strSql2.AppendLine(string.Format(" B.{0} ,{1} AS FFORMID ,bill.Fname as FBILLTYPENAME,isnull(D.fentryid,0) as FENTRYIDA,isnull(E.fentryid,0) as FENTRYIDB  ", checkFields.FMatchStatus, checkFields.FSourceFormID));
                        strSql2.AppendLine(string.Format(" from {0} a inner join {1} b on a.fid = b.fid      ", checkFields.FTableBillHead, checkFields.FTableBillEntry));
                        strSql2.AppendLine(string.Format(" left JOIN (   select max(fentryid) as fentryid,FSRCBILLID, fsrcbillno, sum({0}) AS AMOUNT, FSOURCEFROMID, FSRCROWID ", checkFields.FAmountForLogMatchLocal));
                        strSql2.AppendLine(string.Format("                from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID = {0} group by fsrcbillno,FSRCROWID,FSRCBILLID,FSOURCEFROMID  ", checkFields.FSourceFormID));
                        strSql2.AppendLine(string.Format(" ) D  ON B.FENTRYID = D.FSRCROWID and b.fid =   D.FSRCBILLID                                                                                      "));
                        strSql2.AppendLine(string.Format(" left JOIN (   select max(fentryid) as fentryid,FSRCBILLID, fsrcbillno, sum({0}) AS AMOUNT, FSOURCEFROMID, FSRCROWID ", checkFields.FAmountForLogMatchLocal));
                        strSql2.AppendLine(string.Format("                from T_AP_PAYMATCHLOGENTRY where FSOURCEFROMID = {0} group by fsrcbillno,FSRCROWID,FSRCBILLID,FSOURCEFROMID ", checkFields.FSourceFormID));
                        strSql2.AppendLine(string.Format(" ) E  ON B.FENTRYID = E.FSRCROWID  and b.fid =   E.FSRCBILLID                                                                                         "));
                        strSql2.AppendLine(string.Format(" inner JOIN t_bas_billtype_l bill on bill.FBilltypeid = a.FBillTypeID and bill.FlocaleID = {0}      ", ctx.UserLocale.LCID));
                        strSql2.AppendLine(string.Format(" WHERE b.{0} = 'C' and  ((isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0))<>0 )      ", checkFields.FMatchStatus));
                        strSql2.AppendLine(string.Format(" and  ((isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0)) <> B.{0})   ", checkFields.FAmountForBillEntryLocal));
                        strSql2.AppendLine(string.Format(" and  D.FENTRYID in ({0})  ", (listFSRCBILLID.Count > 0 ? string.Join(",", listFSRCBILLID) : "0")));
                        strSql2.AppendLine(string.Format(" )t4 on (t4.FENTRYIDA <> 0 and  t0.fentryid = t4.FENTRYIDA)  "));
                        strSql2.AppendLine(string.Format(" WHEN MATCHED THEN "));
                        strSql2.AppendLine(string.Format(" UPDATE SET t0.{0}=t4.{1} , t0.{2}=t0.{2}+t4.diffAmount , t0.fnotwrittenoffamount = 0, ", checkFields.FAmountForBillMatchLocal, checkFields.FAmountForBillEntryLocal, checkFields.FAmountForLogMatchLocal));
                        strSql2.AppendLine(string.Format(" t0.{0} = t0.{0}+t4.diffAmount; ", checkFields.FAmountForLogBillMatchLocal));
                        // Running this before the payable MERGE matters. The second source
                        // recomputes the sums, and entries whose receivable row now closes the gap
                        // no longer meet the mismatch filter, so their difference is not applied
                        // twice.
                        DBUtils.Execute(ctx, strSql2.ToString());
                        strSql2.Clear();
                        // The payable MERGE changes only entries still mismatched after the first
                        // one. For example, an entry of 500 with only payable logs totalling 480
                        // has FENTRYIDA 0, so the first MERGE skips it and here the payable row
                        // with the largest id gains 20.
                        strSql2.AppendLine(string.Format(" MERGE INTO T_AP_PAYMATCHLOGENTRY t0 USING (  "));
                        strSql2.AppendLine(string.Format(" select a.FBILLNO, a.FID, b.FENTRYID, (isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0)) as sumCurAmount,B.{0} as {0}, ", checkFields.FAmountForBillEntryLocal));
                        strSql2.AppendLine(string.Format(" (B.{0}-(isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0))) as diffAmount ,                                                   ", checkFields.FAmountForBillEntryLocal));
                        strSql2.AppendLine(string.Format(" B.{0} ,{1} AS FFORMID ,bill.Fname as FBILLTYPENAME,isnull(D.fentryid,0) as FENTRYIDA,isnull(E.fentryid,0) as FENTRYIDB  ", checkFields.FMatchStatus, checkFields.FSourceFormID));
                        strSql2.AppendLine(string.Format(" from {0} a inner join {1} b on a.fid = b.fid      ", checkFields.FTableBillHead, checkFields.FTableBillEntry));
                        strSql2.AppendLine(string.Format(" left JOIN (    select max(fentryid) as fentryid,FSRCBILLID, fsrcbillno, sum({0}) AS AMOUNT, FSOURCEFROMID, FSRCROWID    ", checkFields.FAmountForLogMatchLocal));
                        strSql2.AppendLine(string.Format("                from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID = {0} group by fsrcbillno,FSRCROWID,FSRCBILLID,FSOURCEFROMID ", checkFields.FSourceFormID));
                        strSql2.AppendLine(string.Format(" ) D  ON B.FENTRYID = D.FSRCROWID  and b.fid =   D.FSRCBILLID                                                                                        "));
                        strSql2.AppendLine(string.Format(" left JOIN (    select max(fentryid) as fentryid,FSRCBILLID, fsrcbillno, sum({0}) AS AMOUNT, FSOURCEFROMID, FSRCROWID ", checkFields.FAmountForLogMatchLocal));
                        strSql2.AppendLine(string.Format("                from T_AP_PAYMATCHLOGENTRY where FSOURCEFROMID = {0}  group by fsrcbillno,FSRCROWID,FSRCBILLID,FSOURCEFROMID ", checkFields.FSourceFormID));
                        strSql2.AppendLine(string.Format(" ) E  ON B.FENTRYID = E.FSRCROWID   and b.fid =   E.FSRCBILLID                                                                                      "));
                        strSql2.AppendLine(string.Format(" inner JOIN t_bas_billtype_l bill on bill.FBilltypeid = a.FBillTypeID and bill.FlocaleID = {0}      ", ctx.UserLocale.LCID));
                        strSql2.AppendLine(string.Format(" WHERE b.{0} = 'C' and  ((isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0))<>0 )      ", checkFields.FMatchStatus));
                        strSql2.AppendLine(string.Format(" and  ((isnull(D.AMOUNT,0)+isnull(E.AMOUNT,0)) <> B.{0})   ", checkFields.FAmountForBillEntryLocal));
                        // The payable side is restricted to the ids collected from SrcEntryId,
                        // with "0" used when that list is empty.
                        strSql2.AppendLine(string.Format(" and  E.FENTRYID in ({0})  ", (listFSRCENTRYID.Count > 0 ? string.Join(",", listFSRCENTRYID) : "0")));
                        strSql2.AppendLine(string.Format(" )t4 on (t4.FENTRYIDB <> 0 and  t0.fentryid = t4.FENTRYIDB)  "));
                        strSql2.AppendLine(string.Format(" WHEN MATCHED THEN "));
                        strSql2.AppendLine(string.Format(" UPDATE SET t0.{0}=t4.{1} , t0.{2}=t0.{2}+t4.diffAmount , t0.fnotwrittenoffamount = 0, ", checkFields.FAmountForBillMatchLocal, checkFields.FAmountForBillEntryLocal, checkFields.FAmountForLogMatchLocal));
                        strSql2.AppendLine(string.Format(" t0.{0} = t0.{0}+t4.diffAmount; ", checkFields.FAmountForLogBillMatchLocal));
                        DBUtils.Execute(ctx, strSql2.ToString());
                    }
                    // Repaired is set once the statements have run, however many log rows they
                    // changed.
                    model.CheckResult = CheckResult.Repaired;
                }
            }
            #endregion
        }

        /// <summary>
        /// 执行体检修复回滚逻辑
        /// </summary>
        /// <param name="ctx">执行体检的上下文信息</param>
        /// <param name="paramter">不同的体检事项根据各自需要传入的参数</param>
        /// <param name="model">返回的体检结果对象</param>
        public void RollBACKCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            
        }

        #endregion
        
    }
}
