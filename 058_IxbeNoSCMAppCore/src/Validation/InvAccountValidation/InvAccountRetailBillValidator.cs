/*
 * Blocks month-end inventory closing for organizations that still have retail bill entries not
 * day-settled on or before the close date. It narrows the organizations to check and runs one
 * query that joins the base class's temporary table with the organizations. It then folds the rows
 * into one result per organization, and the messages go to ErrInfo rather than the ignorable list.
 * Whether organizations are read as owners or as stock organizations decides the selected columns,
 * the join conditions and the message text.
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


namespace IxbeNo.SCM.App.Core.Validation.InvAccountValidation
{
    /// <summary>
    /// 检查零售单是否未日结
    /// </summary>
    [Description("检查未日结的零售单")]
    public class InvAccountRetailBillValidator : AbstractInvAccountValidatorPlugIn
    {
        /// <summary>
        /// 库存月结校验算法
        /// </summary>
        /// <param name="isCallByOwner">是否调用货主处理</param>
        /// <param name="isCheckIgnoErrInfo">是否检查可以忽略返回对象</param>
        /// <returns>返回错误信息</returns>
        public override List<InvAccountValidatorResult> InvAccountOffValidatorErrInfo(bool isCallByOwner, bool isCheckIgnoErrInfo)
        {
            // Organizations that already failed an earlier check are dropped. When no failure list
            // exists, all AccountOrgIds are checked.
            List<Int64> tmpOrgIds = AccountValidFailOrgIds == null ? AccountOrgIds : AccountOrgIds.Where(p => !AccountValidFailOrgIds.Contains(p)).ToList();
            // Nothing left to check gives null rather than an empty list.
            if (tmpOrgIds == null || tmpOrgIds.Count() < 1)
                return null;
            List<InvAccountValidatorResult> invAccountValidatorResults = new List<InvAccountValidatorResult>();
            long[] orgIds = tmpOrgIds.Distinct().ToArray();

            string availableOrgField = "T0.FOWNERORGID, T0.FSTOCKORGID";
            string onWhereSql = "T1.FSALORGID = T0.FSTOCKORGID";
            string tableOnWhereSql = "T0.FSTOCKORGID = T1.FORGID";
            string errorMsg = ResManager.LoadKDString("货主组织{0}{1}存在未日结的零售单！", "004001000022857", SubSystemType.SCM, new object[0]);

            // In stock-organization mode T0 is joined by FORGID instead of FSTOCKORGID and the
            // owner column is not selected, so the reader below must read FORGID.
            if (!isCallByOwner)
            {
                availableOrgField = "T0.FORGID";
                onWhereSql = "T1.FSALORGID = T0.FORGID";
                tableOnWhereSql = "T0.FORGID = T1.FORGID";
                errorMsg = ResManager.LoadKDString("库存组织{0}{1}存在未日结的零售单！", "004001000022858", SubSystemType.SCM, new object[0]);
            }

            // Inside EXISTS the alias T1 names the retail header and shadows the outer
            // organization table, so the {4} condition compares the retail bill's sales
            // organization with T0's organization. The first hint uses TmpDataCount for T0, and
            // the second uses the number of distinct organizations passed in @CurSucessOrgids.
            string sql = string.Format(@"SELECT /*+ cardinality(T0 {0})*/ {1}, T1.FNUMBER,T2.FNAME 
                                        FROM {2} T0 INNER JOIN T_ORG_ORGANIZATIONS T1 ON {3}
                                        LEFT JOIN T_ORG_ORGANIZATIONS_L T2 ON T1.FORGID = T2.FORGID AND T2.FLOCALEID = @LocaleID
                                        WHERE T1.FORGID IN (SELECT /*+ cardinality(b {5})*/ FID FROM TABLE(fn_StrSplit(@CurSucessOrgids, ',', 1))b) 
                                        AND  EXISTS (SELECT 1 FROM CMK_LS_RETAIL T1 INNER JOIN CMK_LS_RETAILENTRY T2 ON T1.FID = T2.FID 
                                        INNER JOIN CMK_BD_MATERIAL T3 ON T3.FMATERIALID = T2.FMATERIALID                                 
                                        WHERE {4} AND T2.FENTRYISDAYSETTLE = '0' AND T2.FSHOPPEID = 0 AND T3.FCOMTYPEID_CMK <> 3 
                                                        AND T1.FDATE <= @CurCloseDate) ", TmpDataCount, availableOrgField, TmpTableName, tableOnWhereSql, onWhereSql, orgIds.Length);

            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
            sqlParam.Add(new SqlParam("@CurCloseDate", KDDbType.Date, this.CloseDate));
            // The ids go as an integer table parameter that fn_StrSplit turns into rows, which
            // limits T1 to the organizations still being checked.
            sqlParam.Add(new SqlParam("@CurSucessOrgids", KDDbType.udt_inttable, orgIds));
            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, sqlParam))
            {
                while (reader.Read())
                {
                    InvAccountValidatorResult result = null;
                    // Rows are merged per organization: two rows for organization 100 leave one
                    // result for 100 carrying two messages.
                    if (isCallByOwner)
                    {
                        result = invAccountValidatorResults.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(reader["FOWNERORGID"]));
                    }
                    else
                    {
                        result = invAccountValidatorResults.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(reader["FORGID"]));
                    }
                    if (result == null)
                    {
                        result = new InvAccountValidatorResult();
                        invAccountValidatorResults.Add(result);
                    }

                    result.OperateSuccess = false;
                    // Setting StockOrgID again on an existing result keeps it unchanged, since the
                    // lookup above matched the same id.
                    result.StockOrgID = isCallByOwner ? Convert.ToInt64(reader["FOWNERORGID"]) : Convert.ToInt64(reader["FORGID"]);
                    
                    if (result.ErrInfo == null)
                    {
                        result.ErrInfo = new List<OperateErrorInfo>();
                    }
                    result.ErrInfo.Add(new OperateErrorInfo()
                    {
                        ErrMsg = string.Format(errorMsg, reader["FNUMBER"], (reader["FNAME"] is DBNull ? "" : reader["FNAME"]))
                    });
                }
            }
            // An empty list, not null, comes back when no organization has unsettled bills.
            return invAccountValidatorResults;
        }
    }
}
