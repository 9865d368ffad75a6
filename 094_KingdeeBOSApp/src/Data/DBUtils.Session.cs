using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.App.Data
{
    public static partial class DBUtils
    {
        /// <summary>
        /// Creates a work table for this session from a name prefix and the column list (given in parentheses) and
        /// returns its name: the prefix and a unique suffix. Every statement opens its own connection, so the table is
        /// a plain table (a database temp table would end with the connection); DropSessionTemplateTable removes it,
        /// and so does the end of the SessionScope it was made in.
        /// </summary>
        public static string CreateSessionTemplateTable(Context ctx, string namePrefix, string columnsDdl)
        {
            StringBuilder name = new StringBuilder();
            foreach (char c in (namePrefix ?? "TM").ToUpperInvariant())
            {
                name.Append(char.IsLetterOrDigit(c) && c < 128 ? c : '_');
            }
            string suffix = "_" + Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
            string tableName = (name.Length + suffix.Length > 63 ? name.ToString(0, 63 - suffix.Length) : name.ToString()) + suffix;
            Execute(ctx, string.Format("CREATE TABLE {0} {1}", tableName, columnsDdl));
            SessionScope.Register(ctx, tableName);
            return tableName;
        }

        /// <summary>Drops a work table made by CreateSessionTemplateTable (nothing happens when it is already gone).</summary>
        public static void DropSessionTemplateTable(Context ctx, string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return;
            }
            SessionScope.Unregister(tableName);
            Execute(ctx, "DROP TABLE IF EXISTS " + tableName);
        }

        /// <summary>Drops a work table made for the session by other means (e.g. a scope's id table); nothing happens when it is already gone.</summary>
        public static void DropDynamicSessionTemplateTable(Context ctx, string tableName)
        {
            DropSessionTemplateTable(ctx, tableName);
        }

        /// <summary>
        /// Creates a session work table from the table model (its Name is set to the table's unique name); isolation is
        /// a tag that goes into the name. It is dropped like the others (DropSessionTemplateTable, or its SessionScope's end).
        /// </summary>
        public static void CreateDynamicSessionTempTable(Context ctx, Kingdee.BOS.App.Data.Object.KDTempTable table, string isolation)
        {
            table.Name = CreateSessionTemplateTable(ctx, "TM_DYNAMIC_SESSION" + (isolation ?? string.Empty), table.ToKSqlColumns());
        }

        /// <summary>Creates the index on its work table.</summary>
        public static void CreateDynamicSessionTempTableIndex(Context ctx, Kingdee.BOS.App.Data.Object.KDIndex index)
        {
            CreateSessionTemplateTableIndex(ctx, index.ToKSql());
        }

        /// <summary>Runs a CREATE INDEX statement on a work table.</summary>
        public static void CreateSessionTemplateTableIndex(Context ctx, string createIndexSql)
        {
            Execute(ctx, createIndexSql);
        }

        /// <summary>The statements in order, batchSize of them per round trip, each round trip allowed timeoutSeconds, in one transaction.</summary>
        public static void ExecuteBatchWithTime(Context ctx, List<string> sqlList, int batchSize, int timeoutSeconds)
        {
            if (sqlList == null || sqlList.Count == 0)
            {
                return;
            }
            int size = Math.Max(1, batchSize);
            RunInTransaction(ctx, (conn, tx) =>
            {
                for (int i = 0; i < sqlList.Count; i += size)
                {
                    using (DbCommand cmd = CreateCommand(conn, string.Join(";\n", sqlList.Skip(i).Take(size)), null, CommandType.Text))
                    {
                        cmd.Transaction = tx;
                        cmd.CommandTimeout = Math.Max(0, timeoutSeconds);
                        cmd.ExecuteNonQuery();
                    }
                }
            });
        }

        /// <summary>The statements in order, batchSize of them per round trip, in one transaction, with the default time allowed.</summary>
        public static void ExecuteBatchWithTime(Context ctx, List<string> sqlList, int batchSize)
        {
            ExecuteBatch(ctx, sqlList, batchSize);
        }

        /// <summary>Each statement with its own parameters, in order, in one transaction, each allowed timeoutSeconds; the rows affected, added up.</summary>
        public static int ExecuteBatchWithTime(Context ctx, List<SqlObject> sqlObjects, int timeoutSeconds)
        {
            int rows = 0;
            if (sqlObjects == null || sqlObjects.Count == 0)
            {
                return rows;
            }
            RunInTransaction(ctx, (conn, tx) =>
            {
                foreach (SqlObject sqlObject in sqlObjects)
                {
                    using (DbCommand cmd = CreateCommand(conn, sqlObject.Sql, sqlObject.Param, CommandType.Text))
                    {
                        cmd.Transaction = tx;
                        cmd.CommandTimeout = Math.Max(0, timeoutSeconds);
                        rows += Math.Max(0, cmd.ExecuteNonQuery());
                    }
                }
            });
            return rows;
        }

        /// <summary>The first column of the first row as T; default(T) when there is no row or it is NULL.</summary>
        public static T ExecuteScalar<T>(Context ctx, string strSQL)
        {
            return ExecuteScalar<T>(ctx, strSQL, default(T));
        }

        public static IDataReader ExecuteReader(Context ctx, string strSQL, SqlParam param, CommandType cmdtype)
        {
            return ExecuteReader(ctx, strSQL, new SqlParam[] { param }, cmdtype, CommandBehavior.Default);
        }

        /// <summary>Runs the statement (its parameters may be null) allowing it timeoutSeconds; the rows affected.</summary>
        public static int ExecuteWithTime(Context ctx, string strSQL, List<SqlParam> paramList, int timeoutSeconds)
        {
            using (DbConnection conn = OpenConnection(ctx))
            using (DbCommand cmd = CreateCommand(conn, strSQL, paramList, CommandType.Text))
            {
                cmd.CommandTimeout = Math.Max(0, timeoutSeconds);
                int rows = cmd.ExecuteNonQuery();
                ReadOutputParams(cmd, paramList);
                return rows;
            }
        }

        /// <summary>The rows of the DataTable inserted into tableName (empty: the DataTable's TableName), as BulkInserts does.</summary>
        public static void BulkCopy(Context ctx, string tableName, DataTable table, bool unused)
        {
            if (table == null)
            {
                return;
            }
            BulkInserts(ctx, string.IsNullOrWhiteSpace(tableName) ? table.TableName : tableName, null, table);
        }

        /// <summary>The rows of a text query, one record at a time while the enumeration runs.</summary>
        public static IEnumerable<IDataRecord> ExecuteEnumerable(Context ctx, string strSQL, params SqlParam[] paramList)
        {
            return ExecuteEnumerable(ctx, strSQL, CommandType.Text, paramList);
        }

        /// <summary>The rows of the query, one record at a time while the enumeration runs (the connection closes at its end).</summary>
        public static IEnumerable<IDataRecord> ExecuteEnumerable(Context ctx, string strSQL, CommandType cmdtype, params SqlParam[] paramList)
        {
            using (IDataReader reader = ExecuteReader(ctx, strSQL, paramList, cmdtype))
            {
                while (reader.Read())
                {
                    yield return reader;
                }
            }
        }

        /// <summary>The rows of the DataTable inserted into the table its TableName names.</summary>
        public static void BulkInserts(Context ctx, DataTable table)
        {
            if (table == null)
            {
                return;
            }
            BulkInserts(ctx, table.TableName, null, table);
        }
    }

    /// <summary>
    /// The span of a piece of work that makes session work tables: the tables CreateSessionTemplateTable makes inside
    /// it (on this thread) and that are not dropped by then are dropped when it is disposed. Scopes nest.
    /// </summary>
    public sealed class SessionScope : ISessionScope
    {
        [ThreadStatic]
        private static SessionScope _current;

        private readonly SessionScope _outer;

        private readonly List<KeyValuePair<Context, string>> _tables = new List<KeyValuePair<Context, string>>();

        private bool _disposed;

        public SessionScope()
        {
            this._outer = _current;
            _current = this;
        }

        internal static void Register(Context ctx, string tableName)
        {
            if (_current != null)
            {
                _current._tables.Add(new KeyValuePair<Context, string>(ctx, tableName));
            }
        }

        internal static void Unregister(string tableName)
        {
            for (SessionScope scope = _current; scope != null; scope = scope._outer)
            {
                scope._tables.RemoveAll(t => string.Equals(t.Value, tableName, StringComparison.OrdinalIgnoreCase));
            }
        }

        public void Dispose()
        {
            if (this._disposed)
            {
                return;
            }
            this._disposed = true;
            if (_current == this)
            {
                _current = this._outer;
            }
            foreach (KeyValuePair<Context, string> table in this._tables.ToList())
            {
                DBUtils.DropSessionTemplateTable(table.Key, table.Value);
            }
            this._tables.Clear();
        }
    }
}
