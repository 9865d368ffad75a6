// Members of IxbeNo.FIN.App.Core.CommonFunction (assembly IxbeNo.FIN.App.Core, in no part; 049
// calls these, 051/052 name other types of the assembly). Written from 049's callers over the platform tables the
// other parts read (T_ORG_ACCOUNTSYSTEM, T_ORG_ACCTSYSENTRY/DETAIL, T_FA_ACCTPOLICY, T_BD_ACCOUNTPERIOD, T_BAS_SYSTEMPROFILE).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Core.Object;

namespace IxbeNo.FIN.App.Core
{
    public static partial class CommonFunction
    {
        /// <summary>The application server's current time.</summary>
        public static DateTime GetSystemTime(Context ctx)
        {
            return TimeServiceHelper.GetSystemDateTime(ctx);
        }

        /// <summary>A new, unused work-table name (callers create the table with CreateTempTable).</summary>
        public static string GetTempTableName(Context ctx)
        {
            return "TM_" + Guid.NewGuid().ToString("N").Substring(0, 24).ToUpperInvariant();
        }

        /// <summary>Runs the caller's CREATE TABLE statement.</summary>
        public static void CreateTempTable(Context ctx, string createSql)
        {
            DBUtils.Execute(ctx, createSql);
        }

        /// <summary>An empty table shaped like the named database table's listed columns, for batch inserts.</summary>
        public static DataTable GenerateMatchDataTable(string tableName, List<KeyValuePair<string, DbType>> fields)
        {
            DataTable table = new DataTable(tableName);
            foreach (KeyValuePair<string, DbType> field in fields)
            {
                table.Columns.Add(field.Key, ClrType(field.Value));
            }
            return table;
        }

        private static Type ClrType(DbType dbType)
        {
            switch (dbType)
            {
                case DbType.Int16: return typeof(short);
                case DbType.Int32: return typeof(int);
                case DbType.Int64: return typeof(long);
                case DbType.Decimal:
                case DbType.Currency:
                case DbType.VarNumeric: return typeof(decimal);
                case DbType.Double: return typeof(double);
                case DbType.Single: return typeof(float);
                case DbType.Boolean: return typeof(bool);
                case DbType.Date:
                case DbType.DateTime:
                case DbType.DateTime2: return typeof(DateTime);
                case DbType.Guid: return typeof(Guid);
                case DbType.Binary: return typeof(byte[]);
                default: return typeof(string);
            }
        }

        /// <summary>The default accounting system's id (0 when none is marked default).</summary>
        public static long GetDefaultAccountSystemID(Context ctx)
        {
            return DBUtils.ExecuteScalar<long>(ctx, "SELECT FACCTSYSTEMID FROM T_ORG_ACCOUNTSYSTEM WHERE FISDEFAULT = '1'", 0L, new SqlParam[0]);
        }

        /// <summary>
        /// The accounting dimensions (system, accounting org, default policy) under which the business org is
        /// accounted: the org itself as a main org or as a sub org of one.
        /// </summary>
        public static List<CalDimension> GetAcctSysOrgListBySubOrgId(Context ctx, long subOrgId)
        {
            string sql = @"SELECT DISTINCT T1.FACCTSYSTEMID, T1.FMAINORGID, T1.FDEFACCTPOLICY, TS.FISDEFAULT
  FROM T_ORG_ACCTSYSENTRY T1
  INNER JOIN T_ORG_ACCOUNTSYSTEM TS ON T1.FACCTSYSTEMID = TS.FACCTSYSTEMID
  LEFT JOIN T_ORG_ACCTSYSDETAIL T3 ON T1.FENTRYID = T3.FENTRYID
 WHERE T1.FMAINORGID = @OrgId OR T3.FSUBORGID = @OrgId";
            List<CalDimension> result = new List<CalDimension>();
            foreach (DynamicObject row in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new SqlParam("@OrgId", KDDbType.Int64, subOrgId)))
            {
                result.Add(new CalDimension
                {
                    AcctSystemId = Convert.ToInt64(row["FACCTSYSTEMID"]),
                    AcctOrgId = Convert.ToInt64(row["FMAINORGID"]),
                    AcctPolicyId = Convert.ToInt64(row["FDEFACCTPOLICY"]),
                    IsDefSys = Convert.ToString(row["FISDEFAULT"]) == "1"
                });
            }
            return result;
        }

