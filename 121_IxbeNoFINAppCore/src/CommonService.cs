// IxbeNo.FIN.App.Core.CommonService, the implementation of IxbeNo.FIN.Contracts.ICommonService
// (only the members 049, 051 and 052 call): vouchers over the business-voucher table t_BAS_Voucher (FSourceBillKey,
// FSourceBillID), which 058's CommonService reads the same way; the others as CommonFunction's members of the same names.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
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
            return CommonFunction.GetDimensionIDByAcctPolicy(ctx, acctSystemId, acctOrgId, acctPolicyId);
        }

        public List<long> GetOrgIdsdByAccountOrgId(Context ctx, long acctSystemId, long acctOrgId)
        {
            return CommonFunction.GetOrgIdsdByAccountOrgId(ctx, acctSystemId, acctOrgId);
        }

        public JSONObject GetSystemCurYearPeriod(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, string category)
        {
            return CommonFunction.GetSystemCurYearPeriod(ctx, acctSystemId, acctOrgId, acctPolicyId, category);
        }

        /// <summary>A system parameter of the org (its parameter object, e.g. HS_SystemParameter; null when not set).</summary>
        public object GetSystemParaData(Context ctx, long orgId, string parameterName, string parameterObjId)
        {
            return SystemParameterServiceHelper.GetParamter(ctx, orgId, 0L, parameterObjId, parameterName);
        }

        /// <summary>The period's first day and the day after its last day (see CommonFunction.GetPeriodDateNext).</summary>
        public JSONObject GetPeriodDateNext(Context ctx, long acctPolicyId, int year, int period)
        {
            return CommonFunction.GetPeriodDateNext(ctx, acctPolicyId, year, period);
        }
    }
}
