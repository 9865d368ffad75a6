// Part 121: members of IxbeNo.FIN.App.Core.CommonFunction that only 051's cost reports call
// (besides those in CommonFunction.Report.cs), over the same tables. Not written (need the CB layer or a table the tree
// does not show): GetOrmInfos<T>, GetCostItemMatchSetForCB, GetExchangeBatch; GetAllMatchCalDimesion stands in 126's
// CommonServiceHelper with this signature — move it down here and let 126 call it.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Object;

namespace IxbeNo.FIN.App.Core
{
    public static partial class CommonFunction
    {
        /// <summary>The command time limit in seconds: the setting CommandTimeOut (chosen name) when set, else the caller's default.</summary>
        public static int GetCommandTimeOut(int defaultSeconds)
        {
            int seconds;
            return int.TryParse(ConfigurationManager.AppSettings["CommandTimeOut"], out seconds) && seconds > 0 ? seconds : defaultSeconds;
        }

        /// <summary>
        /// The policies of the accounting orgs (comma-separated ids) in the system, each org's default policy first
        /// (column FACCTPOLICYID; also FORGID).
        /// </summary>
        public static DynamicObjectCollection GetDefaultAccountPolicyIds(Context ctx, long acctSystemId, string acctOrgIds)
        {
            List<SqlParam> paras = new List<SqlParam> { LongParam("@SysId", acctSystemId) };
            List<string> names = new List<string>();
            foreach (string id in (acctOrgIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = "@Org" + names.Count;
                names.Add(name);
                paras.Add(LongParam(name, Convert.ToInt64(id.Trim())));
            }
            if (names.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = string.Format(@"SELECT T1.FMAINORGID AS FORGID, EP.FACCTPOLICYID,
       CASE WHEN EP.FACCTPOLICYID = T1.FDEFACCTPOLICY THEN 0 ELSE 1 END AS FSORT
  FROM T_ORG_ACCTSYSENTRY T1 INNER JOIN T_ORG_ACCTSYSENTRYPOLICY EP ON EP.FENTRYID = T1.FENTRYID
 WHERE T1.FACCTSYSTEMID = @SysId AND T1.FMAINORGID IN ({0})
 ORDER BY FSORT, T1.FMAINORGID, EP.FACCTPOLICYID", string.Join(",", names));
            return Rows(ctx, sql, paras.ToArray());
        }

        /// <summary>The business orgs under the accounting org in the system (column FSUBORGID; also FORGFUNCTIONS).</summary>
        public static DynamicObjectCollection GetOrgFunctionsdByAcctOrgId(Context ctx, long acctSystemId, long acctOrgId)
        {
            return Rows(ctx, @"SELECT T3.FSUBORGID, O.FORGFUNCTIONS
  FROM T_ORG_ACCTSYSENTRY T1 INNER JOIN T_ORG_ACCTSYSDETAIL T3 ON T1.FENTRYID = T3.FENTRYID
  LEFT JOIN T_ORG_ORGANIZATIONS O ON O.FORGID = T3.FSUBORGID
 WHERE T1.FACCTSYSTEMID = @SysId AND T1.FMAINORGID = @OrgId", LongParam("@SysId", acctSystemId), LongParam("@OrgId", acctOrgId));
        }

        /// <summary>A sub-system profile value of the org (any system and policy), or the default when not set.</summary>
        public static string GetSystemProfile(Context ctx, long orgId, string category, string key, string defaultValue)
        {
            object value = DBUtils.ExecuteScalar<object>(ctx, "SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FORGID = @OrgId AND FCATEGORY = @Category AND FKEY = @Key", null,
                LongParam("@OrgId", orgId), new SqlParam("@Category", KDDbType.String, category), new SqlParam("@Key", KDDbType.String, key));
            return value == null || value == DBNull.Value ? defaultValue : Convert.ToString(value);
        }

        /// <summary>The policy's periods that overlap the dates, in order (as GetYearPeriodByDates).</summary>
        public static List<YearPeriod> GetYearPeriodsByDates(Context ctx, long acctPolicyId, DateTime startDate, DateTime endDate)
        {
            return GetYearPeriodByDates(ctx, acctPolicyId, startDate, endDate);
        }
    }
}
