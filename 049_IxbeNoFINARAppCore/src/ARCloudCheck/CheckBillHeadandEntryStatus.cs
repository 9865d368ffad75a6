/*
 * Finds approved bills whose header match status disagrees with the statuses of their entry rows,
 * and on repair rewrites the header status from those entries. ExecutePatrolCheckItem gets table
 * and column names from the parameter parsed by CheckBillCommon and builds one SQL query. Each
 * bill the query returns becomes a result head with one entry that carries the bill id.
 * RepairCheckItem reads those bill ids back from the same result model, so it depends on the
 * execute step having filled SrcBillId. It then recomputes each header status in one MERGE
 * statement.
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
    /// 对比单据头与单据体核销状态
    /// </summary>
    public class CheckBillHeadandEntryStatus : IPatrolMainService
    {
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {

            model.BeginTime = AppServiceContext.GetSysDate(ctx);
            StringBuilder strSql = new StringBuilder();
            CheckBillCommon helper = new CheckBillCommon();
            CheckParameter cp = helper.GetCheckParameter(paramter);
            // Every table and column name below is spliced into the SQL text from these fields,
            // not passed as a parameter.
            CheckFields item = helper.GetCheckField(cp);
            string strWhere = "";
            // With match type "4", both entry subqueries skip rows whose fbasicunitqty is zero, so
            // those rows count neither in a status group nor in the entry total.
            if (cp.FMatchType == "4") {
                strWhere = " where fbasicunitqty <>0 ";
            }
            // DISTINCT is needed because subquery b can join several rows per bill, one for each
            // distinct entry status.
            strSql.AppendLine($"select DISTINCT t1.FBillNo FBILLNO ,t1.FID FBILLID,t1.FDATE,bt.FBILLFORMID FFORMID,t1.FSETTLEORGID FSETTLEORGID   ");
            strSql.AppendLine($"from {item.FTableBillHead} t1");
            strSql.AppendLine($" inner join t_bas_billtype bt on bt.fbilltypeid=t1.fbilltypeid ");
            strSql.AppendLine($" inner join ( ");
            // Subquery b gives one row per bill and entry status, with row count tt. Subquery c
            // gives the bill's total entry count ct. When tt equals ct, every entry of the bill
            // shares that one status.
            strSql.AppendFormat($"  select count(*) tt,fid,{item.FMatchStatus} from {item.FTableBillEntry} {strWhere} group by fid,{item.FMatchStatus}) b ON t1.FID=b.FID ");
            strSql.AppendFormat($" inner join (select count(*) ct,fid from {item.FTableBillEntry} {strWhere} group by fid ) c ON t1.FID=c.FID ");
            // Bills whose header amount column is zero are never checked.
            strSql.AppendLine($"where t1.{item.FAmountForBillHead}<>0 and  (");
            // A header that is neither 'B' nor 'C' is flagged when any entry group is 'B' or 'C'.
            // A 'C' header is flagged when any entry group is not 'C'. Example: header 'C' with 3
            // 'C' entries and 1 'B' entry yields b rows (C,3) and (B,1), and the (B,1) row reports
            // the bill.
            strSql.AppendFormat($" (t1.{item.FMatchStatus} not in ('B','C') and b.{item.FMatchStatus} in ('B','C')) ");
            strSql.AppendFormat($" OR  (t1.{item.FMatchStatus} ='C' and b.{item.FMatchStatus} <>'C' ) ");
            // Within a 'B' header, b.tt comes from count(*), so b.tt=0 cannot occur; the first
            // branch flags bills whose entries all share one status other than 'B'.
            strSql.AppendFormat($" OR  (t1.{item.FMatchStatus} ='B' and ((b.tt=c.ct and b.{item.FMatchStatus}<>'B') OR (b.tt<>c.cT AND b.{item.FMatchStatus} in ('B','C') AND b.tt=0))))  ");
            strSql.AppendLine($" and T1.FDOCUMENTSTATUS='C'  ");
            List<SqlParam> paras = new List<SqlParam>();
            if (!string.IsNullOrWhiteSpace(cp.FBillBeginDate))
            {
                // The comparison is strict, so a bill dated exactly on the begin date is left out.
                strSql.AppendLine(" and t1.FDATE>@FBillBeginDate ");
                paras.Add(new SqlParam("@FBillBeginDate", KDDbType.DateTime, ToBeginDate(cp.FBillBeginDate)));
            }
            strSql.AppendLine("order by t1.FDATE desc");
            DynamicObjectCollection objs = DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, paras.ToArray());
            if (objs.Count == 0)
            {
                // With nothing found, the model gets its default data and CheckResult is not set
                // to ERROR here.
                model.SetDefaultData();
            }
            else
            {
                foreach (var obj in objs)
                {
                    // Each returned row gets its own head with a single entry, so an org with
                    // several bad bills gets several heads.
                    PatCheckResultHead head = new PatCheckResultHead(0);
                    head.AcctgOrgId = long.Parse(obj["FSETTLEORGID"].ToString());

                    PatCheckResultEntry entry = new PatCheckResultEntry(0);
                    entry.SrcBillNo = obj["FBILLNO"].ToString();
                    // The bill id stored here is what RepairCheckItem later collects.
                    entry.TryToSrcBillId(obj["FBILLID"]);
                    entry.Detail = string.Format(ResManager.LoadKDString("业务日期为'{1}'单据编号为'{0}'的单据表头与表体的核销状态不一致的。", "003184000039613", SubSystemType.FIN), obj["FBILLNO"], obj["FDATE"]);
                    entry.OperSuggest = string.Format(ResManager.LoadKDString("修复单据'{0}'的核销信息,必要时请联系管理人员。", "003184000039579", SubSystemType.FIN), obj["FBILLNO"]);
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
            // Collects the distinct bill ids from every result entry; a bill listed twice is
            // updated once.
            List<long> fids = new List<long>();
            foreach (var Head in model.CheckResultHeadList)
            {
                foreach (var entry in Head.CheckResultEntryList)
                {
                    long fid = Convert.ToInt64(entry.SrcBillId);
                    if (!fids.Contains(fid))
                    {
                        fids.Add(fid);
                    }
                }
            }
            StringBuilder updateSql = new StringBuilder();
            updateSql.AppendFormat(@" MERGE INTO {0} T1  ", item.FTableBillHead);
            updateSql.AppendFormat(@" USING ( ");
            // Per bill, CT counts all entries, C_COUNT counts those in 'C', and A_COUNT counts
            // those in neither 'B' nor 'C'. The ids go into the IN list as literal numbers.
            updateSql.AppendFormat(@" SELECT FID ,count(1)  CT , sum(case when {0} = 'C' THEN 1 ELSE 0 END)  C_COUNT
                         , sum(case when {0} <> 'C' AND {0} <> 'B' THEN 1 ELSE 0 END)   A_COUNT
                         from {1} A where FID IN ({2}) group by fid   ", item.FMatchStatus, item.FTableBillEntry, string.Join<long>(",", fids));
            updateSql.AppendFormat("  ) T2 ON (T1.FID=T2.FID) ", item.FTableBillEntry);
            // The header becomes 'C' if all entries are 'C', 'A' if none is 'B' or 'C', and
            // otherwise 'B'. Example: 4 entries, 2 'C' and 2 'A', give CT=4, C_COUNT=2 and
            // A_COUNT=2, so the header is set to 'B'.
            updateSql.AppendFormat(" WHEN MATCHED THEN UPDATE SET T1.{0} = CASE WHEN T2.CT=T2.C_COUNT " +
                " THEN 'C' ELSE CASE WHEN T2.CT=T2.A_COUNT THEN 'A' ELSE 'B'  END END ", item.FMatchStatus);
            DBUtils.Execute(ctx, updateSql.ToString());
            // The model is marked NORMAL as soon as the statement runs; the bills are not queried
            // again.
            model.CheckResult = CheckResult.NORMAL;
        }

        /// <summary>
        /// Nothing is undone here, and the repair keeps no copy of the earlier statuses.
        /// </summary>
        public void RollBACKCheckItem(Context ctx, string paramter, PatCheckResult model)
        {

        }

        private static DateTime ToBeginDate(string value)
        {
            // Strips surrounding spaces and single quotes, so a value written as a quoted SQL
            // literal still converts. Convert.ToDateTime throws FormatException on text it cannot
            // parse, which stops the check.
            return Convert.ToDateTime(value.Trim().Trim('\''));
        }
    }
}
