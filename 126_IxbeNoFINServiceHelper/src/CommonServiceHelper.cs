// IxbeNo.FIN.ServiceHelper.CommonServiceHelper: the finance plug-ins' common look-ups. Written from the callers in
// 050/053/080: accounting systems, orgs, policies and periods (T_ORG_ACCOUNTSYSTEM, T_ORG_ACCTSYSENTRY/DETAIL,
// T_FA_ACCTPOLICY, T_BD_ACCOUNTPERIOD), sub-system profiles (T_BAS_SYSTEMPROFILE), cost dimensions
// (T_HS_CALDIMENSIONS), currencies and rates; where 121 (IxbeNo.FIN.App.Core) or a platform helper holds the logic, it
// is called.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Core.Object;

namespace IxbeNo.FIN.ServiceHelper
{
    public static partial class CommonServiceHelper
    {
        private static class FinCommon
        {
            // 121's CommonFunction, under a short name.
            internal static List<CalDimension> GetAllMatchCalDimesion(Context ctx, string category, string formId, List<string> items) { return IxbeNo.FIN.App.Core.CommonFunction.GetAllMatchCalDimesion(ctx, category, formId, items); }
            internal static bool CheckOrgAllClosed(Context ctx, long sys, List<long> orgs, List<long> policies) { return IxbeNo.FIN.App.Core.CommonFunction.CheckOrgAllClosed(ctx, sys, orgs, policies); }
            internal static JSONObject GetSystemCurYearPeriod(Context ctx, long sys, long org, long policy, string category) { return IxbeNo.FIN.App.Core.CommonFunction.GetSystemCurYearPeriod(ctx, sys, org, policy, category); }
            internal static JSONObject GetSystemStartYearPeriod(Context ctx, long sys, long org, long policy, string category) { return IxbeNo.FIN.App.Core.CommonFunction.GetSystemStartYearPeriod(ctx, sys, org, policy, category); }
            internal static JSONObject GetYearPeriodInfoByPolicy(Context ctx, long policy, DateTime date) { return IxbeNo.FIN.App.Core.CommonFunction.GetYearPeriodInfoByPolicy(ctx, policy, date); }
            internal static long GetCurrencyIDByAcctPolicy(Context ctx, long policy) { return IxbeNo.FIN.App.Core.CommonFunction.GetCurrencyIDByAcctPolicy(ctx, policy); }
        }

        // ---- accounting systems, orgs and policies -------------------------------------------------------------

        private const string DimensionSql = @"SELECT T1.FACCTSYSTEMID, T1.FMAINORGID, T1.FDEFACCTPOLICY, TS.FISDEFAULT
  FROM T_ORG_ACCTSYSENTRY T1
  INNER JOIN T_ORG_ACCOUNTSYSTEM TS ON T1.FACCTSYSTEMID = TS.FACCTSYSTEMID";

        public static long GetDefaultAccountSystemID(Context ctx)
        {
            return IxbeNo.FIN.App.Core.CommonFunction.GetDefaultAccountSystemID(ctx);
        }

        /// <summary>The default policy of the accounting org in the system (0 when none).</summary>
        public static long GetDefaultAccountPolicyID(Context ctx, long orgId, long acctSysId)
        {
            return Sql.Scalar<long>(ctx, "SELECT FDEFACCTPOLICY FROM T_ORG_ACCTSYSENTRY WHERE FMAINORGID = @OrgId AND FACCTSYSTEMID = @SysId", 0L,
                Sql.Long("@OrgId", orgId), Sql.Long("@SysId", acctSysId));
        }

        /// <summary>The default policy under which the (sub) org is accounted in the default system (0 when none).</summary>
        public static long GetDefaultAcctPolicyIdBySubOrgId(Context ctx, long subOrgId)
        {
            CalDimension dim = IxbeNo.FIN.App.Core.CommonFunction.GetAcctSysOrgListBySubOrgId(ctx, subOrgId).FirstOrDefault(d => d.IsDefSys);
            return dim == null ? 0L : dim.AcctPolicyId;
        }

        /// <summary>The accounting (main) org of the business org in the default accounting system (0 when none).</summary>
        public static long GetMainOrgIDBySubOrgID(Context ctx, long subOrgId)
        {
            CalDimension dim = IxbeNo.FIN.App.Core.CommonFunction.GetAcctSysOrgListBySubOrgId(ctx, subOrgId).FirstOrDefault(d => d.IsDefSys);
            return dim == null ? 0L : dim.AcctOrgId;
        }

