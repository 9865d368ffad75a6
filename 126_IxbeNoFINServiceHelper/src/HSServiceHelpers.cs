// IxbeNo.FIN.ServiceHelper: the members that the stock-costing plug-ins (053) call on the common helpers. Where 121
// (IxbeNo.FIN.App.Core.CommonFunction) holds the logic it is called; the rest reads the costing tables
// (T_HS_OUTACCTG, T_HS_OUTINSTOCKSEQ, T_HS_CALDIMENSIONS), the sub-system profiles (T_BAS_SYSTEMPROFILE, keys named
// where no caller names them), the close profiles and the form enums; the costing engine itself refuses (AppServer).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.Core.Parameters;
using FinFunc = IxbeNo.FIN.App.Core.CommonFunction;

namespace IxbeNo.FIN.ServiceHelper
{
    public static partial class CommonServiceHelper
    {
        // ---- dimensions, books, policies (121) ---------------------------------------------------------------

        public static long GetDimensionIDByAcctPolicy(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            return FinFunc.GetDimensionIDByAcctPolicy(ctx, acctSystemId, acctOrgId, acctPolicyId);
        }

        public static long GetAcctgID(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, int year, int period)
        {
            return FinFunc.GetAcctgID(ctx, acctSystemId, acctOrgId, acctPolicyId, year, period);
        }

        public static DynamicObjectCollection GetAcctBookData(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            return FinFunc.GetAcctBookData(ctx, acctSystemId, acctOrgId, acctPolicyId);
        }

        public static bool IsDetailCostByAcctPolicy(Context ctx, long acctPolicyId)
        {
            return FinFunc.IsDetailCostByAcctPolicy(ctx, acctPolicyId);
        }

        /// <summary>Whether the policy costs by expense item (the same setting as detail costing).</summary>
        public static bool GetIsCalByExpenItem(Context ctx, long acctPolicyId)
        {
            return FinFunc.IsDetailCostByAcctPolicy(ctx, acctPolicyId);
        }

        public static bool IsBaseDataShare(Context ctx, string formId)
        {
            return FinFunc.IsBaseDataShare(ctx, formId);
        }

        public static DynamicObjectCollection GetDefaultAccountPolicyIds(Context ctx, long acctSystemId, string acctOrgIds)
        {
            return FinFunc.GetDefaultAccountPolicyIds(ctx, acctSystemId, acctOrgIds);
        }

        public static string GetSystemProfile(Context ctx, long orgId, string category, string key, string defaultValue)
        {
            return FinFunc.GetSystemProfile(ctx, orgId, category, key, defaultValue);
        }

        /// <summary>Start and end of the policy's period: JSON {startDate, endDate} (121).</summary>
        public static JSONObject GetPeriodDate(Context ctx, long acctPolicyId, int year, int period)
        {
            return FinFunc.GetPeriodDate(ctx, acctPolicyId, year, period);
        }

        /// <summary>Start and end of the period of the accounting org's default policy in the system (left unchanged when none).</summary>
        public static void GetPeriodDate(Context ctx, long acctSystemId, long acctOrgId, int year, int period, ref DateTime beginDate, ref DateTime endDate)
        {
            long policyId = GetDefaultAccountPolicyID(ctx, acctOrgId, acctSystemId);
            Tuple<DateTime, DateTime> dates = FinFunc.GetPeriodDateByAcctPolicy(ctx, policyId, year, period);
            if (dates.Item1 != DateTime.MinValue)
            {
                beginDate = dates.Item1;
                endDate = dates.Item2;
            }
        }

        /// <summary>Start and end of the policy's period (nulls when the calendar has no such period).</summary>
        public static Tuple<DateTime?, DateTime?> GetPeriodDateByAcctPolicy(Context ctx, long acctPolicyId, int year, int period)
        {
            Tuple<DateTime, DateTime> dates = FinFunc.GetPeriodDateByAcctPolicy(ctx, acctPolicyId, year, period);
            return dates.Item1 == DateTime.MinValue ? new Tuple<DateTime?, DateTime?>(null, null) : new Tuple<DateTime?, DateTime?>(dates.Item1, dates.Item2);
        }