        /// <summary>Current year and period of a sub-system (FCATEGORY, e.g. "HS") for the dimension; (0, 0) when not set.</summary>
        public static Tuple<int, int> GetSystemCurrYearPeriod(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, string systemKey)
        {
            string sql = @"SELECT FKEY, FVALUE FROM T_BAS_SYSTEMPROFILE
 WHERE FACCTSYSTEMID = @AcctSysId AND FORGID = @OrgId AND FACCTPOLICYID = @PolicyId AND FCATEGORY = @Category AND FKEY IN ('CurrentYear', 'CurrentPeriod')";
            int year = 0;
            int period = 0;
            foreach (DynamicObject row in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text,
                new SqlParam("@AcctSysId", KDDbType.Int64, acctSystemId), new SqlParam("@OrgId", KDDbType.Int64, acctOrgId),
                new SqlParam("@PolicyId", KDDbType.Int64, acctPolicyId), new SqlParam("@Category", KDDbType.String, systemKey)))
            {
                if (string.Equals(Convert.ToString(row["FKEY"]), "CurrentYear", StringComparison.OrdinalIgnoreCase))
                {
                    year = Convert.ToInt32(row["FVALUE"]);
                }
                else
                {
                    period = Convert.ToInt32(row["FVALUE"]);
                }
            }
            return new Tuple<int, int>(year, period);
        }

        /// <summary>The accounting calendar of the org's default policy in the default accounting system (0 when none).</summary>
        public static long GetDefaultAccountCalendarIdByOrg(Context ctx, long orgId)
        {
            string sql = @"SELECT PL.FACCTCALENDARID
  FROM T_ORG_ACCTSYSENTRY T1
  INNER JOIN T_ORG_ACCOUNTSYSTEM TS ON T1.FACCTSYSTEMID = TS.FACCTSYSTEMID
  INNER JOIN T_FA_ACCTPOLICY PL ON PL.FACCTPOLICYID = T1.FDEFACCTPOLICY
  LEFT JOIN T_ORG_ACCTSYSDETAIL T3 ON T1.FENTRYID = T3.FENTRYID
 WHERE TS.FISDEFAULT = '1' AND (T1.FMAINORGID = @OrgId OR T3.FSUBORGID = @OrgId)";
            return DBUtils.ExecuteScalar<long>(ctx, sql, 0L, new SqlParam("@OrgId", KDDbType.Int64, orgId));
        }

        /// <summary>Year and period of the calendar that hold the date (left unchanged when none does).</summary>
        public static void GetYearPeriodOfDateByAcctCalendar(Context ctx, long calendarId, DateTime date, ref long year, ref long period)
        {
            string sql = @"SELECT FYEAR, FPERIOD FROM T_BD_ACCOUNTPERIOD
 WHERE FID = @CalendarId AND FPERIODSTARTDATE <= @Date AND FPERIODENDDATE >= @Date";
            DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text,
                new SqlParam("@CalendarId", KDDbType.Int64, calendarId), new SqlParam("@Date", KDDbType.DateTime, date.Date));
            if (rows.Count > 0)
            {
                year = Convert.ToInt64(rows[0]["FYEAR"]);
                period = Convert.ToInt64(rows[0]["FPERIOD"]);
            }
        }

        /// <summary>
        /// Start and end of the current period of a sub-system (FCATEGORY, e.g. "GL") for the org in the default accounting
        /// system, read from its system profile and its policy's calendar; left unchanged when not found.
        /// </summary>
        public static void GetPeriodOfDefaultAccSys(Context ctx, long orgId, ref DateTime startDate, ref DateTime endDate, string systemKey)
        {
            string sql = @"SELECT T1.FACCTSYSTEMID, T1.FMAINORGID, T1.FDEFACCTPOLICY, PL.FACCTCALENDARID
  FROM T_ORG_ACCTSYSENTRY T1
  INNER JOIN T_ORG_ACCOUNTSYSTEM TS ON T1.FACCTSYSTEMID = TS.FACCTSYSTEMID
  INNER JOIN T_FA_ACCTPOLICY PL ON PL.FACCTPOLICYID = T1.FDEFACCTPOLICY
  LEFT JOIN T_ORG_ACCTSYSDETAIL T3 ON T1.FENTRYID = T3.FENTRYID
 WHERE TS.FISDEFAULT = '1' AND (T1.FMAINORGID = @OrgId OR T3.FSUBORGID = @OrgId)";
            DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new SqlParam("@OrgId", KDDbType.Int64, orgId));
            if (rows.Count == 0)
            {
                return;
            }
            DynamicObject dim = rows[0];
            Tuple<int, int> yearPeriod = GetSystemCurrYearPeriod(ctx, Convert.ToInt64(dim["FACCTSYSTEMID"]), Convert.ToInt64(dim["FMAINORGID"]), Convert.ToInt64(dim["FDEFACCTPOLICY"]), systemKey);
            DynamicObjectCollection periods = DBUtils.ExecuteDynamicObject(ctx,
                "SELECT FPERIODSTARTDATE, FPERIODENDDATE FROM T_BD_ACCOUNTPERIOD WHERE FID = @CalendarId AND FYEAR = @Year AND FPERIOD = @Period",
                null, null, CommandType.Text,
                new SqlParam("@CalendarId", KDDbType.Int64, Convert.ToInt64(dim["FACCTCALENDARID"])),
                new SqlParam("@Year", KDDbType.Int32, yearPeriod.Item1), new SqlParam("@Period", KDDbType.Int32, yearPeriod.Item2));
            if (periods.Count > 0)
            {
                startDate = Convert.ToDateTime(periods[0]["FPERIODSTARTDATE"]);
                endDate = Convert.ToDateTime(periods[0]["FPERIODENDDATE"]);
            }
        }
    }
}
