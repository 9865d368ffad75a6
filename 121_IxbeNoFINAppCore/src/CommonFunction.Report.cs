// Part 121: members of IxbeNo.FIN.App.Core.CommonFunction that the stock/cost reports of 052 (and
// 051) call. Written from the callers over the platform tables the other parts read:
// T_FA_ACCTPOLICY + T_BD_ACCOUNTPERIOD (calendar), T_BAS_SYSTEMPROFILE (sub-system profile per system/org/policy),
// T_HS_OUTACCTG (costing periods), T_HS_CALDIMENSIONS (costing dimensions), T_BD_ACCOUNTBOOK, T_BD_CURRENCY(_L),
// T_ORG_ACCTSYSENTRY/DETAIL, T_BD_MATERIAL/_MATERIALBASE, T_BD_FLEXSITEMDETAILV / T_BD_FLEXVALUESDETAIL (flex values).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.App.Core
{
    public static partial class CommonFunction
    {
        private static DynamicObjectCollection Rows(Context ctx, string sql, params SqlParam[] paras)
        {
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, paras);
        }

        private static SqlParam LongParam(string name, long value)
        {
            return new SqlParam(name, KDDbType.Int64, value);
        }

        // ---- work tables --------------------------------------------------------------------------------------------

        /// <summary>A new index name for a work table (each call a new one: callers create several indexes on one table).</summary>
        public static string GetTempTableIndexName(string tableName)
        {
            return "IDX_" + Guid.NewGuid().ToString("N").Substring(0, 24).ToUpperInvariant();
        }

        /// <summary>Drops the work table when it exists (at once; the flag asks for that and is the only way here).</summary>
        public static void DropTempTable(Context ctx, string tableName, bool isImmediate)
        {
            if (!string.IsNullOrWhiteSpace(tableName) && DBUtils.IsExistTable(ctx, tableName))
            {
                DBUtils.Execute(ctx, "DROP TABLE " + tableName);
            }
        }

        /// <summary>Refreshes the database's statistics of the work table after a large fill.</summary>
        public static void GetAnalyzeTableStat(Context ctx, string tableName)
        {
            switch (ctx.DatabaseType)
            {
                case DatabaseType.MS_SQL_Server:
                    DBUtils.Execute(ctx, "UPDATE STATISTICS " + tableName);
                    break;
                case DatabaseType.Oracle:
                    DBUtils.Execute(ctx, string.Format("BEGIN DBMS_STATS.GATHER_TABLE_STATS(USER, '{0}'); END;", tableName.ToUpperInvariant()));
                    break;
                default:
                    DBUtils.Execute(ctx, "ANALYZE " + tableName);
                    break;
            }
        }

        /// <summary>The statement end that SQL Server's MERGE requires (";"); other databases need none.</summary>
        public static string GetCharForMergeInto(Context ctx)
        {
            return ctx.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : string.Empty;
        }

        /// <summary>SQL Server's product version ("11.0.2100.60"); empty on other databases.</summary>
        public static string GetMSSQLProductVersion(Context ctx)
        {
            if (ctx.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                return string.Empty;
            }
            return Convert.ToString(DBUtils.ExecuteScalar<object>(ctx, "SELECT SERVERPROPERTY('ProductVersion')", null));
        }

        /// <summary>The report is built without the query context (its data comes from the report's own temp table).</summary>
        public static void SetReportPropertyDisableQueryContext(Context ctx, ReportProperty reportProperty)
        {
            if (reportProperty != null)
            {
                reportProperty.DisabledQueryContext = true;
            }
        }

        // ---- flex values (auxiliary properties, stock locations) ------------------------------------------------------

        /// <summary>
        /// Fills nameField of the work table with the display text of the flex value in idField: the values of the flex
        /// value's items (T_BD_FLEXSITEMDETAILV for auxiliary properties, T_BD_FLEXVALUESDETAIL for stock locations, as
        /// the parameters' FromId names), in column order, joined by "/".
        /// </summary>
        public static void GetFlexShowName(Context ctx, FlexParameters parameters, string tableName, string idField, string nameField)
        {
            string flexTable = "T_" + parameters.FromId;
            if (!DBUtils.IsExistTable(ctx, flexTable))
            {
                return;
            }
            List<long> ids = new List<long>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, string.Format("SELECT DISTINCT {0} FROM {1} WHERE {0} <> 0", idField, tableName)))
            {
                while (reader.Read())
                {
                    if (reader[0] != DBNull.Value)
                    {
                        ids.Add(Convert.ToInt64(reader[0]));
                    }
                }
            }
            foreach (long id in ids)
            {
                DataTable values = DBUtils.ExecuteDataSet(ctx, string.Format("SELECT * FROM {0} WHERE FID = @FID", flexTable), new List<SqlParam> { LongParam("@FID", id) }).Tables[0];
                if (values.Rows.Count == 0)
                {
                    continue;
                }
                List<string> parts = new List<string>();
                foreach (DataColumn column in values.Columns)
                {
                    if (string.Equals(column.ColumnName, "FID", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    string text = Convert.ToString(values.Rows[0][column]).Trim();
                    if (text.Length > 0 && text != "0")
                    {
                        parts.Add(text);
                    }
                }
                DBUtils.Execute(ctx, string.Format("UPDATE {0} SET {1} = @Name WHERE {2} = @FID", tableName, nameField, idField),
                    new List<SqlParam> { new SqlParam("@Name", KDDbType.String, string.Join("/", parts)), LongParam("@FID", id) });
            }
        }

        /// <summary>Auxiliary property display text (see GetFlexShowName).</summary>
        public static void GetAuxPropShowValue(Context ctx, FlexParameters parameters, string tableName, string idField, string nameField)
        {
            GetFlexShowName(ctx, parameters, tableName, idField, nameField);
        }

        /// <summary>As GetAuxPropShowValue; the values are read once per distinct id (the cache of this implementation).</summary>
        public static void GetAuxPropShowValueUseCache(Context ctx, FlexParameters parameters, string tableName, string idField, string nameField)
        {
            GetFlexShowName(ctx, parameters, tableName, idField, nameField);
        }

        // ---- materials ----------------------------------------------------------------------------------------------

        /// <summary>
        /// " LEFT JOIN (…) newAlias ON …": the material attributes (FCATEGORYID and the given fields of T_BD_MATERIALBASE)
        /// of the accounting org's own material for the material aliased matAlias (a T_BD_MATERIAL alias), matched by master id.
        /// </summary>
        public static string GetMatertypeSqlByAcctgOrgId(Context ctx, long acctOrgId, string matAlias, string newAlias, List<string> fields = null)
        {
            List<string> columns = new List<string> { "FCATEGORYID" };
            columns.AddRange((fields ?? new List<string>()).Where(f => !string.Equals(f, "FCATEGORYID", StringComparison.OrdinalIgnoreCase)));
            return string.Format(" LEFT JOIN (SELECT M.FMASTERID, {0} FROM T_BD_MATERIAL M INNER JOIN T_BD_MATERIALBASE MB ON MB.FMATERIALID = M.FMATERIALID WHERE M.FUSEORGID = {1}) {2} ON {2}.FMASTERID = {3}.FMASTERID ",
                string.Join(", ", columns.Select(c => "MB." + c)), acctOrgId, newAlias, matAlias);
        }

        /// <summary>
        /// The condition keeping stock-kept materials: ERP classes other than feature (4), virtual (5), service (6),
        /// configuration (9), expense (11), model (12) and product series (13) (048's Enu_MtrlErpClsID).
        /// </summary>
        public static string GetMaterialPropertyFilter(string alias, string field)
        {
            return string.Format(" {0}.{1} NOT IN ('4','5','6','9','11','12','13') ", alias, field);
        }

        /// <summary>Whether the base data form is shared between organisations (its strategy type is Share).</summary>
        public static bool IsBaseDataShare(Context ctx, string formId)
        {
            FormMetadata metadata = ServiceHelper.GetService<IMetaDataService>().Load(ctx, formId, true) as FormMetadata;
            return metadata != null && metadata.BusinessInfo.GetForm().StrategyType == (int)Enu_BaseDataStrategyType.Share;
        }

        // ---- currencies ---------------------------------------------------------------------------------------------

        /// <summary>The policy's (book) currency (0 when not found).</summary>
        public static long GetCurrencyIDByAcctPolicy(Context ctx, long acctPolicyId)
        {
            return DBUtils.ExecuteScalar<long>(ctx, "SELECT FCURRENCYID FROM T_FA_ACCTPOLICY WHERE FACCTPOLICYID = @Id", 0L, LongParam("@Id", acctPolicyId));
        }

        /// <summary>The currency's amount decimals, its price decimals in priceDigit (2 and 6 when the currency is not found).</summary>
        public static int GetCurrencyDecimal(Context ctx, long currencyId, out int priceDigit)
        {
            DynamicObjectCollection rows = Rows(ctx, "SELECT FAMOUNTDIGITS, FPRICEDIGITS FROM T_BD_CURRENCY WHERE FCURRENCYID = @Id", LongParam("@Id", currencyId));
            if (rows.Count == 0)
            {
                priceDigit = 6;
                return 2;
            }
            priceDigit = Convert.ToInt32(rows[0]["FPRICEDIGITS"]);
            return Convert.ToInt32(rows[0]["FAMOUNTDIGITS"]);
        }

        /// <summary>Currency names in the user's language of the comma-separated currency ids.</summary>
        public static Dictionary<long, string> GetCurrentyNameDic(Context ctx, string currencyIds)
        {
            Dictionary<long, string> result = new Dictionary<long, string>();
            List<SqlParam> paras = new List<SqlParam> { new SqlParam("@LocaleId", KDDbType.Int32, ctx.UserLocale.LCID) };
            List<string> names = new List<string>();
            foreach (string id in (currencyIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = "@Id" + names.Count;
                names.Add(name);
                paras.Add(LongParam(name, Convert.ToInt64(id.Trim())));
            }
            if (names.Count == 0)
            {
                return result;
            }
            foreach (DynamicObject row in Rows(ctx, string.Format("SELECT FCURRENCYID, FNAME FROM T_BD_CURRENCY_L WHERE FLOCALEID = @LocaleId AND FCURRENCYID IN ({0})", string.Join(",", names)), paras.ToArray()))
            {
                result[Convert.ToInt64(row["FCURRENCYID"])] = Convert.ToString(row["FNAME"]);
            }
            return result;
        }

        // ---- policies, dimensions and books ---------------------------------------------------------------------------

        /// <summary>The costing dimension of system/accounting org/policy (T_HS_CALDIMENSIONS; 0 when none).</summary>
        public static long GetDimensionIDByAcctPolicy(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            return DBUtils.ExecuteScalar<long>(ctx, "SELECT FDIMENSIONID FROM T_HS_CALDIMENSIONS WHERE FACCTSYSTEMID = @SysId AND FFINORGID = @OrgId AND FACCTPOLICYID = @PolicyId", 0L,
                LongParam("@SysId", acctSystemId), LongParam("@OrgId", acctOrgId), LongParam("@PolicyId", acctPolicyId));
        }

        /// <summary>The business orgs accounted by the accounting org in the system (the org itself included).</summary>
        public static List<long> GetOrgIdsdByAccountOrgId(Context ctx, long acctSystemId, long acctOrgId)
        {
            string sql = @"SELECT T1.FMAINORGID AS FORGID FROM T_ORG_ACCTSYSENTRY T1 WHERE T1.FACCTSYSTEMID = @SysId AND T1.FMAINORGID = @OrgId
UNION SELECT T3.FSUBORGID AS FORGID FROM T_ORG_ACCTSYSENTRY T1 INNER JOIN T_ORG_ACCTSYSDETAIL T3 ON T1.FENTRYID = T3.FENTRYID
 WHERE T1.FACCTSYSTEMID = @SysId AND T1.FMAINORGID = @OrgId";
            return Rows(ctx, sql, LongParam("@SysId", acctSystemId), LongParam("@OrgId", acctOrgId)).Select(r => Convert.ToInt64(r["FORGID"])).ToList();
        }

        /// <summary>The account books of system/accounting org/policy (columns FBOOKID, FBOOKTYPE; "1" marks the main book).</summary>
        public static DynamicObjectCollection GetAcctBookData(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            return Rows(ctx, "SELECT FBOOKID, FBOOKTYPE FROM T_BD_ACCOUNTBOOK WHERE FACCTSYSTEMID = @SysId AND FACCOUNTORGID = @OrgId AND FACCTPOLICYID = @PolicyId",
                LongParam("@SysId", acctSystemId), LongParam("@OrgId", acctOrgId), LongParam("@PolicyId", acctPolicyId));
        }

        /// <summary>Whether the policy costs at detail (cost item) level: profile key HS/IsDetailCost of the policy (chosen name).</summary>
        public static bool IsDetailCostByAcctPolicy(Context ctx, long acctPolicyId)
        {
            return PolicyProfileFlag(ctx, acctPolicyId, "IsDetailCost");
        }

        /// <summary>Whether the policy costs by tax-inclusive amounts: profile key HS/IsCostCalByTaxAmount of the policy (chosen name).</summary>
        public static bool IsAcctPolicyCostCalByTaxAmount(Context ctx, long acctPolicyId)
        {
            return PolicyProfileFlag(ctx, acctPolicyId, "IsCostCalByTaxAmount");
        }

        private static bool PolicyProfileFlag(Context ctx, long acctPolicyId, string key)
        {
            return DBUtils.ExecuteScalar<int>(ctx, "SELECT COUNT(1) FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = 'HS' AND FACCTPOLICYID = @PolicyId AND FKEY = @Key AND FVALUE = '1'", 0,
                LongParam("@PolicyId", acctPolicyId), new SqlParam("@Key", KDDbType.String, key)) > 0;
        }

        /// <summary>Whether the transfer-out-not-in (goods in transit) costing is started for the costing dimension (HS/StartTransOutNotIn = "1").</summary>
        public static bool GetTransOutNotInParaIsStart(Context ctx, long dimensionId)
        {
            string sql = @"SELECT COUNT(1) FROM T_HS_CALDIMENSIONS D INNER JOIN T_BAS_SYSTEMPROFILE P
   ON P.FACCTSYSTEMID = D.FACCTSYSTEMID AND P.FORGID = D.FFINORGID AND P.FACCTPOLICYID = D.FACCTPOLICYID
 WHERE D.FDIMENSIONID = @DimId AND P.FCATEGORY = 'HS' AND P.FKEY = 'StartTransOutNotIn' AND P.FVALUE = '1'";
            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, LongParam("@DimId", dimensionId)) > 0;
        }

        /// <summary>Whether every org (with the policy of the same index) has closed its current costing period (HS/IsCloseOpen = "1").</summary>
        public static bool CheckOrgAllClosed(Context ctx, long acctSystemId, List<long> orgIds, List<long> acctPolicyIds)
        {
            for (int i = 0; i < orgIds.Count; i++)
            {
                long policyId = i < acctPolicyIds.Count ? acctPolicyIds[i] : 0L;
                string value = ProfileValue(ctx, acctSystemId, orgIds[i], policyId, "HS", "IsCloseOpen");
                if (value != "1")
                {
                    return false;
                }
            }
            return true;
        }

        private static string ProfileValue(Context ctx, long acctSystemId, long orgId, long acctPolicyId, string category, string key)
        {
            return Convert.ToString(DBUtils.ExecuteScalar<object>(ctx,
                "SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FACCTSYSTEMID = @SysId AND FORGID = @OrgId AND FACCTPOLICYID = @PolicyId AND FCATEGORY = @Category AND FKEY = @Key", null,
                LongParam("@SysId", acctSystemId), LongParam("@OrgId", orgId), LongParam("@PolicyId", acctPolicyId),
                new SqlParam("@Category", KDDbType.String, category), new SqlParam("@Key", KDDbType.String, key)));
        }

        // ---- years and periods ----------------------------------------------------------------------------------------

        /// <summary>The sub-system's current year/period of the dimension: {CurYear, CurPeriod}; null when not set.</summary>
        public static JSONObject GetSystemCurYearPeriod(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, string category)
        {
            Tuple<int, int> yearPeriod = GetSystemCurrYearPeriod(ctx, acctSystemId, acctOrgId, acctPolicyId, category);
            if (yearPeriod.Item1 == 0)
            {
                return null;
            }
            JSONObject result = new JSONObject();
            result.Put("CurYear", yearPeriod.Item1);
            result.Put("CurPeriod", yearPeriod.Item2);
            return result;
        }

        /// <summary>The sub-system's start year/period of the dimension: {StartYear, StartPeriod} (0 when not started).</summary>
        public static JSONObject GetSystemStartYearPeriod(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, string category)
        {
            int year;
            int period;
            int.TryParse(ProfileValue(ctx, acctSystemId, acctOrgId, acctPolicyId, category, "StartYear"), out year);
            int.TryParse(ProfileValue(ctx, acctSystemId, acctOrgId, acctPolicyId, category, "StartPeriod"), out period);
            JSONObject result = new JSONObject();
            result.Put("StartYear", year);
            result.Put("StartPeriod", period);
            return result;
        }

        private static DynamicObjectCollection PolicyPeriods(Context ctx, long acctPolicyId, string where, params SqlParam[] paras)
        {
            string sql = @"SELECT P.FYEAR, P.FPERIOD, P.FPERIODSTARTDATE, P.FPERIODENDDATE
  FROM T_FA_ACCTPOLICY PL INNER JOIN T_BD_ACCOUNTPERIOD P ON P.FID = PL.FACCTCALENDARID
 WHERE PL.FACCTPOLICYID = @PolicyId AND " + where + " ORDER BY P.FYEAR, P.FPERIOD";
            List<SqlParam> all = new List<SqlParam> { LongParam("@PolicyId", acctPolicyId) };
            all.AddRange(paras);
            return Rows(ctx, sql, all.ToArray());
        }

        private static DynamicObject PolicyPeriod(Context ctx, long acctPolicyId, int year, int period)
        {
            return PolicyPeriods(ctx, acctPolicyId, "P.FYEAR = @Year AND P.FPERIOD = @Period",
                new SqlParam("@Year", KDDbType.Int32, year), new SqlParam("@Period", KDDbType.Int32, period)).FirstOrDefault();
        }

        /// <summary>The period's first and last day in the policy's calendar: {startDate, endDate} (DateTime.MinValue when not found).</summary>
        public static JSONObject GetPeriodDate(Context ctx, long acctPolicyId, int year, int period)
        {
            DynamicObject row = PolicyPeriod(ctx, acctPolicyId, year, period);
            JSONObject result = new JSONObject();
            result.Put("startDate", row == null ? DateTime.MinValue : Convert.ToDateTime(row["FPERIODSTARTDATE"]));
            result.Put("endDate", row == null ? DateTime.MinValue : Convert.ToDateTime(row["FPERIODENDDATE"]));
            return result;
        }

        /// <summary>
        /// The period's first day and the day after its last day (an exclusive end, for "date &lt; endDate"):
        /// {startDate, endDate} (DateTime.MinValue when not found).
        /// </summary>
        public static JSONObject GetPeriodDateNext(Context ctx, long acctPolicyId, int year, int period)
        {
            DynamicObject row = PolicyPeriod(ctx, acctPolicyId, year, period);
            JSONObject result = new JSONObject();
            result.Put("startDate", row == null ? DateTime.MinValue : Convert.ToDateTime(row["FPERIODSTARTDATE"]));
            result.Put("endDate", row == null ? DateTime.MinValue : Convert.ToDateTime(row["FPERIODENDDATE"]).Date.AddDays(1));
            return result;
        }

        /// <summary>The period's first and last day in the policy's calendar (DateTime.MinValue when not found).</summary>
        public static Tuple<DateTime, DateTime> GetPeriodDateByAcctPolicy(Context ctx, long acctPolicyId, int year, int period)
        {
            DynamicObject row = PolicyPeriod(ctx, acctPolicyId, year, period);
            return row == null ? new Tuple<DateTime, DateTime>(DateTime.MinValue, DateTime.MinValue)
                : new Tuple<DateTime, DateTime>(Convert.ToDateTime(row["FPERIODSTARTDATE"]), Convert.ToDateTime(row["FPERIODENDDATE"]));
        }

        /// <summary>The policy's period holding the date: {FYear, FPeriod, FPeriodStartDate, FPeriodEndDate}; null when none does.</summary>
        public static JSONObject GetYearPeriodInfoByPolicy(Context ctx, long acctPolicyId, DateTime date)
        {
            DynamicObject row = PolicyPeriods(ctx, acctPolicyId, "P.FPERIODSTARTDATE <= @Date AND P.FPERIODENDDATE >= @Date",
                new SqlParam("@Date", KDDbType.DateTime, date.Date)).FirstOrDefault();
            if (row == null)
            {
                return null;
            }
            JSONObject result = new JSONObject();
            result.Put("FYear", Convert.ToInt32(row["FYEAR"]));
            result.Put("FPeriod", Convert.ToInt32(row["FPERIOD"]));
            result.Put("FPeriodStartDate", Convert.ToDateTime(row["FPERIODSTARTDATE"]));
            result.Put("FPeriodEndDate", Convert.ToDateTime(row["FPERIODENDDATE"]));
            return result;
        }

        /// <summary>The policy's periods that overlap the dates, in order.</summary>
        public static List<YearPeriod> GetYearPeriodByDates(Context ctx, long acctPolicyId, DateTime startDate, DateTime endDate)
        {
            return PolicyPeriods(ctx, acctPolicyId, "P.FPERIODENDDATE >= @Start AND P.FPERIODSTARTDATE <= @End",
                    new SqlParam("@Start", KDDbType.DateTime, startDate.Date), new SqlParam("@End", KDDbType.DateTime, endDate.Date))
                .Select(r => new YearPeriod
                {
                    Year = Convert.ToInt32(r["FYEAR"]),
                    Period = Convert.ToInt32(r["FPERIOD"]),
                    StartDate = Convert.ToDateTime(r["FPERIODSTARTDATE"]),
                    EndDate = Convert.ToDateTime(r["FPERIODENDDATE"])
                }).ToList();
        }

        // ---- costing periods (T_HS_OUTACCTG: FID, FDIMENSIONID, FYEAR, FPERIOD; the dimension holds system/org/policy) ----

        /// <summary>The costing record of system/org/policy for the year/period (0 when the period is not costed).</summary>
        public static long GetAcctgID(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, int year, int period)
        {
            return DBUtils.ExecuteScalar<long>(ctx, @"SELECT A.FID FROM T_HS_OUTACCTG A INNER JOIN T_HS_CALDIMENSIONS D ON D.FDIMENSIONID = A.FDIMENSIONID
 WHERE D.FACCTSYSTEMID = @SysId AND D.FFINORGID = @OrgId AND D.FACCTPOLICYID = @PolicyId AND A.FYEAR = @Year AND A.FPERIOD = @Period", 0L,
                LongParam("@SysId", acctSystemId), LongParam("@OrgId", acctOrgId), LongParam("@PolicyId", acctPolicyId),
                new SqlParam("@Year", KDDbType.Int32, year), new SqlParam("@Period", KDDbType.Int32, period));
        }

        /// <summary>The costing records of system/org/policy from year/period to endYear/endPeriod, in period order.</summary>
        public static List<long> GetAcctgIDList(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, int year, int period, int endYear, int endPeriod)
        {
            return Rows(ctx, @"SELECT A.FID FROM T_HS_OUTACCTG A INNER JOIN T_HS_CALDIMENSIONS D ON D.FDIMENSIONID = A.FDIMENSIONID
 WHERE D.FACCTSYSTEMID = @SysId AND D.FFINORGID = @OrgId AND D.FACCTPOLICYID = @PolicyId
 AND A.FYEAR * 100 + A.FPERIOD >= @Begin AND A.FYEAR * 100 + A.FPERIOD <= @End ORDER BY A.FYEAR, A.FPERIOD",
                    LongParam("@SysId", acctSystemId), LongParam("@OrgId", acctOrgId), LongParam("@PolicyId", acctPolicyId),
                    new SqlParam("@Begin", KDDbType.Int32, year * 100 + period), new SqlParam("@End", KDDbType.Int32, endYear * 100 + endPeriod))
                .Select(r => Convert.ToInt64(r["FID"])).ToList();
        }

        /// <summary>The costing records of the costing dimension from year/period to endYear/endPeriod, in period order.</summary>
        public static List<long> GetAcctgIDList(Context ctx, long dimensionId, int year, int period, int endYear, int endPeriod)
        {
            return Rows(ctx, @"SELECT FID FROM T_HS_OUTACCTG WHERE FDIMENSIONID = @DimId
 AND FYEAR * 100 + FPERIOD >= @Begin AND FYEAR * 100 + FPERIOD <= @End ORDER BY FYEAR, FPERIOD",
                    LongParam("@DimId", dimensionId),
                    new SqlParam("@Begin", KDDbType.Int32, year * 100 + period), new SqlParam("@End", KDDbType.Int32, endYear * 100 + endPeriod))
                .Select(r => Convert.ToInt64(r["FID"])).ToList();
        }
    }
}
