/*
 * Finds bill heads whose match-status field holds something other than 'A', '' or ' ' while the
 * document status is not 'C' and the head amount is non-zero, and reports each bill. For ABLE
 * forms with match type "2" or "4", entries (and for AR the "_o" entry table) are joined and
 * business-type conditions narrow the result. RepairCheckItem takes the bill IDs stored by
 * ExecutePatrolCheckItem and resets their head status to 'A' in one UPDATE.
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
    public class CheckBillUnAuditButHaveStatus : IPatrolMainService
    {
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {

            model.BeginTime = AppServiceContext.GetSysDate(ctx);
            StringBuilder strSql = new StringBuilder();
            CheckBillCommon common = new CheckBillCommon();
            CheckParameter checkParameter = common.GetCheckParameter(paramter);
            CheckFields checkField = common.GetCheckField(checkParameter);
            // The select and FROM are written in one fragment; joins are appended after it, so
            // their order here decides the SQL.
            strSql.AppendLine(string.Format("select DISTINCT t1.FBillNo FBILLNO ,t1.FID FBILLID, t1.FDATE ,bt.FBILLFORMID FFORMID,t1.FSETTLEORGID FSETTLEORGID from {0} t1  ", checkField.FTableBillHead));
            if (checkParameter.FBillType.Contains("ABLE"))
            {
                // Entries are joined only for ABLE forms with match type "2" or "4", and the
                // business-type conditions that use tt sit under the same pair of guards.
                if (checkParameter.FMatchType == "2" || checkParameter.FMatchType == "4")
                {
                    strSql.AppendLine(string.Format("inner join {0} tt on t1.FID=tt.FID ", checkField.FTableBillEntry));
                }
            }
            // This join refers to tt, so it is added only when tt was joined (ABLE forms).
            if (checkParameter.FBillType.Contains("AR") && checkParameter.FBillType.Contains("ABLE"))
            {
                if (checkParameter.FMatchType == "2" || checkParameter.FMatchType == "4")
                {
                    // The "_o" entry table is matched per entry. If an entry has no "_o" row,
                    // mm.FCostID is null and the FY test on it fails, so that entry cannot qualify
                    // through the FY group.
                    strSql.AppendLine(string.Format("left join {0}_o mm on t1.FID=mm.FID and tt.FENTRYID =mm.FENTRYID  ", checkField.FTableBillEntry));//去除费用原始数据
                }
            }
            strSql.AppendLine(" inner join t_bas_billtype bt on bt.fbilltypeid=t1.fbilltypeid ");
            // A null status is not caught: "NOT IN" on null is unknown, so such bills are left
            // out. Bills whose head amount is 0 are skipped too.
            strSql.AppendLine(string.Format("where t1.{0} not in( 'A','',' ') and t1.FDOCUMENTSTATUS <>'C' and t1.{1}<>0 ", checkField.FMatchStatus, checkField.FAmountForBillHead));
            //仅需要判断数量核销
            if (checkParameter.FBillType.Contains("ABLE"))
            {
                if (checkParameter.FMatchType == "2" || checkParameter.FMatchType == "4")
                {
                    strSql.AppendLine(" and t1.FBUSINESSTYPE <> 'ZC'   ");//#费用分摊单
                    //以下单据生成时会自动检查下游单据
                    strSql.AppendLine(" AND  (       (t1.FBusinessType in( 'BZ','CG') AND  tt.FPriceQty <> 0 and tt.FMaterialID <> 0 and t1.FISINIT = '1' AND tt.FOpenAmountFor = 0 and tt.FOpenQty in( 0,null))  ");//采购发票/暂估、暂估收票的应收单
                    if (checkParameter.FBillType.Contains("AR"))
                    {
                        // AR forms check the cost ID on the "_o" row, while other forms check it
                        // on the entry itself.
                        strSql.AppendLine("        or(t1.FBusinessType='FY' and mm.FCostID=0 )   ");
                    }
                    else
                    {
                        strSql.AppendLine("        or(t1.FBusinessType='FY' and tt.FCostID=0 )   ");
                    }
                    strSql.AppendLine("    ) ");
                }
            }
            List<SqlParam> sqlParams = new List<SqlParam>();
            DateTime beginDate;
            if (!string.IsNullOrWhiteSpace(checkParameter.FBillBeginDate)
                && DateTime.TryParse(checkParameter.FBillBeginDate.Trim().Trim('\''), out beginDate))
            {
                // The begin date is optional and strict; an unparseable value silently drops the
                // filter.
                strSql.AppendLine(" and t1.FDATE>@BeginDate ");
                sqlParams.Add(new SqlParam("@BeginDate", KDDbType.DateTime, beginDate));
            }
            strSql.AppendLine("order by t1.FDATE desc");
            var obj = DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
            if (obj.Count == 0)
            {
                model.SetDefaultData();
            }
            else
            {
                // Each row becomes its own head with the bill's settlement org; long.Parse throws
                // if that org is null.
                foreach (var item in obj)
                {
                    PatCheckResultHead patResultH = new PatCheckResultHead();
                    patResultH.AcctgOrgId = long.Parse(item["FSETTLEORGID"].ToString());
                    PatCheckResultEntry patResultD = new PatCheckResultEntry();
                    patResultD.SrcBillNo = item["FBILLNO"].ToString();
                    // The bill ID stored here is the value RepairCheckItem later turns into the
                    // FID list.
                    patResultD.TryToSrcBillId(item["FBILLID"]);
                    patResultD.Detail = string.Format(ResManager.LoadKDString("业务日期为'{1}'单据编号为'{0}'的单据反审核了,但核销状态还在。", "003184000039618", SubSystemType.FINC, new object[0]), item["FBILLNO"], item["FDATE"]);
                    patResultD.OperSuggest = string.Format(ResManager.LoadKDString("修复单据'{0}'的核销信息,必要时请联系管理人员。", "003184000039579", SubSystemType.FINC, new object[0]), item["FBILLNO"]);
                    patResultD.CreateTime = AppServiceContext.GetSysDate(ctx);
                    patResultD.SrcBillTypeId = item["FFORMID"].ToString();
                    patResultH.CheckResultEntryList.Add(patResultD);
                    model.CheckResultHeadList.Add(patResultH);
                    // A single reported bill marks the whole check as Abort.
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
            List<long> blackEntryIds = new List<long>();
            foreach (var result in model.CheckResultHeadList)
            {
                foreach (var resultEntry in result.CheckResultEntryList)
                {
                    // Despite the list's name, the values are SrcBillId, the bill head FIDs, which
                    // match the FID filter in the UPDATE; duplicates are skipped.
                    long entryId = Convert.ToInt64(resultEntry.SrcBillId);
                    if (blackEntryIds.Contains(entryId))//合并单据明细
                    {
                        continue;
                    }
                    blackEntryIds.Add(entryId);
                }
            }


            StringBuilder strSql = new StringBuilder();
            // Only the head's status column is reset to 'A'; amounts and entries are not touched,
            // and all bills go into one statement.
            strSql.AppendFormat(" UPDATE {0}  SET {1} = 'A' WHERE FID IN ({2})  ",
                checkField.FTableBillHead, checkField.FMatchStatus, string.Join(",", blackEntryIds));

            DBUtils.Execute(ctx, strSql.ToString());
            // RepairOK is set only after Execute returns, so a failing UPDATE leaves the result
            // unchanged.
            model.CheckResult = CheckResult.RepairOK;
        }



    }
}
