/*
 * Finds production reports (T_PRD_MORPT) in the organizations being closed that are dated before
 * the close cutoff, are neither audited nor staged, and do not have cancel status B, and reports
 * each one as an ignorable closing error. InvAccountOffValidatorErrInfo first drops organizations
 * that have already failed validation. It then runs one of two queries, depending on whether the
 * caller is the owner (accounting) side or the inventory side. Each returned row is folded into a
 * single InvAccountValidatorResult per organization, which collects one OperateErrorInfo per
 * report, keyed by the report's FID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Resource;

using IxbeNo.Core.SCM.STK;

using IxbeNo.MFG.Common.BusinessEntity.PRD;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 生产汇报单服务端检查器，实现类。
    /// </summary>
    [Description("校验校验未审核的生产汇报单")]
    public class InvAccountPrdRptCountBillValidator : AbstractInvAccountValidatorPlugIn
    {
        /// <summary>
        /// Returns null rather than an empty list when ignorable errors are not requested or no
        /// organization is left to check; otherwise the list is empty only when no report matches.
        /// </summary>
        public override List<InvAccountValidatorResult> InvAccountOffValidatorErrInfo(bool isCallByOwner, bool isCheckIgnoErrInfo)
        {
            if (!isCheckIgnoErrInfo) return null;

            // Organizations listed in AccountValidFailOrgIds are excluded, e.g. AccountOrgIds
            // {1,2,3} with failed {2} leaves {1,3}; when there is no failure list, every
            // organization is checked.
            List<long> orgIds = this.AccountValidFailOrgIds == null ? this.AccountOrgIds : this.AccountOrgIds.Where(p => !this.AccountValidFailOrgIds.Contains(p)).ToList();

            if (orgIds == null || orgIds.Count() < 1) return null;

            string sql = "";
            List<SqlParam> sqlParams = new List<SqlParam>();
            // The inventory-side query only counts reports dated after that organization's latest
            // STK close date. An organization with no STK close row gets a null close date from
            // the left join, so all of its reports before the cutoff qualify.
            if (!isCallByOwner)
            {
                //期初/期间结账已被关闭的组织单据要被校验
                sql = string.Format(@"SELECT DISTINCT T0.FID, T0.FBILLNO,T0.FPRDORGID FORGID, TORG.FNUMBER,TORGL.FNAME  FROM T_PRD_MORPT T0
                                    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T0.FPRDORGID = TORG.FORGID
                                    LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
                                    LEFT JOIN (SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE FROM T_STK_CLOSEPROFILE WHERE FCATEGORY = @Stk GROUP BY FORGID) T1
                                        ON T0.FPRDORGID = T1.FORGID 
                                        WHERE T0.FPRDORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
                                        AND T0.FDATE IS NOT NULL AND (T0.FDATE > T1.FCLOSEDATE OR T1.FCLOSEDATE IS NULL) AND T0.FDATE < @CloseDate 
                                    AND T0.FDOCUMENTSTATUS <> @StatusC AND T0.FDOCUMENTSTATUS <> @StatusZ AND T0.FCANCELSTATUS <> @CancelStatusB ", orgIds.Distinct().Count());
                sqlParams.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
                sqlParams.Add(new SqlParam("@Stk", KDDbType.String, "STK"));
                // The distinct organization ids go in as an integer table that fn_StrSplit expands
                // in the query, and the same distinct count is written into the cardinality hint
                // through {0}.
                sqlParams.Add(new SqlParam("@OrgId", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
                // Adding one day and comparing with < keeps the whole close day: for a close date
                // at midnight of day D the bound is midnight of D+1, so a report stamped late on D
                // qualifies and one on D+1 does not.
                sqlParams.Add(new SqlParam("@CloseDate", KDDbType.DateTime, this.CloseDate.AddDays(1)));//结账截止日期
                sqlParams.Add(new SqlParam("@StatusC", KDDbType.String, "C"));//已审核状态
                sqlParams.Add(new SqlParam("@StatusZ", KDDbType.String, "Z"));//暂存状态
                sqlParams.Add(new SqlParam("@CancelStatusB", KDDbType.String, "B"));
            }
            else
            {
                // The owner-side query applies no stock close date, so every qualifying report
                // before the cutoff in the listed organizations is returned.
                sql = string.Format(@"SELECT DISTINCT T1.FID, T1.FBILLNO,T1.FPRDORGID FORGID, TORG.FNUMBER,TORGL.FNAME  FROM T_PRD_MORPT T1 
                                    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FPRDORGID = TORG.FORGID
                                    LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
                                     WHERE  T1.FPRDORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
                                           AND T1.FDATE IS NOT NULL AND  T1.FDATE < @CloseDate AND T1.FDOCUMENTSTATUS <> @StatusC AND T1.FDOCUMENTSTATUS <> @StatusZ 
                                           AND T1.FCANCELSTATUS <> @CancelStatusB ", orgIds.Distinct().Count());
                // The parameter list is rebuilt without @Stk because this query has no
                // close-profile join.
                sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
                sqlParams.Add(new SqlParam("@OrgId", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
                sqlParams.Add(new SqlParam("@CloseDate", KDDbType.DateTime, this.CloseDate.AddDays(1)));//结账截止日期
                sqlParams.Add(new SqlParam("@StatusC", KDDbType.String, "C"));//已审核状态
                sqlParams.Add(new SqlParam("@StatusZ", KDDbType.String, "Z"));//暂存状态
                sqlParams.Add(new SqlParam("@CancelStatusB", KDDbType.String, "B"));
            }

            // Both templates take the organization number, name and document type name; typeTemp1
            // names an accounting organization and typeTemp2 an inventory organization.
            string typeTemp1 = ResManager.LoadKDString("核算组织{0}{1}存在未审核的{2}。", "015064000013553", SubSystemType.MFG);
            string typeTemp2 = ResManager.LoadKDString("库存组织{0}{1}存在未审核的{2}。", "015064000013554", SubSystemType.MFG);
            string typeName = ResManager.LoadKDString("生产汇报单", "015064000013555", SubSystemType.MFG);
            var retunvalues = new List<InvAccountValidatorResult>();
            var results = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sql, sqlParams.ToArray());
            if (!ListUtils.IsEmpty(results))
            {
                foreach (var dr in results)
                {
                    // Rows are grouped by organization: the first row for an organization creates
                    // its result and later rows add to it, so three reports in one organization
                    // give one result with three IgnoErrInfo entries.
                    InvAccountValidatorResult accountValidatorResult = retunvalues.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                    if (accountValidatorResult == null)
                    {
                        accountValidatorResult = new InvAccountValidatorResult();
                        retunvalues.Add(accountValidatorResult);
                    }
                    // Set on every row, so any organization with at least one matching report is
                    // marked failed.
                    accountValidatorResult.OperateSuccess = false;
                    accountValidatorResult.StockOrgID = Convert.ToInt64(dr["FORGID"]);
                    // The arguments follow the order of the template placeholders: organization
                    // number, then organization name, then document type name.
                    string validErrorMsg = string.Format(isCallByOwner ? typeTemp1 : typeTemp2, dr["FNUMBER"], dr["FNAME"], typeName);
                    if (accountValidatorResult.IgnoErrInfo == null)
                        accountValidatorResult.IgnoErrInfo = new List<OperateErrorInfo>();
                    // Each entry points to the report by form key PRD_MORPT and its FID, with the
                    // formatted message.
                    accountValidatorResult.IgnoErrInfo.Add(new OperateErrorInfo()
                    {
                        ErrObjType = "PRD_MORPT",
                        ErrObjKeyField = "FID",
                        ErrObjKeyID = Convert.ToString(dr["FID"]),
                        ErrMsg = validErrorMsg
                    });
                }
            }
            return retunvalues;
        }
    }
}