        /// <summary>The accounting orgs of the system.</summary>
        public static List<long> GetFinOrgListByAcctSysId(Context ctx, long acctSystemId)
        {
            return Sql.Longs(Sql.Rows(ctx, "SELECT FMAINORGID FROM T_ORG_ACCTSYSENTRY WHERE FACCTSYSTEMID = @SysId", Sql.Long("@SysId", acctSystemId)), "FMAINORGID");
        }

        /// <summary>The business orgs accounted by the accounting org in the system (the org itself included).</summary>
        public static List<long> GetOrgIdsdByAccountOrgId(Context ctx, long acctSystemId, long acctOrgId)
        {
            return OrgsOfAccountOrg(ctx, acctSystemId, acctOrgId, false);
        }

        /// <summary>As GetOrgIdsdByAccountOrgId, leaving out forbidden orgs.</summary>
        public static List<long> GetOrgIdsdByAccountOrgIdWithForbidStatus(Context ctx, long acctSystemId, long acctOrgId)
        {
            return OrgsOfAccountOrg(ctx, acctSystemId, acctOrgId, true);
        }

        private static List<long> OrgsOfAccountOrg(Context ctx, long acctSystemId, long acctOrgId, bool notForbidden)
        {
            string sql = @"SELECT T1.FMAINORGID AS FORGID FROM T_ORG_ACCTSYSENTRY T1 WHERE T1.FACCTSYSTEMID = @SysId AND T1.FMAINORGID = @OrgId
UNION SELECT T3.FSUBORGID AS FORGID FROM T_ORG_ACCTSYSENTRY T1 INNER JOIN T_ORG_ACCTSYSDETAIL T3 ON T1.FENTRYID = T3.FENTRYID
 WHERE T1.FACCTSYSTEMID = @SysId AND T1.FMAINORGID = @OrgId";
            if (notForbidden)
            {
                sql = "SELECT O.FORGID FROM T_ORG_ORGANIZATIONS O WHERE O.FFORBIDSTATUS = 'A' AND O.FORGID IN (" + sql + ")";
            }
            return Sql.Longs(Sql.Rows(ctx, sql, Sql.Long("@SysId", acctSystemId), Sql.Long("@OrgId", acctOrgId)), "FORGID");
        }

        /// <summary>
        /// Policies of the sub-system (FCATEGORY, e.g. "HS"/"CB") whose initialisation has ended; 0 for the system or org
        /// means any. Columns FAcctSystemID, FOrgID, FAcctPolicyID.
        /// </summary>
        public static DynamicObjectCollection GetEndInitedPolicy(Context ctx, long acctSystemId, long acctOrgId, string category)
        {
            return ProfilePolicies(ctx, acctSystemId, acctOrgId, category, "IsEndInitial", "1");
        }

        /// <summary>As above for a comma-separated list of accounting orgs (empty = any).</summary>
        public static DynamicObjectCollection GetEndInitedPolicy(Context ctx, long acctSystemId, string acctOrgIds, string category)
        {
            return ProfilePolicies(ctx, acctSystemId, acctOrgIds, category, "IsEndInitial", "1");
        }

        /// <summary>As GetEnabledPolicy for a comma-separated list of accounting orgs (empty = any).</summary>
        public static DynamicObjectCollection GetEnabledPolicy(Context ctx, long acctSystemId, string acctOrgIds, string category)
        {
            return ProfilePolicies(ctx, acctSystemId, acctOrgIds, category, "StartYear", null);
        }

