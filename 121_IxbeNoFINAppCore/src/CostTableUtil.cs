// IxbeNo.FIN.App.Core.CostTableUtil, only the members 049, 051 and 052 call. The costing tables
// (T_HS_*, T_CB_*) are split once the HS system profile STARTHSSPLITTABLE is set (not "0"): the rows of one accounting run
// (T_HS_OUTACCTG.FID, a costing dimension's year and period) then stand in "{table}_{FID}" — a naming chosen here, no file
// of the tree names split tables; runs without such a table (before the split started) stay in the table itself.
// Without splitting, a table's rows stand in the table (current periods), its "_H" history table and the view "V_" of both,
// as the reports choose themselves.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;

namespace IxbeNo.FIN.App.Core
{
    /// <summary>Which periods' data a split table is asked for (callers pass ENDINIT for the sequence, OnlyFirstPeriod per run).</summary>
    public enum TableInitStatus
    {
        ENDINIT = 0,
        OnlyFirstPeriod = 1
    }

    public static class CostTableUtil
    {
        /// <summary>
        /// The table or view to read an inventory-costing history object from for a costing dimension and period.
        /// Without period split tables (no part of the tree splits them) that is the default view itself.
        /// </summary>
        public static string GetDefaultHistoryView(Context ctx, string viewName, long acctSystemId, long acctOrgId, long acctPolicyId, int year, int period, int option, string filter)
        {
            return viewName;
        }

        /// <summary>Whether the costing tables are split by accounting run (HS system profile STARTHSSPLITTABLE not "0").</summary>
        public static bool EnableSplitTable(Context ctx)
        {
            string value = Convert.ToString(DBUtils.ExecuteScalar(ctx, "SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = @Category AND FKEY = @Key",
                new List<SqlParam> { new SqlParam("@Category", KDDbType.String, "HS"), new SqlParam("@Key", KDDbType.String, "STARTHSSPLITTABLE") }));
            return !string.IsNullOrWhiteSpace(value) && value.Trim() != "0";
        }

        /// <summary>
        /// The history table of a costing dimension's period: the table as named without splitting, else the period run's own
        /// table (of the table without its "_H").
        /// </summary>
        public static string GetDefaultHistoryTable(Context ctx, string tableName, long acctSystemId, long acctOrgId, long acctPolicyId, int year, int period, int option, List<string> pkFields, TableInitStatus status)
        {
            if (!EnableSplitTable(ctx))
            {
                return tableName;
            }
            string baseTable = tableName.EndsWith("_H", StringComparison.OrdinalIgnoreCase) ? tableName.Substring(0, tableName.Length - 2) : tableName;
            List<long> acctgIds = CommonFunction.GetAcctgIDList(ctx, acctSystemId, acctOrgId, acctPolicyId, year, period, year, period);
            return acctgIds.Count == 0 ? tableName : GetOnlyTargetTable(ctx, baseTable, acctgIds[0], status);
        }

        /// <summary>The table holding the rows of one accounting run: its own table once split, else the table itself.</summary>
        public static string GetOnlyTargetTable(Context ctx, string tableName, long acctgId, TableInitStatus status)
        {
            if (!EnableSplitTable(ctx))
            {
                return tableName;
            }
            string splitTable = tableName + "_" + acctgId;
            return DBUtils.IsExistTable(ctx, splitTable) ? splitTable : tableName;
        }

        /// <summary>The table, or a "(SELECT * FROM .. UNION ALL ..)" subquery, holding the rows of the accounting runs.</summary>
        public static string GetOnlyTargetTable(Context ctx, string tableName, List<long> acctgIds)
        {
            List<string> tables = acctgIds.Select(id => GetOnlyTargetTable(ctx, tableName, id, TableInitStatus.OnlyFirstPeriod)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            return Union(tableName, tables);
        }

        /// <summary>
        /// The table, or a union subquery, holding the rows of a costing dimension's runs from (year, period) to (endYear, endPeriod).
        /// Runs without their own table read the table itself, or its "_H" history table when isUseHistoryTable; careTable
        /// leaves out the tables that do not exist.
        /// </summary>
        public static string GetOnlyTargetTable(Context ctx, string tableName, long acctSystemId, long acctOrgId, long acctPolicyId, int year, int period, int endYear, int endPeriod, bool isUseHistoryTable = false, bool careTable = false)
        {
            if (!EnableSplitTable(ctx))
            {
                return tableName;
            }
            List<string> tables = new List<string>();
            foreach (long acctgId in CommonFunction.GetAcctgIDList(ctx, acctSystemId, acctOrgId, acctPolicyId, year, period, endYear, endPeriod))
            {
                string table = GetOnlyTargetTable(ctx, tableName, acctgId, TableInitStatus.OnlyFirstPeriod);
                if (isUseHistoryTable && string.Equals(table, tableName, StringComparison.OrdinalIgnoreCase))
                {
                    table = tableName + "_H";
                }
                if (careTable && !DBUtils.IsExistTable(ctx, table))
                {
                    continue;
                }
                if (!tables.Contains(table, StringComparer.OrdinalIgnoreCase))
                {
                    tables.Add(table);
                }
            }
            return Union(tableName, tables);
        }

        private static string Union(string tableName, List<string> tables)
        {
            if (tables.Count == 0)
            {
                return tableName;
            }
            if (tables.Count == 1)
            {
                return tables[0];
            }
            return "(" + string.Join(" UNION ALL ", tables.Select(t => "SELECT * FROM " + t)) + ")";
        }
    }
}
