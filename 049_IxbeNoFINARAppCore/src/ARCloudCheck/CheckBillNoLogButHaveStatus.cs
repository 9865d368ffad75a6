/*
 * Finds bills whose match-status field is 'B' or 'C' but which have no row in the write-off log,
 * reports each one as a patrol result, and can reset those statuses. ExecutePatrolCheckItem parses
 * the parameter string into a CheckParameter and derives the table and column names (CheckFields)
 * from it. It then builds one of three SQL shapes, chosen by match type and bill type, and turns
 * every returned row into a result head with a single entry. RepairCheckItem reads SrcEntryId and
 * SrcBillId back from the same PatCheckResult, so it relies on ExecutePatrolCheckItem having
 * filled them, and it re-derives CheckFields from the same parameter string to pick the table it
 * updates.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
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
    public class CheckBillNoLogButHaveStatus : IPatrolMainService
    {
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            // BeginTime and EndTime bracket the query and result building, so the patrol record
            // shows how long the check ran.
            model.BeginTime = AppServiceContext.GetSysDate(ctx);
            StringBuilder strSql = new StringBuilder();
            CheckBillCommon common = new CheckBillCommon();
            CheckParameter checkParameter = common.GetCheckParameter(paramter);

            // The field set depends on the parsed parameter, so GetCheckField must follow
            // GetCheckParameter; every table and column name in the SQL below comes from
            // checkField.
            CheckFields checkField = common.GetCheckField(checkParameter);

            // The entry ID is selected even when the status is checked on the head, so a bill with
            // three entries comes back as three rows that differ only in FENTRYID; DISTINCT
            // removes only exact duplicates.
            strSql.AppendLine("select  DISTINCT t1.FBillNO FBILLNO,t1.FID FBILLID,t1.FDATE,bt.FBILLFORMID FFORMID,t1.FSETTLEORGID FSETTLEORGID,Tt.FENTRYID ");
            // Match types "1" and "3" share this branch; RepairCheckItem splits on the same
            // values, so both methods must change together.
            if (checkParameter.FMatchType == "1" || checkParameter.FMatchType == "3")
            {
                strSql.AppendLine(string.Format("from {0} t1 ", checkField.FTableBillHead));
                strSql.AppendLine(string.Format("inner join  {0} tt  on  t1.fid=tt.fid ", checkField.FTableBillEntry));
                // FSourceFormID holds a quoted SQL literal, so the comparison includes the single
                // quotes. For this form the log is joined by bill ID only and the status is read
                // from the head (t1) at the WHERE line; every other form is matched per entry.
                if (checkField.FSourceFormID.Equals("'AR_OtherRecAble'"))

                {
                    // For ABLE bill types a log row may sit in either the receivable or the
                    // payable log table, so both are unioned into t2; a bill counts as unlogged
                    // only if neither table has a row for it.
                    if (checkParameter.FBillType.Contains("ABLE"))
                    {
                        strSql.AppendLine("left join  ");
                        strSql.AppendLine("( ");
                        strSql.AppendLine(string.Format("   select FID,FSRCBILLNO,FSRCBILLID,FSRCROWID,FSOURCEFROMID,{0} ", checkField.FAmountForLogMatch));
                        strSql.AppendLine(string.Format("   from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID in ({0})  ", checkField.FSourceFormID));
                        strSql.AppendLine("   Union all ");
                        strSql.AppendLine(string.Format("   select FID,FSRCBILLNO,FSRCBILLID,FSRCROWID,FSOURCEFROMID,{0} ", checkField.FAmountForLogMatch));
                        strSql.AppendLine(string.Format("   from T_AP_PAYMATCHLOGENTRY where FSOURCEFROMID in ({0})  ", checkField.FSourceFormID));
                        strSql.AppendLine(")  t2 on t2.FSRCBILLID=t1.FID   ");
                    }
                    else
                    {
                        // The form filter sits in the ON clause, not in WHERE, so a log row for
                        // another source form leaves t2 null and the bill is still reported by the
                        // "t2.FID is null" test.
                        strSql.AppendLine(string.Format("left join {0} t2 on t2.FSRCBILLID=t1.FID  and t2.FSOURCEFROMID in ({1})  ", checkField.FTableLogEntry, checkField.FSourceFormID));
                    }
                    strSql.AppendLine(" inner join t_bas_billtype bt on bt.fbilltypeid=t1.fbilltypeid ");
                    // Anti-join: only bills with no matching log row pass, and bills whose head
                    // amount is 0 are excluded even when their status is set.
                    strSql.AppendLine(string.Format("where t2.FID is null and t1.{0} in('B','C') and t1.FDOCUMENTSTATUS ='C'  and t1.{1}<>0 ", checkField.FMatchStatus, checkField.FAmountForBillHead));
                }
                else
                {
                    if (checkParameter.FBillType.Contains("ABLE"))
                    {
                        strSql.AppendLine("left join  ");
                        strSql.AppendLine("( ");
                        strSql.AppendLine(string.Format("   select FID,FSRCBILLNO,FSRCBILLID,FSRCROWID,FSOURCEFROMID,{0} ", checkField.FAmountForLogMatch));
                        strSql.AppendLine(string.Format("   from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID in ({0})  ", checkField.FSourceFormID));
                        strSql.AppendLine("   Union all ");
                        strSql.AppendLine(string.Format("   select FID,FSRCBILLNO,FSRCBILLID,FSRCROWID,FSOURCEFROMID,{0} ", checkField.FAmountForLogMatch));
                        strSql.AppendLine(string.Format("   from T_AP_PAYMATCHLOGENTRY where FSOURCEFROMID in ({0})  ", checkField.FSourceFormID));
                        // Here the log must match both the bill ID and the entry ID, so one logged
                        // entry does not cover the other entries of the same bill.
                        strSql.AppendLine(")  t2 on t2.FSRCBILLID=t1.FID and  t2.FSRCROWID=tt.FENTRYID  ");
                    }
                    else
                    {
                        strSql.AppendLine(string.Format("left join {0} t2 on t2.FSRCBILLID=t1.FID and  t2.fsrcrowid=tt.fentryid and t2.FSOURCEFROMID in ({1})  ", checkField.FTableLogEntry, checkField.FSourceFormID));
                    }
                    strSql.AppendLine(" inner join t_bas_billtype bt on bt.fbilltypeid=t1.fbilltypeid ");
                    // In this per-entry branch the status is read from the entry (tt), while the
                    // non-zero amount is still taken from the head.
                    strSql.AppendLine(string.Format("where t2.FID is null and tt.{0} in('B','C') and t1.FDOCUMENTSTATUS ='C'  and t1.{1}<>0 ", checkField.FMatchStatus, checkField.FAmountForBillHead));
                    // Only non-ABLE forms get this exclusion on FSourceSystem '5'; ABLE forms keep
                    // those bills.
                    if (!checkParameter.FBillType.Contains("ABLE"))
                    {
                        strSql.AppendLine(" and t1.FSourceSystem<>'5' ");
                    }
                }

                //区分线下单据，如果是收付款单、退款单，可以按照前端条件过滤；
                if (checkField.FSourceFormID.Equals("'AP_PAYBILL'") || checkField.FSourceFormID.Equals("'AP_REFUNDBILL'"))//应付类
                {
                    strSql.AppendLine(" and  t1.FSOURCESYSTEM <> '5' AND  t1.FBUSINESSTYPE <> '5'  "); //业务类型（5：手工核销 6：手工红冲）
                }
                else if (checkField.FSourceFormID.Equals("'AP_OtherPayable'"))//如果是其它应收/应付单，只筛选手工单据。
                {
                    strSql.AppendLine(" and  t1.FSOURCESYSTEM <> '5' AND  t1.FBUSINESSTYPE <> 'OTHER'  "); //业务类型（OTHER：手工）
                }

            }
            else if (checkParameter.FBillType.Contains("IV_"))//发票2个校验核销问题
            {
                // For IV_SALE forms the column that holds the source form is FSRCBILLTYPEID,
                // otherwise FSourceType; the chosen name is reused by the NOT EXISTS subqueries
                // below.
                string priceOrQty = checkParameter.FBillType.Contains("IV_SALE") ? "FSRCBILLTYPEID" : "FSourceType";
                strSql.AppendLine(string.Format("from {0} t1", checkField.FTableBillHead));
                strSql.AppendLine(string.Format("inner join {0} tt on t1.FID=tt.FID", checkField.FTableBillEntry));
                strSql.AppendLine(" inner join t_bas_billtype bt on bt.fbilltypeid=t1.fbilltypeid ");
                // Invoices are matched per entry with no source-form filter on the log, and this
                // branch has no FDOCUMENTSTATUS condition.
                strSql.AppendLine(string.Format("left join {0} t2 on t2.FSRCBILLID=t1.FID and T2.FSRCROWID=tt.fentryId ", checkField.FTableLogEntry));
                // AppendLine supplies the newline between fragments that lack a trailing space,
                // such as this one and the "and not exists" that follows.
                strSql.AppendLine(string.Format("where t2.FID is null and tt.{0} IN('B','C') and tt.{1}<>0", checkField.FMatchStatus, checkField.FAmountForBillMatch));
                //剔除红蓝发票关联的蓝票应该是已核销状态，但是红票未反核销的场景
                strSql.AppendLine("and not exists ");
                strSql.AppendLine(string.Format("( select 1 from  {0} mm ", checkField.FTableBillEntry));
                // Excludes a blue invoice (FRedBlue '0') when one of its entries has an empty or
                // listed source type and another entry's FSRCBillNo equals this invoice's number
                // with a source type in FSourceFormID.
                strSql.AppendLine(string.Format("  inner join {0} nn on  nn.{2} in ({1}) ", checkField.FTableBillEntry, checkField.FSourceFormID, priceOrQty));
                strSql.AppendLine(string.Format("  where t1.FID=mm.FID and mm.{0} in( '',' ','ECC_AllThirdOrder') and t1.FBillno=nn.FSRCBillNo and t1.FRedBlue='0' ", priceOrQty));
                strSql.AppendLine(")");
                //剔除发票做红冲或者发票的价格确认单单价录金额修改时,发票已经核销 确认单还未红冲的场景
                strSql.AppendLine("and not exists ");
                // Excludes a red invoice (FRedBlue '1') when any of its own entries has a source
                // type in FSourceFormID.
                strSql.AppendLine(string.Format("( select 1 from   {0} nn where nn.{2} in({1}) ", checkField.FTableBillEntry, checkField.FSourceFormID, priceOrQty));
                strSql.AppendLine("   and t1.FID=nn.FID and t1.FRedBlue='1' ");
                strSql.AppendLine(") ");
                //1、剔除价格确认过来的发票一写一读的场景 2、红蓝发票都对应价格确认单的那种场景
                strSql.AppendLine("and not exists ");
                strSql.AppendLine(string.Format(" ( select 1 from {0} entry inner join {1} head on head.fid = entry.fid  ", checkField.FTableBillEntry, checkField.FTableBillHead));
                // Excludes invoices that have an entry with a zero quantity match and status 'C',
                // unless the head's form is one of the four listed.
                strSql.AppendLine(string.Format(" where entry.{0} = 0 AND entry.{1} = 'C' and t1.FID=entry.FID and head.fformid not in ('IV_SALEEXINV','IV_SALEEXVATIN','IV_PUREXPINV','IV_PUREXVATIN') ", checkField.FQtyBillMatch, checkField.FMatchStatus));
                strSql.AppendLine(") ");
            }
            else
            {
                // Remaining bill types: the log is joined by bill ID only, so any log row for the
                // bill clears every entry of that bill.
                strSql.AppendLine(string.Format("from {0} t1 ", checkField.FTableBillHead));
                strSql.AppendLine(string.Format("inner join {0} tt on t1.FID=tt.FID ", checkField.FTableBillEntry));
                strSql.AppendLine(" inner join t_bas_billtype bt on bt.fbilltypeid=t1.fbilltypeid ");
                if (checkParameter.FBillType.Contains("AR"))
                {
                    strSql.AppendLine(string.Format("left join {0}_o mm on t1.FID=mm.FID and tt.FEntryID=mm.FEntryID ", checkField.FTableBillEntry));//去除费用原始数据
                }
                strSql.AppendLine(string.Format("left join {0} t2 on t2.FSRCBILLID=t1.FID  ", checkField.FTableLogEntry));
                // Unlike the other branches, a row qualifies if either the status is set or the
                // matched amount is non-zero; FBYVERIFY '2' bills are left out.
                strSql.AppendLine(string.Format("where t2.FID is null and t1.FBYVERIFY<>'2' and (tt.{0} IN('B','C') or tt.{1}<>0) and t1.FDOCUMENTSTATUS ='C'  ", checkField.FMatchStatus, checkField.FAmountForBillMatch));
                strSql.AppendLine(" and t1.FBUSINESSTYPE <> 'ZC'  "); //#费用分摊单
                //以下单据生成时会自动检查下游单据
                strSql.AppendLine(" AND  (       (t1.FBusinessType in( 'BZ','CG') AND  tt.FPriceQty <> 0 and tt.FMaterialID <> 0 and t1.FISINIT = '1' AND tt.FOpenAmountFor = 0 and tt.FOpenQty in( 0,null))  ");//采购发票/暂估、暂估收票的应收单
                if (checkParameter.FBillType.Contains("AP"))
                {
                    strSql.AppendLine("         or (t1.FBusinessType='FY' and tt.FCostID=0 )   ");
                }
                strSql.AppendLine("    ) "); //费用（财务手工填写）
            }
            List<SqlParam> sqlParams = new List<SqlParam>();
            DateTime beginDate;
            // The begin date is optional. It is trimmed of spaces and single quotes, and an
            // unparseable value silently drops the filter. The comparison is strict, so with
            // "2024-01-01" a bill dated exactly that day is not checked.
            if (!string.IsNullOrWhiteSpace(checkParameter.FBillBeginDate)
                && DateTime.TryParse(checkParameter.FBillBeginDate.Trim().Trim('\''), out beginDate))
            {
                // The date is passed as a typed parameter rather than formatted into the SQL text.
                strSql.AppendLine(" and t1.FDATE>@BeginDate ");
                sqlParams.Add(new SqlParam("@BeginDate", KDDbType.DateTime, beginDate));
            }

            strSql.AppendLine("order by t1.FDATE desc");

            // No transaction is passed; the query runs as plain text with the optional date
            // parameter.
            DynamicObjectCollection billList = DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
            if (billList.Count == 0)
            {
                // With no rows, SetDefaultData fills the model and CheckResult is not set to Abort
                // here.
                model.SetDefaultData();
            }
            else
            {
                // Each row gets its own head, so a bill with several entries produces several
                // heads with the same org.
                foreach (var item in billList)
                {
                    PatCheckResultHead patResultH = new PatCheckResultHead();
                    // long.Parse throws if FSETTLEORGID comes back null.
                    patResultH.AcctgOrgId = long.Parse(item["FSETTLEORGID"].ToString());
                    PatCheckResultEntry patResultD = new PatCheckResultEntry();
                    patResultD.SrcBillNo = item["FBILLNO"].ToString();
                    // The bill and entry IDs stored here are what RepairCheckItem later reads as
                    // SrcBillId and SrcEntryId.
                    patResultD.TryToSrcBillId(item["FBILLID"]);
                    patResultD.TryToSrcEntryId(item["FENTRYID"]);
                    patResultD.Detail = string.Format(ResManager.LoadKDString("业务日期为'{1}'单据编号为'{0}'的单据无核销记录，但更新了核销状态。", "003184000039616", SubSystemType.FINC, new object[0]), item["FBILLNO"], item["FDATE"]);
                    patResultD.OperSuggest = string.Format(ResManager.LoadKDString("修复单据'{0}'的核销信息,必要时请联系管理人员。", "003184000039579", SubSystemType.FINC, new object[0]), item["FBILLNO"]);
                    patResultD.CreateTime = AppServiceContext.GetSysDate(ctx);
                    patResultD.SrcBillTypeId = item["FFORMID"].ToString();
                    patResultH.CheckResultEntryList.Add(patResultD);
                    model.CheckResultHeadList.Add(patResultH);
                    // A single reported row marks the whole check as Abort.
                    model.CheckResult = CheckResult.Abort;

                }
            }
            model.EndTime = AppServiceContext.GetSysDate(ctx);
        }

        public void RepairCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            CheckBillCommon common = new CheckBillCommon();
            CheckParameter checkParameter = common.GetCheckParameter(paramter);
            CheckFields checkField = common.GetCheckField(checkParameter);
            // Two lists collect distinct entry and bill IDs; List.Contains is a linear scan, so
            // the dedupe costs grow quadratically with the number of results.
            List<long> blackEntryIds = new List<long>();
            List<long> blackHeadIds = new List<long>();
            foreach (var result in model.CheckResultHeadList)
            {
                foreach (var resultEntry in result.CheckResultEntryList)
                {
                    // Entries repeat when a bill was reported once per entry; the first occurrence
                    // wins and later ones are skipped before their bill ID is looked at.
                    long entryId = Convert.ToInt64(resultEntry.SrcEntryId);
                    if (blackEntryIds.Contains(entryId))//合并单据明细
                    {
                        continue;
                    }
                    blackEntryIds.Add(entryId);
                    long FSRCBILLID = Convert.ToInt64(resultEntry.SrcBillId);
                    // Bill ID 0 is never added, so an entry whose SrcBillId is 0 reaches only the
                    // per-entry update.
                    if (FSRCBILLID != 0 && !blackHeadIds.Contains(FSRCBILLID))//合并单据表头
                    {
                        blackHeadIds.Add(FSRCBILLID);
                    }
                }

            }
            StringBuilder strSql = new StringBuilder();
            if (checkParameter.FMatchType == "1" || checkParameter.FMatchType == "3")
            {
                if (checkField.FSourceFormID.Equals("'AR_OtherRecAble'"))

                {
                    // The status column is reset to 'A' and the matched amount to 0 on the head,
                    // by FID, mirroring the head-level check this form takes in
                    // ExecutePatrolCheckItem.
                    strSql.AppendFormat(" UPDATE {0}  SET {1} = 'A',{2}=0 WHERE FID IN ({3})  ",
                   checkField.FTableBillHead, checkField.FMatchStatus, checkField.FAmountForBillMatch, string.Join(",", blackHeadIds));
                }
                else
                {
                    // For other forms the same reset is done per entry, by FENTRYID, in the entry
                    // table.
                    strSql.AppendFormat(" UPDATE {0}  SET {1} = 'A',{2}=0 WHERE FENTRYID IN ({3})  ",
                    checkField.FTableBillEntry, checkField.FMatchStatus, checkField.FAmountForBillMatch, string.Join(",", blackEntryIds));
                }
            }
            else if (checkParameter.FMatchType == "2" || checkParameter.FMatchType == "4")
            {
                // Match types "2" and "4" also zero the quantity-match column, and always work per
                // entry.
                strSql.AppendFormat(" UPDATE {0}  SET {1} = 'A',{2}=0,{4}=0 WHERE FENTRYID IN ({3})  ",
                    checkField.FTableBillEntry, checkField.FMatchStatus, checkField.FAmountForBillMatch, string.Join(",", blackEntryIds), checkField.FQtyBillMatch);
            }

            // All IDs go into one UPDATE. CheckResult becomes RepairOK only after Execute returns,
            // so a failing statement leaves it unchanged.
            DBUtils.Execute(ctx, strSql.ToString());
            model.CheckResult = CheckResult.RepairOK;
        }


        public void RollBACKCheckItem(Context ctx, string paramter, PatCheckResult model)
        {

        }
    }
}
