/*
 * Looks for operation transfer bills in T_SFC_OPERATIONTRANSFER, filtered by their FOUTPROORGID
 * org, that fall before the end of CloseDate with a document status other than C or Z, and records
 * each as an ignorable error. Org IDs are first taken from AccountOrgIds minus
 * AccountValidFailOrgIds. The query is then chosen by isCallByOwner and run through
 * AppServiceContext.DbUtils, and the rows are folded into one InvAccountValidatorResult per
 * FOUTPROORGID value. CloseDate, Context and the org lists must be populated before the call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.SCM.STK;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 校验关账日期内未审核的工序转移单
    /// </summary>
    [Description("校验未审核的工序转移单")]
    public class InvAccountOutSrcValidator : AbstractInvAccountValidatorPlugIn
    {
        /// <summary>
        /// 获取校验结果集
        /// </summary>
        /// <param name="isCallByOwner">是否作为关账的校验或者反关账反异常的校验调用（true表示作为关账的校验或反关账反异常的校验调用，将取关账日期以前的数据，否则将取反关账日期以后的数据）</param>
        /// <param name="isCheckIgnoErrInfo">是否启用忽略的错误信息</param>
        /// <returns>校验结果集（Null或空表示校验无异常）</returns>
        public override List<InvAccountValidatorResult> InvAccountOffValidatorErrInfo(bool isCallByOwner, bool isCheckIgnoErrInfo)
        {
            #region 获取无需关账处理的组织，过滤不需要处理的组织集合

            // Skipping when ignorable errors are disabled returns null, documented as no
            // exception.
            if (!isCheckIgnoErrInfo) return null;
            // Example: orgs {1,2,3} with failed {3} leave {1,2}; when the failed list is null,
            // AccountOrgIds is used directly.
            var accountOrgs = this.AccountValidFailOrgIds == null ? this.AccountOrgIds :
                this.AccountOrgIds.Where(p => !this.AccountValidFailOrgIds.Contains(p)).ToList();
            // No remaining org means nothing to query, so null is returned.
            if (accountOrgs == null || accountOrgs.Count() < 1) return null;

            #endregion

            #region 准备错误字符串

            //"核算组织{0}{1}存在未审核的{2}{3}。"
            string strAccountOrgFormat = ResManager.LoadKDString("核算组织{0}{1}存在未审核的{2}{3}。", "015064000018493", SubSystemType.MFG);
            //"库存组织{0}{1}存在未审核的{2}{3}。"
            string strStockOrgFormat = ResManager.LoadKDString("库存组织{0}{1}存在未审核的{2}{3}。", "015064000018494", SubSystemType.MFG);
            //“工序转移单”
            string strProcessTr = ResManager.LoadKDString("工序转移单", "015064000018482", SubSystemType.MFG);

            #endregion
            #region 验证
            List<InvAccountValidatorResult> resultInfo = new List<InvAccountValidatorResult>();
            string sql = "";
            List<SqlParam> paras = new List<SqlParam>();
            if (!isCallByOwner)
            {
                // Non-owner call: a transfer needs a create date after the org's latest STK close
                // date, which the MAX subquery takes per org, or any date if the org has no STK
                // close record. The org list is passed deduplicated as a udt_inttable, and the
                // hint's {0} receives its count.
                sql = string.Format(
                    @"SELECT DISTINCT T0.FID, T0.FBILLNO,T0.FOUTPROORGID FORGID, TORG.FNUMBER,TORGL.FNAME  FROM T_SFC_OPERATIONTRANSFER T0
                                         INNER JOIN T_ORG_ORGANIZATIONS TORG ON T0.FOUTPROORGID = TORG.FORGID
                                         LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
                                         LEFT JOIN (SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE FROM T_STK_CLOSEPROFILE WHERE FCATEGORY = @Stk GROUP BY FORGID) T1
                                         ON T0.FOUTPROORGID = T1.FORGID 
                                         WHERE T0.FOUTPROORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
                                         AND T0.FCREATEDATE IS NOT NULL AND (T0.FCREATEDATE > T1.FCLOSEDATE OR T1.FCLOSEDATE IS NULL) AND T0.FCREATEDATE < @CloseDate 
                                         AND T0.FDOCUMENTSTATUS <> @StatusC AND T0.FDOCUMENTSTATUS <> @StatusZ ",
                    accountOrgs.Distinct().Count());
                paras.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
                paras.Add(new SqlParam("@Stk", KDDbType.String, "STK"));
                paras.Add(new SqlParam("@OrgId", KDDbType.udt_inttable, accountOrgs.Distinct().ToArray()));
                // Passing CloseDate plus one day to a strict < keeps every transfer made on the
                // close day itself, e.g. one at 23:59 on day D when CloseDate is midnight of D.
                paras.Add(new SqlParam("@CloseDate", KDDbType.DateTime, this.CloseDate.AddDays(1)));
                paras.Add(new SqlParam("@StatusC", KDDbType.String, "C"));
                paras.Add(new SqlParam("@StatusZ", KDDbType.String, "Z"));
            }
            else
            {
                // Owner call: the lower bound is dropped and the parameter list is rebuilt without
                // @Stk, so every matching transfer up to the end of CloseDate is listed.
                sql = string.Format(
                    @"SELECT DISTINCT T1.FID, T1.FBILLNO,T1.FOUTPROORGID FORGID, TORG.FNUMBER,TORGL.FNAME  FROM T_SFC_OPERATIONTRANSFER T1 
                                         INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FOUTPROORGID = TORG.FORGID
                                         LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
                                         WHERE T1.FOUTPROORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
                                         AND T1.FCREATEDATE IS NOT NULL AND  T1.FCREATEDATE < @CloseDate AND T1.FDOCUMENTSTATUS <> @StatusC 
                                         AND T1.FDOCUMENTSTATUS <> @StatusZ ",
                    accountOrgs.Distinct().Count());
                paras = new List<SqlParam>();
                paras.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
                paras.Add(new SqlParam("@OrgId", KDDbType.udt_inttable, accountOrgs.Distinct().ToArray()));
                paras.Add(new SqlParam("@CloseDate", KDDbType.DateTime, this.CloseDate.AddDays(1)));
                paras.Add(new SqlParam("@StatusC", KDDbType.String, "C"));
                paras.Add(new SqlParam("@StatusZ", KDDbType.String, "Z"));
            }
            using (IDataReader dr = AppServiceContext.DbUtils.ExecuteReader(this.Context, sql, paras))
            {
                while (dr.Read())
                {
                    // Results are matched on the row's FOUTPROORGID, so two transfers from org 4
                    // end as one result with two error entries.
                    InvAccountValidatorResult errorInfo = resultInfo.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                    if (errorInfo == null)
                    {
                        errorInfo = new InvAccountValidatorResult();
                        resultInfo.Add(errorInfo);
                    }
                    // Any row flags its org failed; StockOrgID here holds the FOUTPROORGID value.
                    errorInfo.OperateSuccess = false;
                    errorInfo.StockOrgID = Convert.ToInt64(dr["FORGID"]);
                    // Owner calls get the accounting-org message and other calls the stock-org
                    // message. Each is filled with org number, org name, the transfer type name
                    // and the bill number.
                    string errMsg = string.Format(isCallByOwner ? strAccountOrgFormat : strStockOrgFormat, dr["FNUMBER"], dr["FNAME"], strProcessTr, dr["FBILLNO"]);
                    if (errorInfo.IgnoErrInfo == null) errorInfo.IgnoErrInfo = new List<OperateErrorInfo>();
                    // IgnoErrInfo is created lazily, and each entry points at the transfer by FID
                    // under SFC_OperationTransfer.
                    errorInfo.IgnoErrInfo.Add(new OperateErrorInfo() { ErrObjType = "SFC_OperationTransfer", ErrObjKeyField = "FID", ErrObjKeyID = Convert.ToString(dr["FID"]), ErrMsg = errMsg });
                }
            }
            #endregion   
       
            return resultInfo;
        }
    }
}