        /// <summary>The first day of the policy's period (DateTime.MinValue when none).</summary>
        public static DateTime GetDateByPeriod(Context ctx, long acctPolicyId, int year, int period)
        {
            return FinFunc.GetPeriodDateByAcctPolicy(ctx, acctPolicyId, year, period).Item1;
        }

        /// <summary>The year/period the parameters ask for: the sub-system's current one of the dimension (WhichWay 1), else the given one; with its dates.</summary>
        public static YearPeriod GetYearPeriodInfo(Context ctx, YearPeriodParameters para)
        {
            YearPeriod result = new YearPeriod { Year = para.Year, Period = para.Period };
            Tuple<int, int> current = FinFunc.GetSystemCurrYearPeriod(ctx, para.AcctgSysId, para.AcctgOrgId, para.AcctPolicyId, string.IsNullOrEmpty(para.SystemKey) ? "HS" : para.SystemKey);
            if (para.WhichWay == 1 || result.Year == 0)
            {
                result.Year = current.Item1;
                result.Period = current.Item2;
            }
            JSONObject start = FinFunc.GetSystemStartYearPeriod(ctx, para.AcctgSysId, para.AcctgOrgId, para.AcctPolicyId, string.IsNullOrEmpty(para.SystemKey) ? "HS" : para.SystemKey);
            if (start != null)
            {
                result.StartYear = start.GetInt("StartYear");
                result.StartPeriod = start.GetInt("StartPeriod");
            }
            Tuple<DateTime, DateTime> dates = FinFunc.GetPeriodDateByAcctPolicy(ctx, para.AcctPolicyId, result.Year, result.Period);
            result.StartDate = dates.Item1;
            result.EndDate = dates.Item2;
            result.IsEndInitial = IsEndInit(ctx, para.AcctgOrgId, para.AcctgSysId, para.AcctPolicyId, string.IsNullOrEmpty(para.SystemKey) ? "HS" : para.SystemKey);
            return result;
        }

