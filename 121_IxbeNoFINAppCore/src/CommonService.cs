// Draft (049 helper): IxbeNo.FIN.App.Core.CommonService, the implementation of IxbeNo.FIN.Contracts.ICommonService
// (only the members 049, 051 and 052 call): vouchers over the business-voucher table t_BAS_Voucher (FSourceBillKey,
// FSourceBillID), which 058's CommonService reads the same way; costing dimensions T_HS_CALDIMENSIONS; the accounting
// systems' orgs T_ORG_ACCTSYSENTRY/DETAIL; the periods of a policy's calendar (T_FA_ACCTPOLICY, T_BD_ACCOUNTPERIOD).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Contracts;

namespace IxbeNo.FIN.App.Core
{
    public class CommonService : ICommonService
    {
        public Dictionary<long, bool> JudgeIsGenerateVoucher(Context ctx, string formId, List<long> billIds)
        {
            Dictionary<long, bool> result = new Dictionary<long, bool>();
            if (billIds == null || billIds.Count == 0)
            {
                return result;
            }
            foreach (long id in billIds.Distinct())
            {
                result[id] = false;
            }
            List<SqlParam> parameters = new List<SqlParam> { new SqlParam("@FormId", KDDbType.String, formId) };
            List<string> names = new List<string>();
            foreach (long id in result.Keys)
            {
                string name = "@Id" + names.Count;
                names.Add(name);
                parameters.Add(new SqlParam(name, KDDbType.Int64, id));
            }
            string sql = string.Format("SELECT DISTINCT FSourceBillID FROM t_BAS_Voucher WHERE FSourceBillKey = @FormId AND FSourceBillID IN ({0})", string.Join(",", names));
            foreach (DynamicObject row in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, parameters.ToArray()))
            {
                result[Convert.ToInt64(row["FSourceBillID"])] = true;
            }
            return result;
        }

        public long GetDimensionIDByAcctPolicy(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            return DBUtils.ExecuteScalar<long>(ctx,
                "SELECT FDIMENSIONID FROM T_HS_CALDIMENSIONS WHERE FACCTSYSTEMID = @AcctSys AND FFINORGID = @AcctOrg AND FACCTPOLICYID = @AcctPolicy",
                0L, new SqlParam("@AcctSys", KDDbType.Int64, acctSystemId), new SqlParam("@AcctOrg", KDDbType.Int64, acctOrgId),
                new SqlParam("@AcctPolicy", KDDbType.Int64, acctPolicyId));
        }

        public List<long> GetOrgIdsdByAccountOrgId(Context ctx, long acctSystemId, long acctOrgId)
        {
            const string sql = @"SELECT DISTINCT T3.FSUBORGID FROM T_ORG_ACCTSYSENTRY T1
  INNER JOIN T_ORG_ACCTSYSDETAIL T3 ON T1.FENTRYID = T3.FENTRYID
 WHERE T1.FACCTSYSTEMID = @AcctSys AND T1.FMAINORGID = @AcctOrg";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text,
                    new SqlParam("@AcctSys", KDDbType.Int64, acctSystemId), new SqlParam("@AcctOrg", KDDbType.Int64, acctOrgId))
                .Select(row => Convert.ToInt64(row["FSUBORGID"])).ToList();
        }

        /// <summary>
        /// The period of the policy's accounting calendar: "startDate" its first day, "endDate" the day after its last day
        /// (callers compare bill dates with &lt; endDate); null when the calendar has no such period.
        /// </summary>
        public JSONObject GetPeriodDateNext(Context ctx, long acctPolicyId, int year, int period)
        {
            const string sql = @"SELECT AP.FPERIODSTARTDATE, AP.FPERIODENDDATE FROM T_FA_ACCTPOLICY PL
  INNER JOIN T_BD_ACCOUNTPERIOD AP ON AP.FID = PL.FACCTCALENDARID
 WHERE PL.FACCTPOLICYID = @PolicyId AND AP.FYEAR = @Year AND AP.FPERIOD = @Period";
            DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text,
                new SqlParam("@PolicyId", KDDbType.Int64, acctPolicyId), new SqlParam("@Year", KDDbType.Int32, year),
                new SqlParam("@Period", KDDbType.Int32, period));
            if (rows.Count == 0)
            {
                return null;
            }
            JSONObject result = new JSONObject();
            result["startDate"] = Convert.ToDateTime(rows[0]["FPERIODSTARTDATE"]).Date;
            result["endDate"] = Convert.ToDateTime(rows[0]["FPERIODENDDATE"]).Date.AddDays(1);
            return result;
        }
    }
}
