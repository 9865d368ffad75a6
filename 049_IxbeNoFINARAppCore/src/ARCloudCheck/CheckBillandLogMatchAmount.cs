/*
 * Finds approved bills whose stored written-off amounts or quantities disagree with totals summed
 * from the write-off log tables, reports each mismatch, and can overwrite the bill figures from
 * the log. Both the check and the repair first turn the parameter string into a CheckParameter and
 * then a CheckFields set through CheckBillCommon, and splice those table and column names into SQL
 * text. The check fills the model's head list, and the repair reads the bill and entry ids back
 * from that list, so a repair depends on a check having populated the model first. The rollback
 * method does nothing.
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
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.ARCloudCheck
{
    /// <summary>
    /// Has no fields, so each call builds its own CheckBillCommon, parameters and SQL, and calls do
    /// not share state.
    /// </summary>
    public class CheckBillandLogMatchAmount : IPatrolMainService
    {
        /// <summary>
        /// Builds one SELECT by string concatenation, runs it, and turns each returned row into a
        /// result head with one entry, newest business date first. An empty result leaves the model
        /// with default data; any row marks it RiskAlert. BeginTime and EndTime bracket the whole
        /// run.
        /// </summary>
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            model.BeginTime = AppServiceContext.GetSysDate(ctx);
            StringBuilder builder = new StringBuilder();
            CheckBillCommon commonBLL = new CheckBillCommon();
            CheckParameter para = commonBLL.GetCheckParameter(paramter);
            CheckFields fids = commonBLL.GetCheckField(para);

            // Match type "1" or "3" compares amounts only; any other value also sums a quantity
            // column from the log. The 'AR_OtherRecAble' source has no entry table in this query,
            // so its rows are per bill and FENTRYID is not selected.
            if (para.FMatchType=="1"|| para.FMatchType == "3")
            {
                // The single quotes are part of the compared value because FSourceFormID is held
                // ready to drop into an SQL IN list.
                if (fids.FSourceFormID.Equals("'AR_OtherRecAble'"))
                {
                    builder.AppendLine("select DISTINCT T1.FBILLNO,T1.FDATE ,T1.FID FBILLID,bt.FBILLFORMID FFORMID,t1.FSETTLEORGID FSETTLEORGID   ");
                }
                else
                {
                    builder.AppendLine("select DISTINCT T1.FBILLNO,T1.FDATE ,T1.FID FBILLID,t2.FENTRYID,bt.FBILLFORMID FFORMID,t1.FSETTLEORGID FSETTLEORGID   ");
                }

            }
            else
            {
                builder.AppendLine("select DISTINCT T1.FBILLNO,T1.FDATE ,T1.FID FBILLID,t2.FENTRYID,bt.FBILLFORMID FFORMID,t1.FSETTLEORGID FSETTLEORGID   ");
            }

            // T1 is always the head table. T2, the entry table, is joined for every source except
            // 'AR_OtherRecAble'.
            builder.AppendLine(string.Format("from {0} T1 ", fids.FTableBillHead));

            

            if (!fids.FSourceFormID.Equals("'AR_OtherRecAble'"))
            {
                builder.AppendLine(string.Format("inner join {0} T2 on T1.FID=T2.FID", fids.FTableBillEntry));
            }


            // The bill type join supplies FBILLFORMID, which each result entry reports as its
            // source bill type.
            builder.AppendLine(" inner join t_bas_billtype bt on bt.fbilltypeid=T1.fbilltypeid ");
            builder.AppendLine("LEFT join ");            

            if (para.FMatchType == "1" || para.FMatchType == "3")
            {
                // T3 sums the log per source bill and row. ISNULL counts missing log values as
                // zero, so log rows of 100, NULL and -30 total 70.
                builder.AppendLine(string.Format("( select YY.FSRCBILLNO,YY.FSRCBILLID,YY.FSRCROWID,SUM(ISNULL(YY.{0},0)) {0} ", fids.FAmountForLogMatch));
            }
            else
            {
                builder.AppendLine(string.Format("( select YY.FSRCBILLNO,YY.FSRCBILLID,YY.FSRCROWID,SUM(ISNULL(YY.{0},0)) {0} , SUM(ISNULL(YY.{1},0)) {1} ", fids.FQtyLogMatch, fids.FAmountForLogMatch));
            }

            // For bill types containing "ABLE" in amount mode, rows from the receivable and the
            // payable match log tables are merged with UNION ALL before summing. UNION ALL keeps
            // identical rows, so two equal log lines both add to the total.
            if (para.FBillType.Contains("ABLE"))
            {
                if (para.FMatchType == "1" || para.FMatchType == "3")
                {
                    builder.AppendLine(" from");
                    builder.AppendLine(" (");
                    builder.AppendLine("	  select FSRCBILLNO,FSRCBILLID,FSRCROWID,FCURWRITTENOFFAMOUNTFOR ");
                    builder.AppendLine("	  from T_AR_RECMACTHLOGENTRY ");
                    builder.AppendLine(string.Format("	  WHERE FSOURCEFROMID in ({0}) ", fids.FSourceFormID));
                    builder.AppendLine("	  union all");
                    builder.AppendLine("	  select FSRCBILLNO,FSRCBILLID,FSRCROWID,FCURWRITTENOFFAMOUNTFOR ");
                    builder.AppendLine("	  from T_AP_PAYMATCHLOGENTRY ");
                    builder.AppendLine(string.Format("	  WHERE FSOURCEFROMID in ({0}) ", fids.FSourceFormID));
                    builder.AppendLine(" ) YY");
                }
                else
                {
                    builder.AppendLine(string.Format("  from {0} YY ", fids.FTableLogEntry));
                    builder.AppendLine(string.Format("  WHERE YY.FSOURCEFROMID in({0}) ", fids.FSourceFormID));

                }
            }
            else
            {
                builder.AppendLine(string.Format("  from {0} YY ", fids.FTableLogEntry));
                builder.AppendLine(string.Format("  WHERE YY.FSOURCEFROMID in({0}) ", fids.FSourceFormID));
            }


            builder.AppendLine("  GROUP BY YY.FSRCBILLNO,YY.FSRCBILLID,YY.FSRCROWID");


            // Without T2, 'AR_OtherRecAble' can only join the log totals on bill id; other sources
            // also require the entry id to equal the log's source row id.
            if (fids.FSourceFormID.Equals("'AR_OtherRecAble'"))
            {
                builder.AppendLine(") T3 ON T1.FID=T3.FSRCBILLID ");
            }
            else
            {
                builder.AppendLine(") T3 ON T1.FID=T3.FSRCBILLID AND T2.FENTRYID=T3.FSRCROWID");
            }


            // A row is flagged when the stored matched amount differs from the log total, or when
            // the log total's magnitude exceeds the bill amount. Example: entry amount 100 with
            // stored matched 60 and log total 60 passes, while a log total of -120 is flagged
            // because 120 > 100.
            if (para.FMatchType == "1" || para.FMatchType == "3")
            {
                if (para.FBillType.Contains("ABLE"))
                {

                    if (fids.FSourceFormID.Equals("'AR_OtherRecAble'"))
                    {
                        builder.AppendLine(string.Format("WHERE (T1.{0}<>T3.{1} or (abs(T3.{1}) > abs(T1.{2}) )) ", fids.FAmountForBillMatch, fids.FAmountForLogMatch, fids.FAmountForBillHead));
                    }
                    else if (fids.FSourceFormID.Equals("'AP_OtherPayable'"))
                    {
                        builder.AppendLine(string.Format("WHERE (T2.{0}<>T3.{1} or (abs(T3.{1}) > abs(T2.{2}) )) ", fids.FAmountForBillMatch, fids.FAmountForLogMatch, fids.FAmountForBillEntry));
                    }
                    else
                    {
                        // For the remaining "ABLE" sources, the magnitude test applies only when
                        // FSETACCOUNTTYPE is not '2'. The inequality test applies regardless.
                        builder.AppendLine(string.Format("WHERE (T2.{0}<>T3.{1} or (abs(T3.{1}) > abs(T2.{2}) and t1.FSETACCOUNTTYPE<>'2')) ", fids.FAmountForBillMatch, fids.FAmountForLogMatch, fids.FAmountForBillEntry));
                    }



                }
                else
                {
                    builder.AppendLine(string.Format("WHERE (T2.{0}<>T3.{1} or abs(T3.{1}) > abs(T2.{2})) ", fids.FAmountForBillMatch, fids.FAmountForLogMatch, fids.FAmountForBillEntry));
                }

                // These exclusions are appended only in amount mode and only for the named pay,
                // refund and other-payable sources, ANDed onto the WHERE above.
                if (fids.FSourceFormID.Equals("'AP_PAYBILL'") || fids.FSourceFormID.Equals("'AP_REFUNDBILL'"))
                {
                    builder.AppendLine(string.Format(" and  T1.FSOURCESYSTEM <> '5' AND  T1.FBUSINESSTYPE <> '5'  "));                    
                }
                else if (fids.FSourceFormID.Equals("'AP_OtherPayable'"))
                {
                    builder.AppendLine(string.Format(" and  T1.FSOURCESYSTEM <> '5' AND  T1.FBUSINESSTYPE <> 'OTHER'  "));
                }

            }
            else if (para.FBillType.Contains("IV_"))
            {
                // "IV_" bill types use fixed column names rather than CheckFields. A row is
                // flagged when the open quantity differs from the log's open quantity, or the log
                // quantity's magnitude exceeds the base-unit quantity.
                builder.AppendLine(string.Format("WHERE (abs(T2.FBasicUnitQty)<abs(T3.FCurOpenQty) or T2.FOpenQty<>T3.FCurOpenQty) "));
            }
            else
            {
                // Business types 'BZ' and 'CG' are compared on quantity and 'FY' on amount. Rows
                // of any other business type cannot satisfy this WHERE. The group opened here is
                // closed by the line that appends ")".
                if (para.FBillType.Contains("AR_"))
                {
                    builder.AppendLine(string.Format("WHERE  (   (T1.FBusinessType in('BZ','CG') and  (T2.{0}<>T3.{1} or abs(T3.{1})>abs(T2.{2})  ))    ", fids.FQtyBillMatch, fids.FQtyLogMatch, fids.FQtyBill));
                }
                else
                {
                    builder.AppendLine(string.Format("WHERE  (   (T1.FBusinessType in('BZ','CG') and  (T2.{0}<>T3.{1} or abs(T3.{1})>abs(T2.{2})))    ", fids.FQtyBillMatch, fids.FQtyLogMatch, fids.FQtyBill));
                }
                builder.AppendLine(string.Format("   or    (T1.FBusinessType='FY' and  (T2.{0}<>T3.{1} or abs(T3.{1})>abs(T2.{2})) )   ", fids.FAmountForBillMatch, fids.FAmountForLogMatch, fids.FAmountForBillEntry));
                builder.AppendLine("  ) ");
            }
            // This AND attaches to whichever WHERE branch ran, so every branch above must leave
            // its WHERE clause open.
            builder.AppendLine(" and T1.FDOCUMENTSTATUS='C'  ");


            if (!string.IsNullOrWhiteSpace(para.FBillBeginDate))
            {
                // FBillBeginDate is inserted as-is, so it must already be a valid SQL literal. The
                // test is strictly greater, so bills dated exactly on that date are left out.
                builder.AppendLine(string.Format(" and T1.FDATE>{0} ", para.FBillBeginDate));
            }
            builder.AppendLine("order by T1.FDATE desc");

            DynamicObjectCollection filteredData = DBUtils.ExecuteDynamicObject(ctx, builder.ToString());



            if (filteredData.Count == 0)
            {
                model.SetDefaultData();
            }
            else
            {
                foreach (DynamicObject item in filteredData)
                {
                    // Every row gets its own head, so two mismatched entries of one bill produce
                    // two heads. long.Parse throws if FSETTLEORGID is null or not numeric.
                    PatCheckResultHead head = new PatCheckResultHead(0L);


                    head.AcctgOrgId = long.Parse(item["FSETTLEORGID"].ToString());
                    PatCheckResultEntry entry = new PatCheckResultEntry(0);
                    entry.SrcBillNo = item["FBILLNO"].ToString();
                    entry.TryToSrcBillId(item["FBILLID"]);

                    // 'AR_OtherRecAble' rows carry no entry id, so their message holds only the
                    // bill number and date. Otherwise the format arguments are the bill number,
                    // the entry id and the date, in that order.
                    if (fids.FSourceFormID.Equals("'AR_OtherRecAble'"))
                    {
                        entry.Detail = string.Format(ResManager.LoadKDString("业务日期为'{1}'单据编号为'{0}'的核销信息与核销记录不一致。", "003184000039611", SubSystemType.AR), item["FBILLNO"], item["FDATE"]);
                    }
                    else
                    {
                        entry.TryToSrcEntryId((item["FENTRYID"]));
                        entry.Detail = string.Format(ResManager.LoadKDString("业务日期为'{2}'单据编号为'{0}'的单据分录'{1}'核销信息与核销记录不一致。", "003184000039611", SubSystemType.AR), item["FBILLNO"], item["FENTRYID"], item["FDATE"]);
                    }

                    entry.OperSuggest = string.Format(ResManager.LoadKDString("反核销或者反审核单据'{0}',必要时请联系管理人员。", "003184000039577", SubSystemType.AR), item["FBILLNO"]);
                    entry.CreateTime = AppServiceContext.GetSysDate(ctx);
                    entry.SrcBillTypeId = item["FFORMID"].ToString();
                    head.CheckResultEntryList.Add(entry);
                    model.CheckResultHeadList.Add(head);
                }
                // One or more rows means the check ends as a risk alert and not as normal.
                model.CheckResult = CheckResult.RiskAlert;
            }

            model.EndTime = AppServiceContext.GetSysDate(ctx);
        }


        /// <summary>
        /// Gathers ids from the model's results and builds one MERGE that copies the log totals
        /// onto the stored matched fields. It writes to the head table for 'AR_OtherRecAble' and to
        /// the entry table otherwise, limits the log rows to the gathered ids, executes, then marks
        /// the model Normal.
        /// </summary>
        public void RepairCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            CheckBillCommon commonBLL = new CheckBillCommon();
            CheckParameter para = commonBLL.GetCheckParameter(paramter);
            CheckFields fids = commonBLL.GetCheckField(para);

            List<long> entryids = new List<long>();
            List<long> ids = new List<long>();

            foreach (var item in model.CheckResultHeadList)
            {
                foreach (var bill in item.CheckResultEntryList)
                {
                    // Zero bill ids are skipped below, but entry ids are added whatever their
                    // value. Contains is a linear scan, so deduplication costs grow with the
                    // square of the result count.
                    long entryid = Convert.ToInt64(bill.SrcEntryId);
                    // Each entry id and each bill id is taken once. This keeps the IN lists free
                    // of duplicates.
                    if (!entryids.Contains(entryid))
                    {
                        entryids.Add(entryid);
                    }


                        long id = Convert.ToInt64(bill.SrcBillId);
                        if (id != 0 && !ids.Contains(id))
                        {
                            ids.Add(id);
                        }
                }
            }

            StringBuilder builder = new StringBuilder();
            // The MERGE target matches the level at which the check compared figures: head rows
            // for 'AR_OtherRecAble', entry rows otherwise.
            if (fids.FSourceFormID.Equals("'AR_OtherRecAble'"))
            {
                builder.AppendFormat(" MERGE INTO {0} A ", fids.FTableBillHead);
            }
            else
            {
                builder.AppendFormat(" MERGE INTO {0} A ", fids.FTableBillEntry);
            }
            builder.AppendLine(" USING (  ");


            if (para.FMatchType == "1" || para.FMatchType == "3")
            {
                // For 'AR_OtherRecAble', FSRCROWID is left out of the select and the GROUP BY so
                // the totals are per bill, matching the head-level join below.
                if (fids.FSourceFormID.Equals("'AR_OtherRecAble'"))
                {
                    builder.AppendLine(string.Format(" select YY.FSRCBILLNO,YY.FSRCBILLID,SUM(ISNULL(YY.{0},0)) {0} ", fids.FAmountForLogMatch));
                }
                else
                {
                    builder.AppendLine(string.Format(" select YY.FSRCBILLNO,YY.FSRCBILLID,YY.FSRCROWID,SUM(ISNULL(YY.{0},0)) {0} ", fids.FAmountForLogMatch));
                }


            }
            else
            {
                builder.AppendLine(string.Format(" select YY.FSRCBILLNO,YY.FSRCBILLID,YY.FSRCROWID,SUM(ISNULL(YY.{0},0)) {0} , SUM(ISNULL(YY.{1},0)) {1} ", fids.FQtyLogMatch, fids.FAmountForLogMatch));
            }


            if (para.FBillType.Contains("ABLE"))
            {
                if (para.FMatchType == "1" || para.FMatchType == "3")
                {
                    if (fids.FSourceFormID.Equals("'AR_OtherRecAble'"))
                    {
                        builder.AppendLine(" from");
                        builder.AppendLine(" (");
                        builder.AppendLine("	  select FSRCBILLNO,FSRCBILLID,FCURWRITTENOFFAMOUNTFOR ");
                        builder.AppendLine("	  from T_AR_RECMACTHLOGENTRY T1 ");
                        // The log is limited to the gathered bill ids. string.Join turns a list of
                        // 101 and 205 into "101,205" for the IN list.
                        builder.AppendLine(string.Format("	  WHERE FSOURCEFROMID in ({0}) and T1.FSRCBILLID IN ({1}) ", fids.FSourceFormID, string.Join(",", ids)));
                        builder.AppendLine("	  union all");
                        builder.AppendLine("	  select FSRCBILLNO,FSRCBILLID,FCURWRITTENOFFAMOUNTFOR ");
                        builder.AppendLine("	  from T_AP_PAYMATCHLOGENTRY  T2");
                        builder.AppendLine(string.Format("	  WHERE FSOURCEFROMID in ({0}) and T2.FSRCBILLID IN ({1}) ", fids.FSourceFormID, string.Join(",", ids)));
                        builder.AppendLine(" ) YY");
                    }
                    else
                    {
                        builder.AppendLine(" from");
                        builder.AppendLine(" (");
                        builder.AppendLine("	  select FSRCBILLNO,FSRCBILLID,FSRCROWID,FCURWRITTENOFFAMOUNTFOR ");
                        builder.AppendLine("	  from T_AR_RECMACTHLOGENTRY T1 ");
                        // Entry-level sources are limited by the gathered entry ids instead of
                        // bill ids, in both log tables.
                        builder.AppendLine(string.Format("	  WHERE FSOURCEFROMID in ({0}) and T1.FSRCROWID IN ({1}) ", fids.FSourceFormID, string.Join(",", entryids)));
                        builder.AppendLine("	  union all");
                        builder.AppendLine("	  select FSRCBILLNO,FSRCBILLID,FSRCROWID,FCURWRITTENOFFAMOUNTFOR ");
                        builder.AppendLine("	  from T_AP_PAYMATCHLOGENTRY  T2");
                        builder.AppendLine(string.Format("	  WHERE FSOURCEFROMID in ({0}) and T2.FSRCROWID IN ({1}) ", fids.FSourceFormID, string.Join(",", entryids)));
                        builder.AppendLine(" ) YY");
                    }



                }
                else
                {
                    // Here a single log table named by CheckFields is read, filtered by the
                    // gathered entry ids.
                    builder.AppendLine(string.Format("  from {0} YY  ", fids.FTableLogEntry));
                    builder.AppendLine(string.Format("	  WHERE YY.FSOURCEFROMID in ({0}) and YY.FSRCROWID IN ({1}) ", fids.FSourceFormID, string.Join(",", entryids)));
                }
            }
            else
            {
                builder.AppendLine(string.Format("  from {0} YY  ", fids.FTableLogEntry));
                builder.AppendLine(string.Format("	  WHERE YY.FSOURCEFROMID in ({0}) and YY.FSRCROWID IN ({1}) ", fids.FSourceFormID, string.Join(",", entryids)));
            }
            if (fids.FSourceFormID.Equals("'AR_OtherRecAble'"))
            {
                builder.AppendLine("  GROUP BY YY.FSRCBILLNO,YY.FSRCBILLID");
                builder.AppendLine(" ) B ON  B.FSRCBILLID=A.FID  ");
                
            }
            else
            {
                builder.AppendLine("  GROUP BY YY.FSRCBILLNO,YY.FSRCBILLID,YY.FSRCROWID");
                // Entry-level targets match on both row id and bill id, so a log row is applied
                // only to the entry of its own bill.
                builder.AppendLine(" ) B ON (B.FSRCROWID=A.FENTRYID AND B.FSRCBILLID=A.FID)  ");
            }
            

            if (para.FMatchType == "1" || para.FMatchType == "3")
            {
                // In amount mode only the stored matched amount is replaced by the log total.
                // Other modes also replace the matched quantity.
                builder.AppendFormat(" WHEN MATCHED THEN UPDATE SET A.{0}=B.{1} ", fids.FAmountForBillMatch, fids.FAmountForLogMatch);
            }
            else
            {
                builder.AppendFormat(" WHEN MATCHED THEN UPDATE SET A.{0}=B.{1},A.{2}=B.{3} ", fids.FQtyBillMatch, fids.FQtyLogMatch, fids.FAmountForBillMatch, fids.FAmountForLogMatch);
            }

            // For these eight entry and plan tables, the unmatched figures are also recomputed as
            // bill figure minus log total. For example, an entry amount of 100 with a log total of
            // 70 gives an unmatched amount of 30. The name check ignores case.
            if (fids.FTableBillEntry.ToUpperInvariant() == ("T_AP_PAYABLEENTRY") || fids.FTableBillEntry.ToUpperInvariant() == ("T_AR_RECEIVABLEENTRY")
                || fids.FTableBillEntry.ToUpperInvariant() == ("T_AP_PAYBILLENTRY") || fids.FTableBillEntry.ToUpperInvariant() == ("T_AP_REFUNDBILLENTRY")
                || fids.FTableBillEntry.ToUpperInvariant() == ("T_AR_RECEIVEBILLENTRY") || fids.FTableBillEntry.ToUpperInvariant() == ("T_AR_REFUNDBILLENTRY")
                || fids.FTableBillEntry.ToUpperInvariant() == ("T_AP_PAYABLEPLAN") || fids.FTableBillEntry.ToUpperInvariant() == ("T_AR_RECEIVABLEPLAN"))
            {
                if (para.FMatchType == "1" || para.FMatchType == "3")
                {
                    builder.AppendFormat(" ,A.{0} = A.{1} - B.{2}", fids.FNoAmountForBillMatch, fids.FAmountForBillEntry, fids.FAmountForLogMatch);
                }
                else
                {
                    // In quantity mode, the unmatched quantity is derived from FQtyBill and the
                    // unmatched amount from FAmountForBillEntry.
                    builder.AppendFormat(" ,A.{0} = A.{1} - B.{2},A.{3} = A.{4} - B.{5}", fids.FQtyNoMatch, fids.FQtyBill, fids.FQtyLogMatch, fids.FIvNoMatchAmount, fids.FAmountForBillEntry, fids.FAmountForLogMatch);
                }
                
            }


            // The MERGE runs as one statement. Bills with no log rows in B are not matched and
            // stay unchanged.
            DBUtils.Execute(ctx, builder.ToString());
            

            // Normal is set only after the statement returns, so a database exception propagates
            // and leaves the model's result as it was.
            model.CheckResult = CheckResult.Normal;
        }


        /// <summary>
        /// The body is empty, so calling it undoes no repair.
        /// </summary>
        public void RollBACKCheckItem(Context ctx, string paramter, PatCheckResult model)
        {

        }
    }
}