        /// <summary>Policies of the org in any accounting system.</summary>
        public static long[] GetAllPolicyByOrg(Context ctx, long orgId)
        {
            return Sql.Longs(Sql.Rows(ctx, @"SELECT EP.FACCTPOLICYID FROM T_ORG_ACCTSYSENTRY T1 INNER JOIN T_ORG_ACCTSYSENTRYPOLICY EP ON EP.FENTRYID = T1.FENTRYID
 WHERE T1.FMAINORGID = @OrgId", Sql.Long("@OrgId", orgId)), "FACCTPOLICYID").ToArray();
        }

        /// <summary>Every business org accounted in the system (accounting orgs and their sub orgs).</summary>
        public static List<long> GetBusinessOrgIdsByAcctSysId(Context ctx, long acctSystemId)
        {
            return Sql.Longs(Sql.Rows(ctx, @"SELECT T1.FMAINORGID AS FORGID FROM T_ORG_ACCTSYSENTRY T1 WHERE T1.FACCTSYSTEMID = @SysId
UNION SELECT T3.FSUBORGID AS FORGID FROM T_ORG_ACCTSYSENTRY T1 INNER JOIN T_ORG_ACCTSYSDETAIL T3 ON T1.FENTRYID = T3.FENTRYID WHERE T1.FACCTSYSTEMID = @SysId",
                Sql.Long("@SysId", acctSystemId)), "FORGID");
        }

        /// <summary>The business orgs under the accounting orgs (any system) on which the user holds the permission item of the form.</summary>
        public static List<long> GetSettleOrgIdListByFinOrgIds(Context ctx, List<long> acctOrgIds, string formId, string permissionItemId)
        {
            List<SqlParam> paras = new List<SqlParam>();
            string inList = Sql.InList(acctOrgIds, paras);
            List<long> orgs = Sql.Longs(Sql.Rows(ctx, "SELECT T1.FMAINORGID AS FORGID FROM T_ORG_ACCTSYSENTRY T1 WHERE T1.FMAINORGID IN (" + inList + @")
UNION SELECT T3.FSUBORGID AS FORGID FROM T_ORG_ACCTSYSENTRY T1 INNER JOIN T_ORG_ACCTSYSDETAIL T3 ON T1.FENTRYID = T3.FENTRYID WHERE T1.FMAINORGID IN (" + inList + ")",
                paras.ToArray()), "FORGID");
            if (string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(permissionItemId))
            {
                return orgs;
            }
            HashSet<long> permitted = new HashSet<long>(GetPermissionOrgIdList(ctx, formId, permissionItemId));
            return orgs.Where(permitted.Contains).ToList();
        }

        /// <summary>Whether the accounting system is the default (main) one.</summary>
        public static bool IsMainAcctSystem(Context ctx, long acctSystemId)
        {
            return Sql.Scalar<string>(ctx, "SELECT FISDEFAULT FROM T_ORG_ACCOUNTSYSTEM WHERE FACCTSYSTEMID = @SysId", "0", Sql.Long("@SysId", acctSystemId)) == "1";
        }

        // ---- sub-system profiles -----------------------------------------------------------------------------

        /// <summary>A profile value of the dimension (0 = any for the ids), or empty.</summary>
        public static string GetSysProfileKeyValue(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, string category, string key)
        {
            return GetHSSystemProfile(ctx, category, key, acctSystemId, acctOrgId, acctPolicyId, string.Empty);
        }

        /// <summary>A profile value of the dimension (0 = any for the ids), or the default.</summary>
        public static string GetHSSystemProfile(Context ctx, string category, string key, long acctSystemId, long acctOrgId, long acctPolicyId, string defaultValue)
        {
            string sql = "SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = @Category AND FKEY = @Key"
                + (acctSystemId > 0 ? " AND FACCTSYSTEMID = @SysId" : string.Empty)
                + (acctOrgId > 0 ? " AND FORGID = @OrgId" : string.Empty)
                + (acctPolicyId > 0 ? " AND FACCTPOLICYID = @PolicyId" : string.Empty);
            string value = Sql.Scalar<string>(ctx, sql, null, Sql.Str("@Category", category), Sql.Str("@Key", key),
                Sql.Long("@SysId", acctSystemId), Sql.Long("@OrgId", acctOrgId), Sql.Long("@PolicyId", acctPolicyId));
            return value ?? defaultValue;
        }

        /// <summary>A data-centre-wide profile value (org, system, policy 0) is written.</summary>
        private static void SetProfile(Context ctx, string category, string key, string value)
        {
            DBUtils.Execute(ctx, "DELETE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = @Category AND FKEY = @Key AND FORGID = 0 AND FACCTSYSTEMID = 0 AND FACCTPOLICYID = 0",
                Sql.Str("@Category", category), Sql.Str("@Key", key));
            DBUtils.Execute(ctx, @"INSERT INTO T_BAS_SYSTEMPROFILE (FCATEGORY, FORGID, FACCOUNTBOOKID, FKEY, FVALUE, FACCTPOLICYID, FACCTSYSTEMID)
 VALUES (@Category, 0, 0, @Key, @Value, 0, 0)", Sql.Str("@Category", category), Sql.Str("@Key", key), Sql.Str("@Value", value));
        }

        public static bool IsEndInit(Context ctx, long acctOrgId, long acctSystemId, long acctPolicyId, string category)
        {
            return GetHSSystemProfile(ctx, category, "IsEndInitial", acctSystemId, acctOrgId, acctPolicyId, "0") == "1";
        }

        /// <summary>Whether the accounting org has ended the sub-system's initialisation under its default policy in the default system.</summary>
        public static bool IsEndInit(Context ctx, string category, long acctOrgId)
        {
            long acctSystemId = GetDefaultAccountSystemID(ctx);
            return IsEndInit(ctx, acctOrgId, acctSystemId, GetDefaultAccountPolicyID(ctx, acctOrgId, acctSystemId), category);
        }

        /// <summary>The amount decimals of the currency, its price decimals in priceDecimal (121).</summary>
        public static int GetCurrencyDecimal(Context ctx, long currencyId, ref int priceDecimal)
        {
            int price;
            int amount = FinFunc.GetCurrencyDecimal(ctx, currencyId, out price);
            priceDecimal = price;
            return amount;
        }

        /// <summary>The years (as text) of the policy's calendar from the sub-system's start year on (all of them when not started).</summary>
        public static List<string> GetAcctYear(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, bool fromStart, string category)
        {
            JSONObject start = FinFunc.GetSystemStartYearPeriod(ctx, acctSystemId, acctOrgId, acctPolicyId, category);
            int startYear = fromStart && start != null ? start.GetInt("StartYear") : 0;
            return Sql.Rows(ctx, @"SELECT DISTINCT P.FYEAR FROM T_FA_ACCTPOLICY PL INNER JOIN T_BD_ACCOUNTPERIOD P ON P.FID = PL.FACCTCALENDARID
 WHERE PL.FACCTPOLICYID = @PolicyId AND P.FYEAR >= @StartYear ORDER BY P.FYEAR", Sql.Long("@PolicyId", acctPolicyId), Sql.Int("@StartYear", startYear))
                .Select(r => Convert.ToString(r["FYEAR"])).ToList();
        }

        /// <summary>The periods (as text) of the policy's calendar year; in the start year, from the start period on.</summary>
        public static List<string> GetAccountPeriod(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, int year, bool fromStart, string category)
        {
            JSONObject start = FinFunc.GetSystemStartYearPeriod(ctx, acctSystemId, acctOrgId, acctPolicyId, category);
            int startPeriod = fromStart && start != null && start.GetInt("StartYear") == year ? start.GetInt("StartPeriod") : 0;
            return Sql.Rows(ctx, @"SELECT P.FPERIOD FROM T_FA_ACCTPOLICY PL INNER JOIN T_BD_ACCOUNTPERIOD P ON P.FID = PL.FACCTCALENDARID
 WHERE PL.FACCTPOLICYID = @PolicyId AND P.FYEAR = @Year AND P.FPERIOD >= @StartPeriod ORDER BY P.FPERIOD",
                Sql.Long("@PolicyId", acctPolicyId), Sql.Int("@Year", year), Sql.Int("@StartPeriod", startPeriod)).Select(r => Convert.ToString(r["FPERIOD"])).ToList();
        }

        public static bool IsSystemEnabled(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, string category)
        {
            string startYear = GetHSSystemProfile(ctx, category, "StartYear", acctSystemId, acctOrgId, acctPolicyId, "0");
            return !string.IsNullOrWhiteSpace(startYear) && startYear != "0";
        }

        /// <summary>The costing reports' material filter mode (HS profile ReportFilterMaterialMode; "0" when not set — chosen key).</summary>
        public static string GetReportFilterMatieralMode(Context ctx)
        {
            return GetHSSystemProfile(ctx, "HS", "ReportFilterMaterialMode", 0L, 0L, 0L, "0");
        }

        /// <summary>The default material-cost expense item (HS profile DefaultMaterialExpenseID; 0 when not set — chosen key).</summary>
        public static long GetDefaultMaterialExpenseID(Context ctx)
        {
            long id;
            return long.TryParse(GetHSSystemProfile(ctx, "HS", "DefaultMaterialExpenseID", 0L, 0L, 0L, "0"), out id) ? id : 0L;
        }

        /// <summary>The default processing-fee expense item (HS profile DefaultProcessExpenseID; 0 when not set — chosen key).</summary>
        public static long GetDefaultProcessExpenseID(Context ctx)
        {
            long id;
            return long.TryParse(GetHSSystemProfile(ctx, "HS", "DefaultProcessExpenseID", 0L, 0L, 0L, "0"), out id) ? id : 0L;
        }

        /// <summary>Whether costing tables are split per accounting run (121's CostTableUtil).</summary>
        public static bool EnableSplitTable(Context ctx)
        {
            return IxbeNo.FIN.App.Core.CostTableUtil.EnableSplitTable(ctx);
        }

        /// <summary>How many costing tasks of the queue run at once (HS profile CALTASKCOUNT).</summary>
        public static void SetCalTaskCount(Context ctx, int count)
        {
            SetProfile(ctx, "HS", "CALTASKCOUNT", count.ToString());
        }

        /// <summary>The costing queue is paused or resumed (HS profile QueueCalTaskPause, read back by GetHSSystemProfile).</summary>
        public static void UpdateQueueCalTaskStatus(Context ctx, bool pause)
        {
            SetProfile(ctx, "HS", "QueueCalTaskPause", pause ? "1" : "0");
        }

        // ---- closing, running, vouchers -------------------------------------------------------------------------

        /// <summary>For each org (comma-separated ids; empty for all): the last close date of the sub-system (columns FORGID, FCLOSEDATE).</summary>
        public static DataTable GetOrgAcctLastCloseDate(Context ctx, string orgIds, string category)
        {
            List<SqlParam> paras = new List<SqlParam> { Sql.Str("@Category", category) };
            List<long> ids = (orgIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(o => Convert.ToInt64(o.Trim())).ToList();
            string sql = "SELECT FORGID, MAX(FCLOSEDATE) AS FCLOSEDATE FROM T_STK_CLOSEPROFILE WHERE FCATEGORY = @Category"
                + (ids.Count > 0 ? " AND FORGID IN (" + Sql.InList(ids, paras) + ")" : string.Empty) + " GROUP BY FORGID";
            DataSet set = DBUtils.ExecuteDataSet(ctx, sql, paras);
            return set.Tables.Count > 0 ? set.Tables[0] : new DataTable();
        }

        /// <summary>The out-stock accounting runs going on now, with the names of their dimension.</summary>
        public static DynamicObjectCollection GetIsNowAccountingData(Context ctx)
        {
            int lcid = ctx.UserLocale == null ? 2052 : ctx.UserLocale.LCID;
            return Sql.Rows(ctx, @"SELECT A.FID, A.FACCTGSTARTDATE, D.FACCTSYSTEMID, D.FFINORGID, D.FACCTPOLICYID,
       SL.FNAME AS FACCTSYSNAME, OL.FNAME AS FORGNAME, PL.FNAME AS FACCTPLICYNAME
  FROM T_HS_OUTACCTG A
  INNER JOIN T_HS_CALDIMENSIONS D ON D.FDIMENSIONID = A.FDIMENSIONID
  LEFT JOIN T_ORG_ACCOUNTSYSTEM_L SL ON SL.FACCTSYSTEMID = D.FACCTSYSTEMID AND SL.FLOCALEID = @Lcid
  LEFT JOIN T_ORG_ORGANIZATIONS_L OL ON OL.FORGID = D.FFINORGID AND OL.FLOCALEID = @Lcid
  LEFT JOIN T_FA_ACCTPOLICY_L PL ON PL.FACCTPOLICYID = D.FACCTPOLICYID AND PL.FLOCALEID = @Lcid
 WHERE A.FISACCTGING = '1'", Sql.Int("@Lcid", lcid));
        }

        /// <summary>The platform's schedules meeting the caller's condition (T_BAS_SCHEDULEINFO).</summary>
        public static DynamicObjectCollection GetScheduleInfo(Context ctx, string where)
        {
            return GetScheduleInfo(ctx, where, "*");
        }

        /// <summary>The listed columns (comma-separated names) of the schedules meeting the caller's condition.</summary>
        public static DynamicObjectCollection GetScheduleInfo(Context ctx, string where, string fields)
        {
            if (fields != "*" && fields.Any(c => !(char.IsLetterOrDigit(c) || c == ',' || c == '_' || c == ' ')))
            {
                throw new ArgumentException("fields");
            }
            return Sql.Rows(ctx, "SELECT " + fields + " FROM T_BAS_SCHEDULEINFO" + (string.IsNullOrWhiteSpace(where) ? string.Empty : " WHERE " + where));
        }

        /// <summary>For each bill id of the form: whether a business voucher of one of the books was made from it.</summary>
        public static Dictionary<long, bool> CheckBizBillHasVoucher(Context ctx, string formId, IEnumerable<long> billIds, List<long> bookIds)
        {
            Dictionary<long, bool> result = (billIds ?? new List<long>()).Distinct().ToDictionary(id => id, id => false);
            if (result.Count == 0)
            {
                return result;
            }
            List<SqlParam> paras = new List<SqlParam> { Sql.Str("@FormId", formId) };
            string sql = "SELECT DISTINCT E.FSOURCEBILLID FROM T_BAS_BIZVOUCHERENTRY E INNER JOIN T_BAS_BIZVOUCHER V ON V.FID = E.FID"
                + " WHERE E.FSOURCEBILLKEY = @FormId AND E.FSOURCEBILLID IN (" + Sql.InList(result.Keys, paras, "@b") + ")"
                + (bookIds != null && bookIds.Count > 0 ? " AND V.FACCOUNTBOOKID IN (" + Sql.InList(bookIds, paras, "@k") + ")" : string.Empty);
            foreach (DynamicObject row in Sql.Rows(ctx, sql, paras.ToArray()))
            {
                result[Convert.ToInt64(row["FSOURCEBILLID"])] = true;
            }
            return result;
        }

        /// <summary>The out-stock accounting run of the id.</summary>
        public static Hs_OutAcctgTable GetOutAcctgTable(Context ctx, long acctgId)
        {
            return ClrTable.Select<Hs_OutAcctgTable>(ctx, "FID = @Id", Sql.Long("@Id", acctgId)).FirstOrDefault();
        }

        /// <summary>The rate between the currencies valid on the date, with the rate type's decimals.</summary>
        public static KeyValuePair<decimal, int> GetExchangeBusRateAndDecimal(Context ctx, long fromCurrencyId, long toCurrencyId, long rateTypeId, DateTime date, DateTime bizDate)
        {
            return new KeyValuePair<decimal, int>(GetExchangeBusRate(ctx, fromCurrencyId, toCurrencyId, rateTypeId, date), GetExchangeRateTypeDecimal(ctx, rateTypeId));
        }

        // ---- form enums -----------------------------------------------------------------------------------------

        /// <summary>The items of the form enum: value -> caption in the user's language.</summary>
        public static Dictionary<string, string> GetEnumDic(Context ctx, string enumId)
        {
            int lcid = ctx.UserLocale == null ? 2052 : ctx.UserLocale.LCID;
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (DynamicObject row in Sql.Rows(ctx, @"SELECT E.FVALUE, L.FCAPTION FROM T_META_FORMENUMITEM E
  LEFT JOIN T_META_FORMENUMITEM_L L ON L.FENUMID = E.FENUMID AND L.FLOCALEID = @Lcid
 WHERE E.FID = @EnumId ORDER BY E.FSEQ", Sql.Int("@Lcid", lcid), Sql.Str("@EnumId", enumId)))
            {
                result[Convert.ToString(row["FVALUE"])] = Convert.ToString(row["FCAPTION"]);
            }
            return result;
        }

        /// <summary>The listed items of the form enum are marked invalid (or valid again).</summary>
        public static void SetEnumItemInvalid(Context ctx, string enumId, List<string> values, bool invalid)
        {
            foreach (string value in values ?? new List<string>())
            {
                DBUtils.Execute(ctx, "UPDATE T_META_FORMENUMITEM SET FINVALID = @Invalid WHERE FID = @EnumId AND FVALUE = @Value",
                    Sql.Str("@Invalid", invalid ? "1" : "0"), Sql.Str("@EnumId", enumId), Sql.Str("@Value", value));
            }
        }
    }

    public static partial class AcctgStencilServiceHelper
    {
        private static Hs_OutAcctgTable RunOf(Context ctx, long dimensionId, int year, int period)
        {
            return ClrTable.Select<Hs_OutAcctgTable>(ctx, "FDIMENSIONID = @DimId AND FYEAR = @Year AND FPERIOD = @Period",
                Sql.Long("@DimId", dimensionId), Sql.Int("@Year", year), Sql.Int("@Period", period)).FirstOrDefault();
        }

        /// <summary>Whether an out-stock accounting run of the dimension's period is going on now (its FISACCTGING flag).</summary>
        public static bool CheckIsNowAcctgingForBillForm(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, int year, int period, string formId)
        {
            long dimensionId = FinFunc.GetDimensionIDByAcctPolicy(ctx, acctSystemId, acctOrgId, acctPolicyId);
            return Sql.Scalar<string>(ctx, "SELECT FISACCTGING FROM T_HS_OUTACCTG WHERE FDIMENSIONID = @DimId AND FYEAR = @Year AND FPERIOD = @Period", "0",
                Sql.Long("@DimId", dimensionId), Sql.Int("@Year", year), Sql.Int("@Period", period)) == "1";
        }

        /// <summary>The run of the parameters' dimension and period (null when none).</summary>
        public static Hs_OutAcctgTable GetOutAcctgTable(Context ctx, OutStockAcctgParameters para)
        {
            return RunOf(ctx, para.DimensionId, para.YearPeriodInfo.Year, para.YearPeriodInfo.Period);
        }

        /// <summary>Whether the last run of the parameters' dimension and period ended with a serious error.</summary>
        public static bool SeriousErr(Context ctx, OutStockAcctgParameters para)
        {
            return Sql.Scalar<string>(ctx, "SELECT FISSERIOUSERR FROM T_HS_OUTACCTG WHERE FDIMENSIONID = @DimId AND FYEAR = @Year AND FPERIOD = @Period", "0",
                Sql.Long("@DimId", para.DimensionId), Sql.Int("@Year", para.YearPeriodInfo.Year), Sql.Int("@Period", para.YearPeriodInfo.Period)) == "1";
        }

        public static string OutStockAcctg(Context ctx, OutStockAcctgParameters para)
        {
            throw AppServer.Missing("OutStockAcctgService.OutStockAcctg");
        }

        public static DynamicObjectCollection GetCalProgressEntity(Context ctx, List<OutStockAcctgParameters> parameters = null)
        {
            throw AppServer.Missing("OutStockAcctgService.GetCalProgressEntity");
        }
    }

    public static partial class OutInStockIndexServiceHelper
    {
        /// <summary>The accounting index rows (T_HS_OUTINSTOCKSEQ with its run) of the system and org meeting the caller's filter.</summary>
        public static DynamicObjectCollection GetOutInStockIndexData(Context ctx, long acctSystemId, long acctOrgId, string filter)
        {
            return Sql.Rows(ctx, @"SELECT S.*, A.FYEAR, A.FPERIOD, A.FDIMENSIONID FROM T_HS_OUTINSTOCKSEQ S INNER JOIN T_HS_OUTACCTG A ON S.FACCTGID = A.FID
 WHERE A.FACCTGSYSTEMID = @SysId AND A.FACCTGORGID = @OrgId" + (string.IsNullOrWhiteSpace(filter) ? string.Empty : " AND (" + filter + ")"),
                Sql.Long("@SysId", acctSystemId), Sql.Long("@OrgId", acctOrgId));
        }
    }

    public static partial class NetControlServiceHelper
    {
        /// <summary>As GetMutexFormNetCtlResult, with the caller's run-time description of the lock.</summary>
        public static NetworkCtrlResult GetMutexFormNetCtlResult(Context ctx, FormMetadata form, List<FormMetadata> mutexForms, NetWorkRunTimeParam runTimeParam)
        {
            return MutexForm(ctx, form, mutexForms, runTimeParam ?? new NetWorkRunTimeParam());
        }

        /// <summary>The network control of the id is started for the object (interId).</summary>
        public static NetworkCtrlResult GetNetworkCtrlResult(Context ctx, string netCtrlId, string interId, NetworkCtrlType type)
        {
            NetworkCtrlObject ctrl = NetworkCtrlServiceHelper.GetNetCtrl(ctx, netCtrlId);
            if (ctrl == null)
            {
                return new NetworkCtrlResult { StartSuccess = true, InterID = interId };
            }
            return NetworkCtrlServiceHelper.BeginNetCtrl(ctx, ctrl, new NetWorkRunTimeParam { InterID = interId });
        }
    }
}
