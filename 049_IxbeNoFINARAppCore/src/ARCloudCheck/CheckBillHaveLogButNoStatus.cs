/*
 * Finds audited accounts-receivable bills whose matching-log records sum to a nonzero amount or
 * quantity while the bill's matching status is neither partial ('B') nor full ('C').
 * CheckBillCommon turns the parameter string into CheckParameter, and CheckFields supplies the
 * table and column names spliced into the SQL. ExecutePatrolCheckItem records each hit with its
 * bill id and entry id. RepairCheckItem reads those ids back from the same model and recomputes
 * the status from the bill's own matched and total fields, so it depends on a prior execution
 * filling the model.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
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
    public class CheckBillHaveLogButNoStatus : IPatrolMainService
    {
        /// <summary>
        /// Match type "1" or "3" selects amount-based checking, and any other value selects
        /// quantity-based checking.
        /// </summary>
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            model.BeginTime = AppServiceContext.GetSysDate(ctx);
            StringBuilder sb = new StringBuilder();
            CheckBillCommon ckService = new CheckBillCommon();
            CheckParameter ckPara = ckService.GetCheckParameter(paramter);
            CheckFields ckFields = ckService.GetCheckField(ckPara);
            sb.AppendLine("select DISTINCT t2.FBILLNO,t2.FID FBILLID,t2.FDATE,bt.FBILLFORMID FFORMID,t2.FSETTLEORGID FSETTLEORGID ,T3.FENTRYID  FENTRYID   ");
            sb.AppendLine(string.Format(" from {0} t2  ", ckFields.FTableBillHead));
            sb.AppendLine(string.Format(" inner join {0} t3 on t3.FID=t2.FID ", ckFields.FTableBillEntry));
            sb.AppendLine(" inner join  ");
            if (ckPara.FMatchType == "1" || ckPara.FMatchType == "3") //如果用金额核销
            {
                // Amounts are summed per source bill and row across both the receivable match log
                // and the payable match log.
                sb.AppendFormat("( select  FSRCBILLNO,FSRCBILLID,FSRCROWID,sum({0}) {0} from ( ", ckFields.FAmountForLogMatch);
                sb.AppendLine(string.Format("select FSRCBILLNO,FSRCBILLID,FSOURCEFROMID,{0},FSRCROWID   ", ckFields.FAmountForLogMatch));
                sb.AppendLine(string.Format("from T_AR_RECMACTHLOGENTRY where FSOURCEFROMID in ({0})  ", ckFields.FSourceFormID));
                sb.AppendLine("Union all ");
                sb.AppendLine(string.Format("select FSRCBILLNO,FSRCBILLID,FSOURCEFROMID,{0},FSRCROWID    ", ckFields.FAmountForLogMatch));
                sb.AppendLine(string.Format("from T_AP_PAYMATCHLOGENTRY where FSOURCEFROMID in ({0})  ", ckFields.FSourceFormID));
                // For AR_OtherRecAble the status is kept on the header, so the log totals join by
                // bill id only. Other forms join per entry row.
                if (ckFields.FSourceFormID.Equals("'AR_OtherRecAble'"))
                {
                    sb.AppendLine(") aa group by  FSRCBILLNO,FSRCBILLID,FSRCROWID ) t1 on  t1.FSRCBILLID=t2.FID  ");
                }
                else
                {
                    sb.AppendLine(") aa group by  FSRCBILLNO,FSRCBILLID,FSRCROWID ) t1 on t3.FENTRYID=t1.FSRCROWID and t1.FSRCBILLID=t3.FID  ");
                }
            }
            else
            {
                // The quantity path sums one log table, chosen by CheckFields, and always joins
                // per entry.
                sb.AppendLine(string.Format(@"( select  FSRCBILLNO,FSRCBILLID,FSRCROWID,sum({1}) {1} from  {0}  where FSOURCEFROMID in({2}) group by  FSRCBILLNO,FSRCBILLID,FSRCROWID  )t1 
                on t3.FENTRYID=t1.FSRCROWID and t1.FSRCBILLID=t3.FID  ", ckFields.FTableLogEntry, ckFields.FQtyLogMatch, ckFields.FSourceFormID));
            }

            // The bill type supplies the form id that is reported as SrcBillTypeId.
            sb.AppendLine(" inner join t_bas_billtype bt on bt.fbilltypeid=T2.fbilltypeid ");

            //应该先把已经是未核销的都取出来

            if (ckFields.FSourceFormID.Equals("'AR_OtherRecAble'"))
            {
                // The status column is read from the header for AR_OtherRecAble and from the entry
                // otherwise, matching the level used for the join.
                sb.AppendLine(string.Format("where t2.{0} not in('B','C')  ", ckFields.FMatchStatus, ckFields.FSourceFormID));
            }
            else
            {
                sb.AppendLine(string.Format("where t3.{0} not in('B','C')  ", ckFields.FMatchStatus, ckFields.FSourceFormID));
            }
            if (ckPara.FMatchType == "1" || ckPara.FMatchType == "3") //如果用金额核销
            {
                // Entries whose log amounts cancel out to zero are not reported.
                sb.AppendLine(string.Format("      and t1.{0}<>0 ", ckFields.FAmountForLogMatch));
            }
            else
            {
                sb.AppendLine(string.Format("      and t1.{0}<>0 ", ckFields.FQtyLogMatch));
            }

            // Only audited bills are checked.
            sb.AppendLine(" and t2.FDOCUMENTSTATUS='C'  ");
            if (!string.IsNullOrWhiteSpace(ckPara.FBillBeginDate)) //２０１９年９月１６日支持添加业务日期范围
            {
                sb.AppendLine(string.Format(" and t2.FDATE>{0} ", ckPara.FBillBeginDate));
            }
            sb.AppendLine("order by t2.FDATE desc");

            DynamicObjectCollection BillObjs = DBUtils.ExecuteDynamicObject(ctx, sb.ToString());
            if (BillObjs.Count == 0)
            {
                model.SetDefaultData();
            }
            else
            {
                // DISTINCT rows include FENTRYID, so a bill with several flagged entries produces
                // several heads, each with its accounting org set to the settlement org.
                foreach (var dataInfo in BillObjs)
                {
                    PatCheckResultHead headModel = new PatCheckResultHead();
                    headModel.AcctgOrgId = Int64.Parse(dataInfo["FSETTLEORGID"].ToString());
                    PatCheckResultEntry entryModel = new PatCheckResultEntry();
                    entryModel.SrcBillNo = dataInfo["FBILLNO"].ToString();
                    // The bill id and entry id stored here are the only input RepairCheckItem
                    // uses.
                    entryModel.TryToSrcBillId(dataInfo["FBILLID"]);
                    entryModel.TryToSrcEntryId(dataInfo["FENTRYID"]);
                    // The placeholders are reversed: {1} takes the date and {0} the bill number.
                    entryModel.Detail = string.Format(ResManager.LoadKDString("业务日期为'{1}'单据编号为'{0}'的单据有核销记录但没有更新核销状态。", "003184000039612", SubSystemType.BOS), (dataInfo["FBILLNO"]), dataInfo["FDATE"]);
                    entryModel.OperSuggest = string.Format(ResManager.LoadKDString("修复单据'{0}'的核销信息或者反核销再核销,必要时请联系管理人员。", "003184000039578", SubSystemType.BOS), dataInfo["FBILLNO"]);
                    entryModel.CreateTime = AppServiceContext.GetSysDate(ctx);
                    headModel.CheckResultEntryList.Add(entryModel);
                    entryModel.SrcBillTypeId = dataInfo["FFORMID"].ToString();
                    model.CheckResultHeadList.Add(headModel);
                }
                model.CheckResult = CheckResult.Error;
            }
            model.EndTime = AppServiceContext.GetSysDate(ctx);
        }

        /// <summary>
        /// Rewrites the matching status of every reported entry, or of every reported header for
        /// AR_OtherRecAble, in a single UPDATE.
        /// </summary>
        public void RepairCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            //提示因有手工核销记录,原因只有两种,状态错误,单据别反核销抛卡片,手工改单据删除核销记录
            CheckBillCommon ckService = new CheckBillCommon();
            CheckParameter ckPara = ckService.GetCheckParameter(paramter);
            CheckFields ckFields = ckService.GetCheckField(ckPara);
            List<long> lstEntryIdTemp = new List<long>();
            List<long> lstFieldIdTemp = new List<long>();
            // Each entry id is collected once, and its bill id is added only when that entry is
            // new and the id is nonzero.
            foreach (var xdata in model.CheckResultHeadList)
            {
                foreach (var ydata in xdata.CheckResultEntryList)
                {
                    long lEntryId = Convert.ToInt64(ydata.SrcEntryId);
                    if (!lstEntryIdTemp.Contains(lEntryId))
                    {
                        lstEntryIdTemp.Add(lEntryId);
                        long lFieldId = Convert.ToInt64(ydata.SrcBillId);
                        if (lFieldId != 0 && !lstFieldIdTemp.Contains(lFieldId))
                        {
                            lstFieldIdTemp.Add(lFieldId);
                        }

                    }
                }
            }
            StringBuilder strUpdate = new StringBuilder();
            if (ckPara.FMatchType == "1" || ckPara.FMatchType == "3")
            {
                //更新状态
                //如果实际核销的金额大于0  并且单据金额小于实际核销的 更新核销状态为部分核销
                //如果实际核销的金额等于0  更新核销状态为未核销
                //如果单据金额等于实际核销的 更新核销状态为全部核销
                if (ckFields.FSourceFormID.Equals("'AR_OtherRecAble'"))//这个数据包里的其他应收单
                {
                    // Header-level rule: 'A' when the matched amount is 0, 'C' when it equals the
                    // header total, and 'B' otherwise. For example, a total of 100 with 40 matched
                    // gives 'B'.
                    strUpdate.AppendFormat(" UPDATE {0} SET {1} = CASE WHEN {2} =0  THEN 'A' ELSE CASE WHEN {3} ={2} THEN 'C' ELSE 'B' END END "
                        , ckFields.FTableBillHead, ckFields.FMatchStatus, ckFields.FAmountForBillMatch, ckFields.FAmountForBillHead);
                    strUpdate.AppendFormat(" WHERE FID IN ({0}) ", string.Join(",", lstFieldIdTemp));
                }
                else
                {
                    // Entry-level version of the same rule, comparing against the entry amount.
                    strUpdate.AppendFormat(" UPDATE {0} SET {1} = CASE WHEN {2} =0  THEN 'A' ELSE CASE WHEN {3} ={2} THEN 'C' ELSE 'B' END END "
                        , ckFields.FTableBillEntry, ckFields.FMatchStatus, ckFields.FAmountForBillMatch, ckFields.FAmountForBillEntry);
                    strUpdate.AppendFormat(" WHERE FENTRYID IN ({0}) ", string.Join(",", lstEntryIdTemp));
                }

            }
            else
            {
                // Same three-way rule, using the matched quantity against the entry quantity.
                strUpdate.AppendFormat(" UPDATE {0} SET {1} = CASE WHEN {2}=0  THEN 'A' ELSE CASE WHEN {2} ={3} THEN 'C' ELSE 'B' END END "
                   , ckFields.FTableBillEntry, ckFields.FMatchStatus, ckFields.FQtyBillMatch, ckFields.FQtyBill);
                strUpdate.AppendFormat(" WHERE FENTRYID IN ({0}) ", string.Join(",", lstEntryIdTemp));
            }
            // After the update runs, the result is marked Normal without re-running the check.
            DBUtils.Execute(ctx, strUpdate.ToString());
            model.CheckResult = CheckResult.Normal;
        }

        /// <summary>
        /// Nothing is kept to restore, so rollback does nothing.
        /// </summary>
        public void RollBACKCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            //不用回滚
        }
    }
}
