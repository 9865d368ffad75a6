/*
 * Reports stock count input bills that are still not audited before month-end closing, as
 * ignorable errors. It runs only when ignorable errors are requested and picks a query by owner or
 * stock-organization mode. Each bill row becomes a message in IgnoErrInfo that carries the bill's
 * form id and key, so each bill can be located. Results are merged into one entry per
 * organization, read from the FORGID alias that both queries give to the stock organization or
 * owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.Core.SCM.STK;
using System.Data;
using System.Linq;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;


namespace IxbeNo.SCM.App.Core.Validation.InvAccountValidation
{
    /// <summary>
    /// 检查盘点作业单校验
    /// </summary>
    [Description("校验未审核的盘点作业单")]
    public class InvAccountStkCountBillValidator : AbstractInvAccountValidatorPlugIn
    {
        /// <summary>
        /// 库存月结校验算法
        /// </summary>
        /// <param name="isCallByOwner">是否调用货主处理</param>
        /// <param name="isCheckIgnoErrInfo">是否检查可以忽略返回对象</param>
        /// <returns>返回错误信息</returns>
        public override List<InvAccountValidatorResult> InvAccountOffValidatorErrInfo(bool isCallByOwner, bool isCheckIgnoErrInfo)
        {
            // Without a request for ignorable errors the check is skipped and null returned, since
            // every message it makes is ignorable.
            if (!isCheckIgnoErrInfo)
            {
                return null;
            }
            // Organizations that failed an earlier check are excluded, and when no ids are left
            // null is returned.
            List<Int64> tmpOrgIds = AccountValidFailOrgIds == null ? AccountOrgIds : AccountOrgIds.Where(p => !AccountValidFailOrgIds.Contains(p)).ToList();
            if (tmpOrgIds == null || tmpOrgIds.Count() < 1)
                return null;
            
            string sql = "";
            List<SqlParam> sqlParam;
            if (!isCallByOwner)
            {
                // In stock-organization mode a bill counts when its backup date is later than the
                // organization's latest STK closing, or no closing exists, and earlier than the
                // day after the close date. Bills in status C or Z are left out. The {0} hint gets
                // the count of distinct ids, matching the rows of @OrgId.
                sql = string.Format(@"SELECT DISTINCT T0.FID, T0.FBILLNO,T0.FSTOCKORGID FORGID, TORG.FNUMBER,TORGL.FNAME  FROM T_STK_STKCOUNTINPUT T0
                                    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T0.FSTOCKORGID = TORG.FORGID
                                    LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
                                    LEFT JOIN (SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE FROM T_STK_CLOSEPROFILE WHERE FCATEGORY = @Stk GROUP BY FORGID) T1
                                        ON T0.FSTOCKORGID = T1.FORGID 
                                        WHERE T0.FSTOCKORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
                                        AND T0.FBACKUPDATE IS NOT NULL AND (T0.FBACKUPDATE > T1.FCLOSEDATE OR T1.FCLOSEDATE IS NULL) AND T0.FBACKUPDATE < @CloseDate 
                                    AND T0.FDOCUMENTSTATUS <> @StatusC AND T0.FDOCUMENTSTATUS <> @StatusZ ", tmpOrgIds.Distinct().Count());
                sqlParam = new List<SqlParam>();
                sqlParam.Add(new SqlParam("@Stk", KDDbType.String, "STK"));
                sqlParam.Add(new SqlParam("@OrgId", KDDbType.udt_inttable, tmpOrgIds.Distinct().ToArray()));
                // Adding one day and comparing with a strict < keeps the whole close day: a backup
                // taken late on the close date is still earlier than the next midnight and is
                // included.
                sqlParam.Add(new SqlParam("@CloseDate", KDDbType.DateTime, CloseDate.AddDays(1)));
                sqlParam.Add(new SqlParam("@StatusC", KDDbType.String, "C"));
                sqlParam.Add(new SqlParam("@StatusZ", KDDbType.String, "Z"));
                sqlParam.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
            }
            else
            {
                // Owner mode reads owners from the entries, keeps only owner type BD_OwnerOrg and
                // does not test against earlier closings. DISTINCT leaves one row per bill and
                // owner even when many entries share them.
                sql = string.Format(@"SELECT DISTINCT T1.FID, T1.FBILLNO,T2.FOWNERID FORGID, TORG.FNUMBER,TORGL.FNAME  FROM T_STK_STKCOUNTINPUT T1 
                                     INNER JOIN T_STK_STKCOUNTINPUTENTRY T2 ON T1.FID = T2.FID
                                    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T2.FOWNERID = TORG.FORGID
                                    LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
                                     WHERE T2.FOWNERTYPEID = @OwnerOrgType AND T2.FOWNERID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
                                           AND T1.FBACKUPDATE IS NOT NULL AND  T1.FBACKUPDATE < @CloseDate AND T1.FDOCUMENTSTATUS <> @StatusC AND T1.FDOCUMENTSTATUS <> @StatusZ ", tmpOrgIds.Distinct().Count());
                sqlParam = new List<SqlParam>();
                sqlParam.Add(new SqlParam("@OwnerOrgType", KDDbType.String, "BD_OwnerOrg"));
                sqlParam.Add(new SqlParam("@OrgId", KDDbType.udt_inttable, tmpOrgIds.Distinct().ToArray()));
                sqlParam.Add(new SqlParam("@CloseDate", KDDbType.DateTime, CloseDate.AddDays(1)));
                sqlParam.Add(new SqlParam("@StatusC", KDDbType.String, "C"));
                sqlParam.Add(new SqlParam("@StatusZ", KDDbType.String, "Z"));
                sqlParam.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
            }
            // Both texts are loaded up front, and the mode picks one of them for every row.
            string errorMsgOwner = ResManager.LoadKDString("货主组织{0}{1}存在未审核的{2}{3}。", "004001030001909", SubSystemType.SCM, new object[0]);
            string errorMsgStock = ResManager.LoadKDString("库存组织{0}{1}存在未审核的{2}{3}。", "004001030000532", SubSystemType.SCM, new object[0]);
            string stockCountStr = ResManager.LoadKDString("盘点作业", "004001030029392", SubSystemType.SCM, new object[0]);
            List<InvAccountValidatorResult> invAccountValidatorResults = new List<InvAccountValidatorResult>();
            using (IDataReader dr = DBUtils.ExecuteReader(this.Context, sql, sqlParam))
            {
                while (dr.Read())
                {
                    // There is one result per organization: three unaudited bills of one
                    // organization end as one result with three messages.
                    InvAccountValidatorResult item = invAccountValidatorResults.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]))   ;
                    if (item == null)
                    {
                        item = new InvAccountValidatorResult();
                        invAccountValidatorResults.Add(item);
                    }
                    item.OperateSuccess = false;
                    item.StockOrgID = Convert.ToInt64(dr["FORGID"]);
                    // The format arguments are the organization number, its name (or an empty
                    // string when no localized name exists), the bill type text and the bill
                    // number.
                    string errorInfo = string.Format((isCallByOwner) ? errorMsgOwner : errorMsgStock, dr["FNUMBER"], dr["FNAME"] is DBNull ? "" : dr["FNAME"], stockCountStr, dr["FBILLNO"]);
                    if (item.IgnoErrInfo == null)
                    {
                        item.IgnoErrInfo = new List<OperateErrorInfo>();
                    }
                    // ErrObjType, ErrObjKeyField and ErrObjKeyID name the bill form and its
                    // primary key value, so each message points at one bill.
                    item.IgnoErrInfo.Add(new OperateErrorInfo()
                    {
                        ErrObjType = "STK_StockCountInput",
                        ErrObjKeyField = "FID",
                        ErrObjKeyID = Convert.ToString(dr["FID"]),
                        ErrMsg = errorInfo
                    });
                }
            }
            // An empty list, not null, comes back when the query finds no bills.
            return invAccountValidatorResults;
        }
    }
}
