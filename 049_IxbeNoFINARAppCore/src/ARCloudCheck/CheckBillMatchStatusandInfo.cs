/*
 * Compares each bill's match status with the matched amount or quantity actually recorded on it,
 * and on repair recomputes that status from those numbers. ExecutePatrolCheckItem builds one of
 * three query shapes, chosen by the parsed parameter: an amount check for match types "1" and "3",
 * an open-quantity check for bill types containing "IV_", and otherwise a check by quantity or
 * amount depending on business type. Each row found becomes a result head with one entry carrying
 * the bill id and entry id. RepairCheckItem reads those ids back and picks its UPDATE with the
 * same parameter tests, so both calls need the same parameter string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.PAT;
using IxbeNo.Core.PAT.Model;
using IxbeNo.FIN.App.Core;


namespace IxbeNo.FIN.AR.App.Core.ARCloudCheck
{
    /// <summary>
    /// 对比单据核销状态与实际已核销数对比
    /// </summary>
    public class CheckBillMatchStatusandInfo : IPatrolMainService
    {
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {

            model.BeginTime = AppServiceContext.GetSysDate(ctx);

            StringBuilder strSql = new StringBuilder();
            CheckBillCommon helper = new CheckBillCommon();
            CheckParameter cp = helper.GetCheckParameter(paramter);
            CheckFields item = helper.GetCheckField(cp);

            // FENTRYID is selected, so DISTINCT keeps one row per entry, and a bill that matches
            // is reported once for each joined entry.
            strSql.AppendLine("select DISTINCT t2.FBILLNO,t2.FID FBILLID,t2.FDATE,bt.FBILLFORMID FFORMID,t2.FSETTLEORGID FSETTLEORGID,T1.FENTRYID ");
            if (cp.FMatchType == "1" || cp.FMatchType == "3")
            {
                // FSourceFormID holds the form id with its quotes, so the quoted literal is
                // compared. For this form the amounts are checked on the header, yet each entry
                // row of a flagged bill still comes back through the join.
                if (item.FSourceFormID.Equals("'AR_OtherRecAble'"))
                {
                    strSql.AppendLine($"from {item.FTableBillHead} t2 inner join {item.FTableBillEntry} t1 on t2.FID=t1.FID ");
                    strSql.AppendLine($" inner join t_bas_billtype bt on bt.fbilltypeid=t2.fbilltypeid ");
                    strSql.AppendLine($"where t2.{item.FAmountForBillHead}<>0 and    ");
                    // Three cases: nothing matched but the status is set (not 'A' or blank);
                    // partly matched by absolute value but not 'B'; fully matched but not 'C'.
                    // Example: amount 100, matched 40 and status 'C' hits the second case.
                    strSql.AppendLine($"    (     (t2.{item.FAmountForBillMatch}=0 and t2.{item.FMatchStatus} not in('A','',' ') )  ");
                    strSql.AppendLine($"       or (t2.{item.FAmountForBillMatch}<>0 and abs(t2.{item.FAmountForBillMatch})<abs(t2.{item.FAmountForBillHead}) and t2.{item.FMatchStatus}<>'B') ");
                    strSql.AppendLine($"       or (t2.{item.FAmountForBillMatch}=t2.{item.FAmountForBillHead} and t2.{item.FMatchStatus} <>'C') ");
                    strSql.AppendLine($"    ) ");
                }
                else {
                    strSql.AppendLine($"from {item.FTableBillEntry} t1 inner join {item.FTableBillHead} t2 on t1.FID=t2.FID ");
                    strSql.AppendLine($" inner join t_bas_billtype bt on bt.fbilltypeid=t2.fbilltypeid ");
                    strSql.AppendLine($"where t1.{item.FAmountForBillEntry}<>0 and    ");
                    strSql.AppendLine($"    (     (t1.{item.FAmountForBillMatch}=0 and t1.{item.FMatchStatus} not in('A','',' ') )  ");
                    strSql.AppendLine($"       or (t1.{item.FAmountForBillMatch}<>0 and abs(t1.{item.FAmountForBillMatch})<abs(t1.{item.FAmountForBillEntry}) and t1.{item.FMatchStatus}<>'B') ");
                    strSql.AppendLine($"       or (t1.{item.FAmountForBillMatch}=t1.{item.FAmountForBillEntry} and t1.{item.FMatchStatus} <>'C') ");

                    // An entry whose matched amount exceeds its amount in absolute value is also
                    // flagged. Bill types without "ABLE", and 'AP_OtherPayable', always get this
                    // test; other "ABLE" types get it only when the header FSETACCOUNTTYPE is not
                    // '2'.
                    if (!cp.FBillType.Contains("ABLE"))
                    {
                        strSql.AppendLine($"    or (abs(t1.{item.FAmountForBillMatch})>abs(t1.{item.FAmountForBillEntry})) ");
                    }
                    else if (item.FSourceFormID.Equals("'AP_OtherPayable'"))
                    {
                        //其它应付单,没有往来业务类型
                        strSql.AppendLine($"    or (abs(t1.{item.FAmountForBillMatch})>abs(t1.{item.FAmountForBillEntry}) ) ");
                    }
                    else {
                        //验证完成源付款核销率超过预估核销率的应收单据，且往来业务类型不能为其他核销
                        strSql.AppendLine($"    or (abs(t1.{item.FAmountForBillMatch})>abs(t1.{item.FAmountForBillEntry}) and t2.FSETACCOUNTTYPE<>'2') ");
                    }
                    strSql.AppendLine($"    ) ");
                }
            }
            else if (cp.FBillType.Contains("IV_"))
            {
                strSql.AppendLine($"from {item.FTableBillHead} t2 inner join {item.FTableBillEntry} t1 on t1.FID=t2.FID");
                strSql.AppendLine($" inner join t_bas_billtype bt on bt.fbilltypeid=t2.fbilltypeid ");
                // For invoices, FOpenQty and FOpenStatus are tested against the bill quantity
                // column with the same three cases as the amount check.
                strSql.AppendLine($"where (  (t1.FOpenQty=0 and t1.FOpenStatus not in('A','',' ') )");
                strSql.AppendLine($"   or (t1.FOpenQty<>0 and abs(t1.FOpenQty)<abs(t1.{item.FQtyBill}) and t1.FOpenStatus<>'B') ");
                strSql.AppendLine($"   or (t1.FOpenQty=t1.{item.FQtyBill} and t1.FOpenStatus<>'C')");
                strSql.AppendLine(" ) ");
                // Drops a bill when one of its entries has a matched quantity of zero with status
                // 'C'. This applies only when the bill's head form id is outside the listed four,
                // because the subquery finds nothing for those forms.
                strSql.AppendLine("and not exists ");
                strSql.AppendLine($" ( select 1 from {item.FTableBillEntry} entry inner join {item.FTableBillHead} head on head.fid = entry.fid  ");
                strSql.AppendLine($" where entry.{item.FQtyBillMatch} = 0 AND entry.{item.FMatchStatus} = 'C' and t1.FID=entry.FID and head.fformid not in ('IV_SALEEXINV','IV_SALEEXVATIN','IV_PUREXPINV','IV_PUREXVATIN') "); //赠送发票，会计调整单不验证
                strSql.AppendLine(") ");
            }
            else
            {
                strSql.AppendLine($"from {item.FTableBillEntry} t1 inner join {item.FTableBillHead} t2 on t1.FID=t2.FID ");
                strSql.AppendLine($" inner join t_bas_billtype bt on bt.fbilltypeid=t2.fbilltypeid ");
                // Business types 'BZ' and 'CG' are checked on quantities and 'FY' on amounts;
                // bills of any other business type never match this branch. The outer brackets
                // keep the OR from escaping the conditions appended after it.
                strSql.AppendLine($"where ( t2.FBusinessType in('BZ','CG') and t1.{item.FQtyBill}<>0 and   ");
                strSql.AppendLine($"    (     (t1.{item.FQtyBillMatch}=0 and t1.{item.FMatchStatus} not in('A','',' ')) ");
                strSql.AppendLine($"       or (t1.{item.FQtyBillMatch}<>0 and abs(t1.{item.FQtyBillMatch})<abs(t1.{item.FQtyBill}) and t1.{item.FMatchStatus}<>'B') ");
                strSql.AppendLine($"       or (t1.{item.FQtyBillMatch}=t1.{item.FQtyBill} and t1.{item.FMatchStatus} <>'C') ");
                strSql.AppendLine($"    ) ");
                strSql.AppendLine($"    or ");
                strSql.AppendLine($"    t2.FBusinessType='FY' and t1.{item.FAmountForBillEntry}<>0 and  ");
                strSql.AppendLine($"    (     (t1.{item.FAmountForBillMatch}=0 and t1.{item.FMatchStatus} not in('A','',' ')) ");
                strSql.AppendLine($"       or (t1.{item.FAmountForBillMatch}<>0 and abs(t1.{item.FAmountForBillMatch})<abs(t1.{item.FAmountForBillEntry}) and t1.{item.FMatchStatus}<>'B') ");
                strSql.AppendLine($"       or (t1.{item.FAmountForBillMatch}=t1.{item.FAmountForBillEntry} and t1.{item.FMatchStatus} <>'C') ");
                strSql.AppendLine($"    ) ");
                strSql.AppendLine(" ) ");
            }
            // Appended after whichever branch ran, so document status 'C' and the date filter
            // apply to all three shapes.
            strSql.AppendLine($" and t2.FDOCUMENTSTATUS='C'  ");
            List<SqlParam> paras = new List<SqlParam>();
            if (!string.IsNullOrWhiteSpace(cp.FBillBeginDate))
            {
                // The comparison is strict, so bills dated exactly on the begin date are excluded.
                strSql.AppendLine(" and t2.FDATE>@FBillBeginDate ");
                paras.Add(new SqlParam("@FBillBeginDate", KDDbType.DateTime, ToBeginDate(cp.FBillBeginDate)));
            }
            strSql.AppendLine("order by t2.FDATE desc");


            DynamicObjectCollection objs = DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, paras.ToArray());
            if (objs.Count == 0)
            {
                model.SetDefaultData();
            }
            else
            {
                foreach (var obj in objs)
                {
                    PatCheckResultHead head = new PatCheckResultHead(0);
                    head.AcctgOrgId = long.Parse(obj["FSETTLEORGID"].ToString());

                    PatCheckResultEntry entry = new PatCheckResultEntry(0);
                    entry.SrcBillNo = obj["FBILLNO"].ToString();
                    // The entry id is what the entry-level repair updates by.
                    entry.SrcEntryId = Convert.ToInt64(obj["FENTRYID"]);
                    entry.TryToSrcBillId(obj["FBILLID"]);
                    entry.TryToSrcEntryId(obj["FENTRYID"]);
                    entry.Detail = string.Format(ResManager.LoadKDString("业务日期为'{1}'单据编号为'{0}'的单据核销状态与单据上已核销信息不一致。", "003184000039615", SubSystemType.FIN), obj["FBILLNO"], obj["FDATE"]);
                    entry.OperSuggest = string.Format(ResManager.LoadKDString("修复单据'{0}'的核销信息或者反核销,必要时请联系管理人员。", "003184000039580", SubSystemType.FIN), obj["FBILLNO"]);
                    entry.CreateTime = AppServiceContext.GetSysDate(ctx);
                    entry.SrcBillTypeId = obj["FFORMID"].ToString();

                    head.CheckResultEntryList.Add(entry);
                    model.CheckResultHeadList.Add(head);
                }
                model.CheckResult = CheckResult.ERROR;
            }
            model.EndTime = AppServiceContext.GetSysDate(ctx);
        }

        public void RepairCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            CheckBillCommon helper = new CheckBillCommon();
            CheckParameter cp = helper.GetCheckParameter(paramter);
            CheckFields item = helper.GetCheckField(cp);
            // Entries are deduplicated by entry id. A bill id is added once, only when it is
            // nonzero, and only the header-level repair uses it.
            List<long> sourceIds = new List<long>();
            List<long> fids = new List<long>();
            foreach (var Head in model.CheckResultHeadList)
            {
                foreach (var entry in Head.CheckResultEntryList)
                {
                    long fentryid = entry.SrcEntryId;
                    if (!sourceIds.Contains(fentryid))
                    {
                        sourceIds.Add(fentryid);
                        long fid = Convert.ToInt64(entry.SrcBillId);
                        if (fid != 0 && !fids.Contains(fid))
                        {
                            fids.Add(fid);
                        }
                    }
                }
            }
            StringBuilder updateSql = new StringBuilder();
            if (cp.FMatchType == "1" || cp.FMatchType == "3")
            {
                if (item.FSourceFormID.Equals("'AR_OtherRecAble'"))
                {
                    // Header-level repair for 'AR_OtherRecAble': a matched amount of zero gives
                    // 'A', matched equal to the header amount gives 'C', and anything else gives
                    // 'B'. For example, 40 of 100 gives 'B'.
                    updateSql.AppendFormat(@" UPDATE {0} SET {1} = CASE WHEN {2} =0  THEN 'A' ELSE CASE WHEN {3} ={2} THEN 'C' ELSE 'B' END END  "
                        + " WHERE FID IN ({4}) ", item.FTableBillHead, item.FMatchStatus, item.FAmountForBillMatch, item.FAmountForBillHead, string.Join<long>(",", fids));
                }
                else
                {
                    // Applies the same A/B/C rule per entry, using the entry amount column and the
                    // collected entry ids.
                    updateSql.AppendFormat(@" UPDATE {0} SET {1} = CASE WHEN {2} =0  THEN 'A' ELSE CASE WHEN {3} ={2} THEN 'C' ELSE 'B' END END  "
                        + " WHERE FENTRYID IN ({4}) ", item.FTableBillEntry, item.FMatchStatus, item.FAmountForBillMatch, item.FAmountForBillEntry, string.Join<long>(",", sourceIds));
                }
            }
            else if (cp.FBillType.Contains("IV_"))
            {
                // For invoices, the status is recomputed from the matched quantity column against
                // the bill quantity column.
                updateSql.AppendFormat(@" UPDATE {0} SET {1} = CASE WHEN {2} =0  THEN 'A' ELSE CASE WHEN {2} ={3} THEN 'C' ELSE 'B' END END  "
                           + " WHERE FENTRYID IN ({4}) ", item.FTableBillEntry, item.FMatchStatus, item.FQtyBillMatch, item.FQtyBill, string.Join<long>(",", sourceIds));
            }
            else if (cp.FBillType.Contains("ABLE"))
            {
                // For "ABLE" types, an entry whose header business type is 'FY' gets its status
                // from amounts, and every other entry gets it from quantities. Example: an 'FY'
                // entry with matched amount equal to its amount becomes 'C'.
                updateSql.AppendFormat(@" UPDATE {0} SET {1} = CASE WHEN EXISTS (SELECT 1 FROM {5} h WHERE h.FID = {0}.FID AND h.FBusinessType = 'FY') "
                           + " THEN (CASE WHEN {6} =0  THEN 'A' ELSE CASE WHEN {6} ={7} THEN 'C' ELSE 'B' END END) "
                           + " ELSE (CASE WHEN {2} =0  THEN 'A' ELSE CASE WHEN {2} ={3} THEN 'C' ELSE 'B' END END) END  "
                           + " WHERE FENTRYID IN ({4}) ", item.FTableBillEntry, item.FMatchStatus, item.FQtyBillMatch, item.FQtyBill, string.Join<long>(",", sourceIds),
                           item.FTableBillHead, item.FAmountForBillMatch, item.FAmountForBillEntry);
            }
            DBUtils.Execute(ctx, updateSql.ToString());
            // The model is marked NORMAL once the update runs, without checking the bills again.
            model.CheckResult = CheckResult.NORMAL;
        }

        public void RollBACKCheckItem(Context ctx, string paramter, PatCheckResult model)
        {

        }

        private static DateTime ToBeginDate(string value)
        {
            // Trims spaces and single quotes before parsing; text that cannot be parsed throws
            // FormatException.
            return Convert.ToDateTime(value.Trim().Trim('\''));
        }
    }
}
