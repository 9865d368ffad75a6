// Assembly IxbeNo.SCM.App.Utils (part 113, written for 058; 081 uses it too): the SCM application's
// database maintenance helpers — table statistics after bulk loads of work tables, index rebuilds after
// log clean-ups, and DDL run outside the caller's transaction.
using System.Collections.Generic;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;

namespace IxbeNo.SCM.App.Utils
{
    public static class CommonFunction
    {
        /// <summary>The statement that refreshes a table's optimizer statistics.</summary>
        public static string GetAnalizeTableStat(string tableName)
        {
            return "ANALYZE " + tableName;
        }

        /// <summary>The statement that refreshes a table's statistics after many rows were deleted or moved.</summary>
        public static string GetReindexStat(Context ctx, string tableName)
        {
            return ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "UPDATE STATISTICS " + tableName : GetAnalizeTableStat(tableName);
        }

        /// <summary>One such statement per table.</summary>
        public static List<string> GetReIndexSqls(Context ctx, HashSet<string> tableNames)
        {
            List<string> sqls = new List<string>();
            foreach (string tableName in tableNames)
            {
                sqls.Add(GetReindexStat(ctx, tableName));
            }
            return sqls;
        }

        /// <summary>Runs a DDL statement outside the caller's transaction.</summary>
        public static void ExecuteSimpleDDLSql(Context ctx, string sql)
        {
            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(ctx, sql);
                scope.Complete();
            }
        }
    }
}