        private static DynamicObjectCollection ProfilePolicies(Context ctx, long acctSystemId, string acctOrgIds, string category, string key, string value)
        {
            List<long> orgIds = (acctOrgIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(o => { long id; long.TryParse(o.Trim(), out id); return id; }).Where(id => id > 0).ToList();
            DynamicObjectCollection rows = ProfilePolicies(ctx, acctSystemId, 0L, category, key, value);
            if (orgIds.Count == 0)
            {
                return rows;
            }
            for (int i = rows.Count - 1; i >= 0; i--)
            {
                if (!orgIds.Contains(Convert.ToInt64(rows[i]["FOrgID"])))
                {
                    rows.RemoveAt(i);
                }
            }
            return rows;
        }

        /// <summary>Policies of the sub-system that are started (a start year stands in the profile). Same columns.</summary>
        public static DynamicObjectCollection GetEnabledPolicy(Context ctx, long acctSystemId, long acctOrgId, string category)
        {
            return ProfilePolicies(ctx, acctSystemId, acctOrgId, category, "StartYear", null);
        }

        /// <summary>Accounting orgs started in the sub-system (column FOrgID).</summary>
        public static DynamicObjectCollection GetEnabledAcctOrg(Context ctx, long acctSystemId, string category)
        {
            return ProfilePolicies(ctx, acctSystemId, 0L, category, "StartYear", null);
        }

        /// <summary>Accounting orgs started in the sub-system whose cost library is enabled (the HS profile key CostLibrary).</summary>
        public static DynamicObjectCollection GetEnabledCostLibraryAcctOrg(Context ctx, long acctSystemId, string category)
        {
            return ProfilePolicies(ctx, acctSystemId, 0L, category, "CostLibrary", "1");
        }

        /// <summary>Accounting systems with a started policy in the sub-system (column FAcctSystemID).</summary>
        public static DynamicObjectCollection GetEnabledAcctSystem(Context ctx, string category)
        {
            return ProfilePolicies(ctx, 0L, 0L, category, "StartYear", null);
        }

        private static DynamicObjectCollection ProfilePolicies(Context ctx, long acctSystemId, long acctOrgId, string category, string key, string value)
        {
            string sql = @"SELECT DISTINCT FACCTSYSTEMID AS FAcctSystemID, FORGID AS FOrgID, FACCTPOLICYID AS FAcctPolicyID
  FROM T_BAS_SYSTEMPROFILE
 WHERE FCATEGORY = @Category AND FKEY = @Key AND FACCTPOLICYID > 0"
                + (value == null ? " AND FVALUE IS NOT NULL AND FVALUE <> '' AND FVALUE <> '0'" : " AND FVALUE = @Value")
                + (acctSystemId > 0 ? " AND FACCTSYSTEMID = @SysId" : string.Empty)
                + (acctOrgId > 0 ? " AND FORGID = @OrgId" : string.Empty);
            return Sql.Rows(ctx, sql, Sql.Str("@Category", category), Sql.Str("@Key", key), Sql.Str("@Value", value),
                Sql.Long("@SysId", acctSystemId), Sql.Long("@OrgId", acctOrgId));
        }

        /// <summary>Profile rows of the dimension for the sub-system (FKEY, FVALUE); empty when it was never started.</summary>
        public static DynamicObjectCollection GetSystemEnableInfo(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, string category)
        {
            return Sql.Rows(ctx, @"SELECT FKEY, FVALUE FROM T_BAS_SYSTEMPROFILE
 WHERE FACCTSYSTEMID = @SysId AND FORGID = @OrgId AND FACCTPOLICYID = @PolicyId AND FCATEGORY = @Category AND FKEY = 'StartYear'",
                Sql.Long("@SysId", acctSystemId), Sql.Long("@OrgId", acctOrgId), Sql.Long("@PolicyId", acctPolicyId), Sql.Str("@Category", category));
        }

        /// <summary>Whether the cost sub-system (CB) is started for the dimension.</summary>
        public static bool CheckCBEnabled(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            return GetSystemEnableInfo(ctx, acctSystemId, acctOrgId, acctPolicyId, "CB").Any(r => Convert.ToString(r["FVALUE"]) != "0");
        }

        /// <summary>The cost dimensions (FDIMENSIONID, FACCTSYSTEMID, FFINORGID, FACCTPOLICYID) that CalDimension reads its id from.</summary>
        public static DynamicObjectCollection GetCalDimensionsData(Context ctx)
        {
            return Sql.Rows(ctx, "SELECT FDIMENSIONID, FACCTSYSTEMID, FFINORGID, FACCTPOLICYID FROM T_HS_CALDIMENSIONS");
        }

        /// <summary>Every dimension of the sub-system the user may reach, with its periods and status (121 CommonFunction).</summary>
        public static List<CalDimension> GetAllMatchCalDimesion(Context ctx, string category, string formId = null, List<string> permissionItemIds = null)
        {
            return FinCommon.GetAllMatchCalDimesion(ctx, category, formId, permissionItemIds);
        }

        /// <summary>Whether all the orgs (each with its policy, same index) have closed the current period (121 CommonFunction).</summary>
        public static bool CheckOrgAllClosed(Context ctx, long acctSystemId, List<long> orgIds, List<long> policyIds)
        {
            return FinCommon.CheckOrgAllClosed(ctx, acctSystemId, orgIds, policyIds);
        }

        /// <summary>Whether a period close (HS_AccountOpenClose) of the accounting org holds a network lock now.</summary>
        public static bool CheckIsNowCheckOut(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, int year, int period)
        {
            string sql = @"SELECT COUNT(1) FROM T_BAS_NETWORKCTRLRECORDS R INNER JOIN T_BAS_NETWORKCTRLOBJECT O ON R.FNETCTRLID = O.FID
 WHERE O.FMETAOBJECTID = 'HS_AccountOpenClose' AND R.FINTERID = @OrgId";
            return Sql.Scalar<int>(ctx, sql, 0, Sql.Str("@OrgId", acctOrgId.ToString())) > 0;
        }

        // ---- years and periods ----------------------------------------------------------------------------------

        /// <summary>The sub-system's current year/period of the dimension: JSON {CurYear, CurPeriod}, null when not set (121).</summary>
        public static JSONObject GetSystemCurYearPeriod(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, string category)
        {
            return FinCommon.GetSystemCurYearPeriod(ctx, acctSystemId, acctOrgId, acctPolicyId, category);
        }

        /// <summary>The sub-system's start year/period of the dimension: JSON {StartYear, StartPeriod} (121).</summary>
        public static JSONObject GetSystemStartYearPeriod(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, string category)
        {
            return FinCommon.GetSystemStartYearPeriod(ctx, acctSystemId, acctOrgId, acctPolicyId, category);
        }

        /// <summary>The year/period of the policy's calendar holding the date (today when null): JSON {FYear, FPeriod, ...} (121).</summary>
        public static JSONObject GetYearPeriodInfoByPolicy(Context ctx, long acctPolicyId, DateTime? date)
        {
            return FinCommon.GetYearPeriodInfoByPolicy(ctx, acctPolicyId, (date ?? TimeServiceHelper.GetSystemDateTime(ctx)).Date);
        }

        /// <summary>The years of the calendar (as text, ascending); includeCurrent adds nothing new, it is the calendar's own list.</summary>
        public static List<string> GetAcctYear(Context ctx, long acctBookId, long acctCalendarId, bool onlyFuture)
        {
            return Sql.Rows(ctx, "SELECT DISTINCT FYEAR FROM T_BD_ACCOUNTPERIOD WHERE FID = @CalendarId ORDER BY FYEAR", Sql.Long("@CalendarId", acctCalendarId))
                .Select(r => Convert.ToString(r["FYEAR"])).ToList();
        }

        /// <summary>The periods of the calendar's year (as text, ascending).</summary>
        public static List<string> GetAccountPeriod(Context ctx, string year, long acctBookId, long acctCalendarId, bool onlyFuture, bool includeAdjust, bool onlyCurrent)
        {
            int y;
            int.TryParse(year, out y);
            return Sql.Rows(ctx, "SELECT FPERIOD FROM T_BD_ACCOUNTPERIOD WHERE FID = @CalendarId AND FYEAR = @Year ORDER BY FPERIOD",
                Sql.Long("@CalendarId", acctCalendarId), Sql.Int("@Year", y)).Select(r => Convert.ToString(r["FPERIOD"])).ToList();
        }

        /// <summary>For each org: the end date of the latest closed period of the sub-system (columns FOrgID, FEndDate).</summary>
        public static DynamicObjectCollection GetLastestCloseAcctDate(Context ctx, List<long> orgIds, string category)
        {
            List<SqlParam> paras = new List<SqlParam> { Sql.Str("@Category", category) };
            string sql = @"SELECT FORGID AS FOrgID, MAX(FENDDATE) AS FEndDate FROM T_AP_CLOSEPROFILE
 WHERE FCATEGORY = @Category AND FORGID IN (" + Sql.InList(orgIds, paras) + ") GROUP BY FORGID";
            return Sql.Rows(ctx, sql, paras.ToArray());
        }

        // ---- system parameters and profiles ----------------------------------------------------------------------

        /// <summary>A system parameter of the org/book (0 org = the whole data centre), or the given default.</summary>
        public static T GetParamter<T>(Context ctx, long acctBookId, string parameterObjId, string parameterName, T defaultValue)
        {
            object value = SystemParameterServiceHelper.GetParamter(ctx, 0L, acctBookId, parameterObjId, parameterName);
            if (value == null || value is DBNull || Convert.ToString(value) == string.Empty)
            {
                return defaultValue;
            }
            return (T)Convert.ChangeType(value, typeof(T));
        }

        /// <summary>A system parameter of the org (null when not set).</summary>
        public static object GetSystemParaData(Context ctx, long orgId, string parameterName, string parameterObjId, long acctBookId = 0)
        {
            return SystemParameterServiceHelper.GetParamter(ctx, orgId, acctBookId, parameterObjId, parameterName);
        }

        /// <summary>A sub-system profile value of the org (FCATEGORY/FKEY in T_BAS_SYSTEMPROFILE; empty when none).</summary>
        public static string GetParamterByCtgOrgAcct(Context ctx, string category, long acctBookId, long orgId, string key)
        {
            return Sql.Scalar<string>(ctx, @"SELECT FVALUE FROM T_BAS_SYSTEMPROFILE
 WHERE FCATEGORY = @Category AND FORGID = @OrgId AND FACCOUNTBOOKID = @BookId AND FKEY = @Key", string.Empty,
                Sql.Str("@Category", category), Sql.Long("@OrgId", orgId), Sql.Long("@BookId", acctBookId), Sql.Str("@Key", key)) ?? string.Empty;
        }

        /// <summary>The profile value for each of the orgs (columns FORGID, FVALUE).</summary>
        public static DynamicObjectCollection GetParamterByCtgOrgAcct(Context ctx, string category, long acctBookId, List<long> orgIds, string key)
        {
            List<SqlParam> paras = new List<SqlParam> { Sql.Str("@Category", category), Sql.Long("@BookId", acctBookId), Sql.Str("@Key", key) };
            return Sql.Rows(ctx, @"SELECT FORGID, FVALUE FROM T_BAS_SYSTEMPROFILE
 WHERE FCATEGORY = @Category AND FACCOUNTBOOKID = @BookId AND FKEY = @Key AND FORGID IN (" + Sql.InList(orgIds, paras) + ")", paras.ToArray());
        }

        /// <summary>Multi-org write-off: the latest of the AR and AP start dates of each org (columns FORGID, FVALUE).</summary>
        public static DynamicObjectCollection GetSystermStartDateByOrgList(Context ctx, List<long> orgIds)
        {
            List<SqlParam> paras = new List<SqlParam>();
            return Sql.Rows(ctx, @"SELECT FORGID, MAX(FVALUE) AS FVALUE FROM T_BAS_SYSTEMPROFILE
 WHERE ((FCATEGORY = 'AR' AND FKEY = 'ARStartDate') OR (FCATEGORY = 'AP' AND FKEY = 'APStartDate')) AND FORGID IN (" + Sql.InList(orgIds, paras) + @")
 GROUP BY FORGID", paras.ToArray());
        }

        /// <summary>The orgs whose sub-system has a start date (key, e.g. CNStartDate) set.</summary>
        public static List<long> GetOrgsWithStartDate(Context ctx, string category, string key, long acctBookId = 0L)
        {
            return Sql.Longs(Sql.Rows(ctx, @"SELECT FORGID FROM T_BAS_SYSTEMPROFILE
 WHERE FCATEGORY = @Category AND FKEY = @Key AND FACCOUNTBOOKID = @BookId AND FVALUE IS NOT NULL AND FVALUE <> ''",
                Sql.Str("@Category", category), Sql.Str("@Key", key), Sql.Long("@BookId", acctBookId)), "FORGID");
        }

        /// <summary>Whether any org has the sub-system's start date set.</summary>
        public static bool IsExistOrgHadBeenStartedDate(Context ctx, string category, long acctBookId, string key)
        {
            return GetOrgsWithStartDate(ctx, category, key, acctBookId).Count > 0;
        }

        /// <summary>The matching profile rows of the key (FKEY, FVALUE, FORGID).</summary>
        internal static DynamicObjectCollection GetProfile(Context ctx, string key)
        {
            return Sql.Rows(ctx, "SELECT FCATEGORY, FORGID, FKEY, FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FKEY = @Key", Sql.Str("@Key", key));
        }

        /// <summary>The application server's time.</summary>
        public static DateTime GetSystemTime(Context ctx)
        {
            return IxbeNo.FIN.App.Core.CommonFunction.GetSystemTime(ctx);
        }

        // ---- currencies and rates ---------------------------------------------------------------------------------

        /// <summary>The currency's row (FCURRENCYID, FAMOUNTDIGITS, FPRICEDIGITS, FROUNDTYPE).</summary>
        public static DynamicObjectCollection GetCurrencyData(Context ctx, long currencyId)
        {
            return Sql.Rows(ctx, "SELECT FCURRENCYID, FAMOUNTDIGITS, FPRICEDIGITS, FROUNDTYPE FROM T_BD_CURRENCY WHERE FCURRENCYID = @Id", Sql.Long("@Id", currencyId));
        }

        /// <summary>The currency's amount decimals (2 when the currency is not found).</summary>
        public static int GetCurrencyDecimal(Context ctx, long currencyId)
        {
            return Sql.Scalar<int>(ctx, "SELECT FAMOUNTDIGITS FROM T_BD_CURRENCY WHERE FCURRENCYID = @Id", 2, Sql.Long("@Id", currencyId));
        }

        /// <summary>The rate type's decimals (6 when not found).</summary>
        public static int GetExchangeRateTypeDecimal(Context ctx, long rateTypeId)
        {
            return Sql.Scalar<int>(ctx, "SELECT FDIGITS FROM T_BD_RATETYPE WHERE FRATETYPEID = @Id", 6, Sql.Long("@Id", rateTypeId));
        }

        /// <summary>The policy's (book) currency.</summary>
        public static long GetCurrencyIDByAcctPolicy(Context ctx, long acctPolicyId)
        {
            return FinCommon.GetCurrencyIDByAcctPolicy(ctx, acctPolicyId);
        }

        /// <summary>The policy's currency and rate type: JSON {FCyForID, FRateType}.</summary>
        public static JSONObject GetRateTypeAndCurrByPolicy(Context ctx, long acctPolicyId)
        {
            DynamicObjectCollection rows = Sql.Rows(ctx, "SELECT FCURRENCYID, FRATETYPEID FROM T_FA_ACCTPOLICY WHERE FACCTPOLICYID = @Id", Sql.Long("@Id", acctPolicyId));
            JSONObject result = new JSONObject();
            result.Put("FCyForID", rows.Count == 0 ? 0L : Convert.ToInt64(rows[0]["FCURRENCYID"]));
            result.Put("FRateType", rows.Count == 0 ? 0L : Convert.ToInt64(rows[0]["FRATETYPEID"]));
            return result;
        }

        /// <summary>
        /// The book currency and rate type of the business org's default policy in the default accounting system:
        /// JSON {FCyForID, FRateType}; null when the org is not accounted.
        /// </summary>
        public static JSONObject GetDefCurrencyAndExchangeTypeByBizOrgID(Context ctx, long bizOrgId, long acctSystemId = 0L)
        {
            List<CalDimension> dims = IxbeNo.FIN.App.Core.CommonFunction.GetAcctSysOrgListBySubOrgId(ctx, bizOrgId);
            CalDimension dim = acctSystemId > 0 ? dims.FirstOrDefault(d => d.AcctSystemId == acctSystemId) : dims.FirstOrDefault(d => d.IsDefSys);
            return dim == null ? null : GetRateTypeAndCurrByPolicy(ctx, dim.AcctPolicyId);
        }

        /// <summary>The rate from one currency to another of the rate type valid on the date (1 for the same currency, 0 when none).</summary>
        public static decimal GetExchangeBusRate(Context ctx, long fromCurrencyId, long toCurrencyId, long rateTypeId, DateTime date)
        {
            if (fromCurrencyId == toCurrencyId)
            {
                return 1m;
            }
            return Sql.Scalar<decimal>(ctx, @"SELECT FEXCHANGERATE FROM T_BD_RATE
 WHERE FCYFORID = @From AND FCYTOID = @To AND FRATETYPEID = @Type AND FBEGDATE <= @Date AND FENDDATE >= @Date AND FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'", 0m,
                Sql.Long("@From", fromCurrencyId), Sql.Long("@To", toCurrencyId), Sql.Long("@Type", rateTypeId), Sql.Date("@Date", date.Date));
        }

        // ---- accounts, materials, contacts ------------------------------------------------------------------------

        /// <summary>The org's default bank account for the direction and settlement category (0 when none).</summary>
        public static long GetDefBankAccount(Context ctx, long orgId, long inOrOut, long settleCategory)
        {
            return Sql.Scalar<long>(ctx, @"SELECT FBANKACNTID FROM T_CN_BANKACNT
 WHERE FUSEORGID = @OrgId AND FISDEFAULT = '1' AND FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ORDER BY FBANKACNTID", 0L,
                Sql.Long("@OrgId", orgId));
        }

        /// <summary>The org's default cash account (0 when none).</summary>
        public static long GetDefCashAccount(Context ctx, long orgId)
        {
            return Sql.Scalar<long>(ctx, @"SELECT FID FROM T_CN_CASHACCOUNT
 WHERE FUSEORGID = @OrgId AND FISDEFAULT = '1' AND FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ORDER BY FID", 0L, Sql.Long("@OrgId", orgId));
        }

        /// <summary>A column (FMASTERID or FMATERIALID) of the material of the org whose id or master id is the key.</summary>
        public static long GetMaterialByMainOrgAndKey(Context ctx, long orgId, long materialOrMasterId, string column)
        {
            bool byMaster = string.Equals(column, "FMATERIALID", StringComparison.OrdinalIgnoreCase);
            string sql = byMaster
                ? "SELECT FMATERIALID FROM T_BD_MATERIAL WHERE FMASTERID = @Id AND FUSEORGID = @OrgId"
                : "SELECT FMASTERID FROM T_BD_MATERIAL WHERE FMATERIALID = @Id";
            return Sql.Scalar<long>(ctx, sql, 0L, Sql.Long("@Id", materialOrMasterId), Sql.Long("@OrgId", orgId));
        }

        /// <summary>The master ids (as text) of the contact unit id given as text (customer, supplier or other contact).</summary>
        public static List<string> GetContractMasterIdByUserOrg(Context ctx, string contactUnitId)
        {
            long id;
            long.TryParse(contactUnitId, out id);
            return Sql.Rows(ctx, @"SELECT FMASTERID FROM T_BD_CUSTOMER WHERE FCUSTID = @Id
UNION SELECT FMASTERID FROM T_BD_SUPPLIER WHERE FSUPPLIERID = @Id", Sql.Long("@Id", id))
                .Select(r => Convert.ToString(r["FMASTERID"])).Distinct().ToList();
        }

        // ---- permissions ------------------------------------------------------------------------------------------

        /// <summary>The orgs where the user holds the permission item on the form.</summary>
        public static List<long> GetPermissionOrgIdList(Context ctx, string formId, string permissionItemId)
        {
            BusinessObject bizObject = new BusinessObject { Id = formId };
            return PermissionServiceHelper.GetPermissionOrg(ctx, bizObject, permissionItemId) ?? new List<long>();
        }

        /// <summary>As GetPermissionOrgIdList, with the orgs' names.</summary>
        public static List<OrganizationInfo> GetPermissionOrgList(Context ctx, string formId, string permissionItemId)
        {
            List<long> orgIds = GetPermissionOrgIdList(ctx, formId, permissionItemId);
            if (orgIds.Count == 0)
            {
                return new List<OrganizationInfo>();
            }
            List<SqlParam> paras = new List<SqlParam> { Sql.Int("@Lcid", ctx.UserLocale == null ? 2052 : ctx.UserLocale.LCID) };
            return Sql.Rows(ctx, @"SELECT O.FORGID, L.FNAME FROM T_ORG_ORGANIZATIONS O
  LEFT JOIN T_ORG_ORGANIZATIONS_L L ON L.FORGID = O.FORGID AND L.FLOCALEID = @Lcid
 WHERE O.FORGID IN (" + Sql.InList(orgIds, paras) + ")", paras.ToArray())
                .Select(r => new OrganizationInfo { ID = Convert.ToInt64(r["FORGID"]), Name = Convert.ToString(r["FNAME"]) }).ToList();
        }

        /// <summary>The data rules (per base-data form) of the user on the form's base-data field.</summary>
        public static List<BaseDataTempTable> GetDataRuleFilter(Context ctx, string formId, string baseDataFormId, long orgId)
        {
            List<BaseDataTempTable> tables = orgId > 0
                ? PermissionServiceHelper.GetBaseDataTempTable(ctx, formId, new List<long> { orgId })
                : PermissionServiceHelper.GetBaseDataTempTable(ctx, formId);
            return (tables ?? new List<BaseDataTempTable>()).Where(t => string.Equals(t.BaseDataFormId, baseDataFormId, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        // ---- bills and voucher links ------------------------------------------------------------------------------

        /// <summary>The finance cache entries of the bill ("formId_pk" in 077's FIN caches) are dropped.</summary>
        public static void ClearCache(Context ctx, string formId, object pkValue)
        {
            string cacheKey = formId + "_" + Convert.ToString(pkValue);
            IxbeNo.FIN.Core.FINCacheCoreManager.ClearCache(ctx, cacheKey);
            IxbeNo.FIN.Core.FINLocalCacheCoreManager.ClearCache(ctx, cacheKey);
        }

        /// <summary>The voucher-view form of the business form (FVIEWFORMID of T_BAS_BILLVOUCHERVIEW; empty when none).</summary>
        public static string GetVoucherBillViewByFormId(Context ctx, string formId)
        {
            return Sql.Scalar<string>(ctx, "SELECT FVIEWFORMID FROM T_BAS_BILLVOUCHERVIEW WHERE FFORMID = @FormId", string.Empty, Sql.Str("@FormId", formId)) ?? string.Empty;
        }

        /// <summary>The source form of the conversion rule.</summary>
        public static string GetSrcFormIDByConvertRuleID(Context ctx, string ruleId)
        {
            return Sql.Scalar<string>(ctx, "SELECT FSOURCEFORMID FROM T_META_CONVERTRULE WHERE FID = @Id", string.Empty, Sql.Str("@Id", ruleId)) ?? string.Empty;
        }

        /// <summary>For each bill id of the form: whether a voucher was generated from it (121's CommonService).</summary>
        public static Dictionary<long, bool> JudgeIsGenerateVoucher(Context ctx, string formId, IEnumerable<long> billIds)
        {
            IxbeNo.FIN.Contracts.ICommonService service = IxbeNo.FIN.Contracts.ServiceFactory.GetService<IxbeNo.FIN.Contracts.ICommonService>(ctx);
            return service.JudgeIsGenerateVoucher(ctx, formId, billIds.ToList());
        }

        /// <summary>How many match logs the source bill of the form stands in.</summary>
        public static int GetMatchLogCounts(Context ctx, string srcBillId, string sourceFormId)
        {
            long billId;
            long.TryParse(srcBillId, out billId);
            return Sql.Scalar<int>(ctx, "SELECT COUNT(DISTINCT FID) FROM T_AP_MATCHLOGENTRY WHERE FSRCBILLID = @BillId AND FSOURCEFROMID = @FormId", 0,
                Sql.Long("@BillId", billId), Sql.Str("@FormId", sourceFormId));
        }

        /// <summary>The supply-chain bills (FFORMID, FNAME) that quick input of the sub-system offers: kind 1 payables/receivables, 2 payments.</summary>
        public static DynamicObjectCollection GetSCMBills(Context ctx, string subSystem, int kind)
        {
            return Sql.Rows(ctx, @"SELECT FFORMID, FNAME FROM T_AP_QUICKINPUTBILL WHERE FSUBSYSTEM = @Sub AND FKIND = @Kind ORDER BY FSEQ",
                Sql.Str("@Sub", subSystem), Sql.Int("@Kind", kind));
        }

        /// <summary>
        /// The write-off batch rows go to a new work table (one column per column of the batch); answers the table's
        /// name in FTABLENAME, with the key and kind the caller gave.
        /// </summary>
        public static DynamicObjectCollection GetWriteOffBatchTableName(Context ctx, DataTable batch, string tableKey, string updateType, int type)
        {
            string tableName = IxbeNo.FIN.App.Core.CommonFunction.GetTempTableName(ctx);
            batch.TableName = tableName;
            List<string> columns = new List<string>();
            foreach (DataColumn column in batch.Columns)
            {
                string sqlType = column.DataType == typeof(long) || column.DataType == typeof(int) ? "BIGINT"
                    : column.DataType == typeof(decimal) || column.DataType == typeof(double) ? "DECIMAL(23,10)"
                    : column.DataType == typeof(DateTime) ? "DATETIME" : "NVARCHAR(255)";
                columns.Add(column.ColumnName + " " + sqlType);
            }
            IxbeNo.FIN.App.Core.CommonFunction.CreateTempTable(ctx, "CREATE TABLE " + tableName + " (" + string.Join(", ", columns) + ")");
            DBUtils.BulkInserts(ctx, batch);
            return Sql.Rows(ctx, "SELECT @Name AS FTABLENAME, @Key AS FTABLEKEY, @UType AS FUTYPE, @Type AS FTYPE",
                Sql.Str("@Name", tableName), Sql.Str("@Key", tableKey), Sql.Str("@UType", updateType), Sql.Int("@Type", type));
        }

        /// <summary>The list of the electronic receipts (WB_ReceiptBill) whose receipt numbers the bills carry.</summary>
        public static ListShowParameter ShowAssociatedReceiptBill(Context ctx, string checkNoKey, DynamicObjectCollection bills, string formId, List<long> billIds)
        {
            List<string> codes = new List<string>();
            foreach (DynamicObject bill in bills)
            {
                foreach (string key in new[] { checkNoKey, "FSETTLENO", "FCHECKCODE_M" })
                {
                    if (bill.DynamicObjectType.Properties.ContainsKey(key) && !string.IsNullOrWhiteSpace(Convert.ToString(bill[key])))
                    {
                        codes.AddRange(Convert.ToString(bill[key]).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries));
                    }
                }
            }
            ListShowParameter param = new ListShowParameter();
            param.FormId = "WB_ReceiptBill";
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            param.ListFilterParameter.Filter = codes.Count == 0 ? "1=2"
                : string.Format(" FRECEIPTNO IN ('{0}') OR FDETAILNO IN ('{0}') ", string.Join("','", codes.Distinct().Select(c => c.Trim().Replace("'", "''"))));
            return param;
        }

        /// <summary>The bank trade details (WB_RecBankTradeDetail) of the receipts (FDETAILNO/FRECEIPTNO) go into the list's filter.</summary>
        public static void ShowTradeDetailBill(Context ctx, DynamicObjectCollection receipts, ref ListShowParameter listShowParameter)
        {
            List<string> codes = receipts.SelectMany(r => new[] { Convert.ToString(r["FDETAILNO"]), Convert.ToString(r["FRECEIPTNO"]) })
                .Where(c => !string.IsNullOrWhiteSpace(c)).Distinct().Select(c => c.Replace("'", "''")).ToList();
            listShowParameter.ListFilterParameter.Filter = codes.Count == 0 ? "1=2"
                : string.Format(" FSETTLENO IN ('{0}') OR FKDRETFLAG IN ('{0}') OR FRECEIPTNO IN ('{0}') ", string.Join("','", codes));
        }
    }
}
