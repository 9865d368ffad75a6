/*
 * Inserts a row into a named table after making sure, once per table name for the process, that
 * the table exists, and gives every row a new GUID string as FID.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Kingdee.BOS.App.Data;

namespace Kingdee.BOS.App.LogService
{
    /// <summary>
    /// Writes a log row to its table in the local database, creating the table the first time it is missing.
    /// </summary>
    internal static class LogTable
    {
        /// <summary>
        /// Names of tables already checked, compared without case; it is never cleared, so a table
        /// dropped later is not recreated until the process restarts.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> ensured = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public static void Insert(Context ctx, string tableName, string columnsDdl, IList<SqlParam> values)
        {
            Ensure(ctx, tableName, columnsDdl);
            List<string> columns = new List<string> { "FID" };
            List<SqlParam> paramList = new List<SqlParam> { new SqlParam("@FID", KDDbType.String, Guid.NewGuid().ToString()) };
            foreach (SqlParam value in values)
            {
                columns.Add(value.Name.TrimStart('@'));
                paramList.Add(value);
            }
            // For parameters @A and @B on table T this builds INSERT INTO T (FID, A, B) VALUES
            // (@FID, @A, @B).
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES (@{2})", tableName, string.Join(", ", columns), string.Join(", @", columns));
            DBUtils.Execute(ctx, sql, paramList);
        }

        private static void Ensure(Context ctx, string tableName, string columnsDdl)
        {
            if (ensured.ContainsKey(tableName))
            {
                return;
            }
            if (!DBUtils.IsExistTable(ctx, tableName))
            {
                DBUtils.Execute(ctx, string.Format("CREATE TABLE {0} (FID VARCHAR(36) NOT NULL PRIMARY KEY, {1})", tableName, columnsDdl));
            }
            ensured[tableName] = true;
        }
    }
}
