/*
 * Finds approved bills whose head amount is zero but whose head match status is not 'C', reports
 * each one as a severe patrol finding, and repairs them by setting that match status to 'C'. Table
 * and column names come from CheckBillCommon through the parameter string, so the check and the
 * repair must be called with the same parameter. The check stores each bill id in SrcBillId, and
 * the repair reads those ids back to build its update.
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
    public class CheckBillZeroandStatus : IPatrolMainService
    {
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            model.BeginTime = AppServiceContext.GetSysDate(ctx);
            StringBuilder sd = new StringBuilder();
            CheckBillCommon objs = new CheckBillCommon();
            CheckParameter cp = objs.GetCheckParameter(paramter);
            CheckFields fid = objs.GetCheckField(cp);

            // DISTINCT collapses identical rows so that each bill appears once; FSETTLEORGID is
            // read to fill each finding's accounting org.
            sd.AppendLine("select DISTINCT t1.FBillNo FBILLNO ,t1.FID FBILLID,t1.FDATE,bt.FBILLFORMID FFORMID,t1.FSETTLEORGID FSETTLEORGID ");
            sd.AppendLine($"from {fid.FTableBillHead} t1");
            sd.AppendLine(" inner join t_bas_billtype bt on bt.fbilltypeid=t1.fbilltypeid ");
           // Other receivables and other payables are checked on amount, document status and match
           // status alone; every other form must also have FBYVERIFY equal to '0'.
           if (fid.FSourceFormID.Equals("'AR_OtherRecAble'") || fid.FSourceFormID.Equals("'AP_OtherPayable'"))
            {
                sd.AppendLine($"where t1.{fid.FAmountForBillHead}=0 and t1.FDOCUMENTSTATUS ='C' " + $"and t1.{fid.FMatchStatus}<>'C' ");
            }
            else
            {
                sd.AppendLine($"where t1.{fid.FAmountForBillHead}=0 and t1.FDOCUMENTSTATUS ='C' " + $"and t1.FBYVERIFY='0' and t1.{fid.FMatchStatus}<>'C' ");
            }
                
            List<SqlParam> paramList = new List<SqlParam>();
            if (!string.IsNullOrWhiteSpace(cp.FBillBeginDate))
            {
                // The comparison here includes bills on the begin date, like the
                // written-off amount check.
                sd.AppendLine(" and t1.FDATE>=@FBillBeginDate ");
                paramList.Add(GetBeginDateParam(cp.FBillBeginDate));
            }
            sd.AppendLine("order by t1.FDATE desc");

            DynamicObjectCollection dycolNodes = DBUtils.ExecuteDynamicObject(ctx, sd.ToString(), null, null, CommandType.Text, paramList.ToArray());
            if (dycolNodes.Count == 0)
            {
                // With nothing found, the model gets its default data instead of a severe result.
                model.SetDefaultData();
            }
            else
            {
                foreach (var dc in dycolNodes)
                {
                    PatCheckResultHead rs = new PatCheckResultHead(0);
                    // long.Parse throws if the settlement org value is not numeric text.
                    rs.AcctgOrgId = long.Parse(dc["FSETTLEORGID"].ToString());
                    PatCheckResultEntry ry = new PatCheckResultEntry(0);
                    ry.SrcBillNo = dc["FBILLNO"].ToString();
                    ry.TryToSrcBillId(dc["FBILLID"]);
                    // The resource text puts the date in placeholder {1} and the bill number in
                    // {0}, matching the argument order FBILLNO then FDATE.
                    ry.Detail = string.Format(ResManager.LoadKDString("业务日期为'{1}'单据编号为'{0}'的单据表头与表体的核销状态不一致的。", "003184000039613", SubSystemType.AR), dc["FBILLNO"], dc["FDATE"]);
                    ry.OperSuggest = string.Format(ResManager.LoadKDString("修复单据'{0}'的核销信息,必要时请联系管理人员。", "003184000039579", SubSystemType.AR), dc["FBILLNO"]);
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
                    // The repair keys on SrcBillId, which TryToSrcBillId set from FBILLID during
                    // the check; duplicates are dropped before the ids are joined into the IN
                    // list.
                    long _FID = Convert.ToInt64(re.SrcBillId);
                    if (!lBillId.Contains(_FID))
                    {
                        lBillId.Add(_FID);
                    }
                }
            }
            StringBuilder sd = new StringBuilder();

            // This update does not test the zero-amount condition again, so every listed bill gets
            // match status 'C' in the head table.
            sd.AppendFormat(" UPDATE {0}  SET {1} = 'C' WHERE FID IN ({2})  ", fid.FTableBillHead, fid.FMatchStatus, string.Join(",", lBillId));
            DBUtils.Execute(ctx, sd.ToString());
            model.CheckResult = CheckResult.OK;
        }

        /// <summary>
        /// Nothing is undone here.
        /// </summary>
        public void RollBACKCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
        }

        /// <summary>
        /// Strips whitespace and enclosing single quotes before parsing, as the written-off amount
        /// check does.
        /// </summary>
        private static SqlParam GetBeginDateParam(string beginDate)
        {
            return new SqlParam("@FBillBeginDate", KDDbType.DateTime, DateTime.Parse(beginDate.Trim().Trim('\'')));
        }
    }
}
