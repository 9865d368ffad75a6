/*
 * Reports approved bills that have an entry row whose matched quantity does not equal its linked
 * quantity plus FSpecialQty. ExecutePatrolCheckItem takes table and column names from the
 * parameter parsed by CheckBillCommon and runs one query. It adds one result head with one entry
 * for each bill returned, and marks the model ERROR if any are found. Repair and rollback are
 * empty, so the rows found are left unchanged.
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
    /// 对比单据体数量不一致
    /// </summary>
    public class CheckBillMatchQtyandLink : IPatrolMainService
    {
        /// <summary>
        /// Runs the quantity consistency query and reports each bill found as an error, one result
        /// head per bill.
        /// </summary>
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {

            model.BeginTime = AppServiceContext.GetSysDate(ctx);

            StringBuilder strSql = new StringBuilder();
            CheckBillCommon helper = new CheckBillCommon();
            CheckParameter cp = helper.GetCheckParameter(paramter);
            CheckFields item = helper.GetCheckField(cp);

            // Only header columns are selected, so DISTINCT folds several mismatching entries of
            // one bill into a single row.
            strSql.AppendLine($"select DISTINCT t1.FBillNo FBILLNO ,t1.FID FBILLID,t1.FDATE,bt.FBILLFORMID FFORMID,t1.FSETTLEORGID FSETTLEORGID ");
            strSql.AppendLine($"from {item.FTableBillHead} t1 inner join {item.FTableBillEntry} t2 on t1.FID=t2.FID");
            strSql.AppendLine($" inner join t_bas_billtype bt on bt.fbilltypeid=t1.fbilltypeid ");
            // For 'ZC' bills it compares FPRICEQTY with FBUYIVQTY plus FSpecialQty; for all others
            // it compares the matched column with the linked column plus FSpecialQty. AND binds
            // tighter than OR, so each pair groups as written. Entries in status 'A' and bills
            // with FSETACCOUNTTYPE '3' or FBYVERIFY '2' are skipped. Example: a non-ZC entry with
            // matched 10, linked 8 and special 1 gives 10 <> 9 and is reported.
            strSql.AppendLine($"Where (t2.{item.FQtyBillMatch}<>t2.{item.FQtyBillLink}+t2.FSpecialQty and t1.FBUSINESSTYPE <>'ZC' or t2.FPRICEQTY <> t2.FBUYIVQTY+t2.FSpecialQty and t1.FBUSINESSTYPE = 'ZC') and t2.{item.FMatchStatus}<>'A'  and t1.FSETACCOUNTTYPE<>'3' and t1.FBYVERIFY<>'2'  ");

            strSql.AppendLine($" and T1.FDOCUMENTSTATUS='C'  ");
            List<SqlParam> paras = new List<SqlParam>();
            if (!string.IsNullOrWhiteSpace(cp.FBillBeginDate))
            {
                // The comparison is strict, so bills dated exactly on the begin date are excluded.
                strSql.AppendLine(" and t1.FDATE>@FBillBeginDate ");
                paras.Add(new SqlParam("@FBillBeginDate", KDDbType.DateTime, ToBeginDate(cp.FBillBeginDate)));
            }
            strSql.AppendLine("order by t1.FDATE desc");
            DynamicObjectCollection objs = DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, paras.ToArray());
            if (objs.Count == 0)
            {
                // With nothing found, the model gets its default data and is not marked ERROR.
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
                    entry.TryToSrcBillId(obj["FBILLID"]);
                    entry.Detail = string.Format(ResManager.LoadKDString("业务日期为'{1}'单据编号为'{0}'的单据表体的核销数量与关联数量不一致。", "003184000039614", SubSystemType.FIN), obj["FBILLNO"], obj["FDATE"]);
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
