/*
 * Finds write-off log rows whose source bill is missing from the bill head table or whose head
 * document status is not 'C', and reports each log row as a patrol result naming the log's FID.
 * Table and column names come from CheckFields, which is derived from the parameter string. For
 * ABLE bill types with match type "1" or "3", the receivable and payable log tables are unioned,
 * and both are then joined to the bill head.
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
    public class CheckBillUnAuditButHaveLog : IPatrolMainService
    {
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            model.BeginTime = AppServiceContext.GetSysDate(ctx);
            StringBuilder strSql = new StringBuilder();
            CheckBillCommon common = new CheckBillCommon();
            CheckParameter checkParameter = common.GetCheckParameter(paramter);

            CheckFields checkField = common.GetCheckField(checkParameter);
            // Every selected column is read from the log side, because the bill itself may no
            // longer exist: FMatchID is the log row's FID, and the bill number, ID and date come
            // from the log's source columns.
            strSql.AppendLine("select DISTINCT t1.FID FMatchID ,t1.FSrcBillNo FBILLNO ,t1.FSrcBillID FBILLID ,t1.FSRCDate FDate ");

            if (checkParameter.FBillType.Contains("ABLE"))
            {
                // UNION ALL can return the same log row from both tables. DISTINCT in the outer
                // select collapses rows only when all four columns are equal.
                if (checkParameter.FMatchType == "1" || checkParameter.FMatchType == "3")
                {
                    strSql.AppendLine("from  ");
                    strSql.AppendLine("( ");
                    strSql.AppendLine("   select FID,FSRCBILLNO,FSRCBILLID,FSOURCEFROMID,FCURWRITTENOFFAMOUNTFOR,FSRCDate ");
                    strSql.AppendLine(string.Format("   from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID in ({0})  ", checkField.FSourceFormID));
                    strSql.AppendLine("   Union all ");
                    strSql.AppendLine("   select FID,FSRCBILLNO,FSRCBILLID,FSOURCEFROMID,FCURWRITTENOFFAMOUNTFOR,FSRCDate ");
                    strSql.AppendLine(string.Format("   from T_AP_PAYMATCHLOGENTRY where FSOURCEFROMID in ({0})  ", checkField.FSourceFormID));
                    strSql.AppendLine(")  t1  ");
                }
                else
                {
                    // Other match types, and all non-ABLE forms, read the single log table named
                    // by CheckFields.
                    strSql.AppendLine(string.Format("from {0} t1 ", checkField.FTableLogEntry));
                }
            }
            else
            {
                strSql.AppendLine(string.Format("from {0} t1 ", checkField.FTableLogEntry));
            }
            // A left join is used so that log rows whose bill was deleted still appear, with
            // t2.FID null.
            strSql.AppendLine(string.Format("left join {0} t2 on t1.FSRCBILLID=t2.FID  ", checkField.FTableBillHead));
            // The source-form filter is repeated on t1, so it also applies when t1 is the single
            // log table.
            strSql.AppendLine(string.Format("where (t2.FID is null or t2.FDocumentStatus<>'C') and t1.FSOURCEFROMID in ({0}) ", checkField.FSourceFormID));
            List<SqlParam> sqlParams = new List<SqlParam>();
            DateTime beginDate;
            if (!string.IsNullOrWhiteSpace(checkParameter.FBillBeginDate)
                && DateTime.TryParse(checkParameter.FBillBeginDate.Trim().Trim('\''), out beginDate))
            {
                // The begin date filters the log's FSRCDate, not a bill date, and is strict, so
                // rows dated exactly on it are not reported.
                strSql.AppendLine(" and t1.FSRCDate>@BeginDate ");
                sqlParams.Add(new SqlParam("@BeginDate", KDDbType.DateTime, beginDate));
            }
            strSql.AppendLine("order by t1.FSRCDate desc");
            var obj = DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
            if (obj.Count == 0)
            {
                model.SetDefaultData();
            }
            else
            {
                // No accounting org or source bill type is set on these results, unlike the two
                // status checks.
                foreach (var item in obj)
                {
                    PatCheckResultHead patResultH = new PatCheckResultHead();
                    PatCheckResultEntry patResultD = new PatCheckResultEntry();
                    patResultD.SrcBillNo = item["FBILLNO"].ToString();
                    patResultD.TryToSrcBillId(item["FBILLID"]);
                    // In the message, {0} is the bill number, {1} the log ID and {2} the source
                    // date.
                    patResultD.Detail = string.Format(ResManager.LoadKDString("业务日期为'{2}'单据编号为'{0}'的单据删除或者反审核了,但核销记录'{1}'还在。", "003184000039617", SubSystemType.FINC, new object[0]), item["FBILLNO"], item["FMatchID"], item["FDate"]);
                    patResultD.OperSuggest = string.Format(ResManager.LoadKDString("删除核销记录'{1}'，并修复单据'{0}'的核销信息,必要时请联系管理人员。", "003184000039581", SubSystemType.FINC, new object[0]), item["FBILLNO"], item["FMatchID"]);
                    patResultD.CreateTime = AppServiceContext.GetSysDate(ctx);
                    patResultH.CheckResultEntryList.Add(patResultD);
                    model.CheckResultHeadList.Add(patResultH);
                    // Any one orphaned log row marks the whole check as Abort.
                    model.CheckResult = CheckResult.Abort;
                }
            }
            model.EndTime = AppServiceContext.GetSysDate(ctx);
        }

        public void RepairCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            string extendcondition = "In Repair";
            if (extendcondition == "OK")
            {
                model.CheckResult = CheckResult.RepairOK;
            }
        }

    }
}
