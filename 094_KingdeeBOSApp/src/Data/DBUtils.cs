using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Npgsql;
using NpgsqlTypes;

namespace Kingdee.BOS.App.Data
{
    /// <summary>
    /// Data access of the application server: runs the callers' SQL on the data centre's database (PostgreSQL)
    /// over ADO.NET. The connection string is the appSettings value "KDDBConnectionString". The SQL text (KSQL) is run
    /// as KSqlTranslator gives it in PostgreSQL's dialect; each SqlParam goes along as a real command parameter.
    /// </summary>
    public static partial class DBUtils
    {
        public const string ConnectionStringKey = "KDDBConnectionString";

        public static int Execute(Context ctx, string strSQL)
        {
            return Execute(ctx, strSQL, (IEnumerable<SqlParam>)null);
        }

        public static int Execute(Context ctx, string strSQL, List<SqlParam> paramList)
        {
            return Execute(ctx, strSQL, (IEnumerable<SqlParam>)paramList);
        }

        public static int Execute(Context ctx, string strSQL, params SqlParam[] paramList)
        {
            return Execute(ctx, strSQL, (IEnumerable<SqlParam>)paramList);
        }

        public static int Execute(Context ctx, string strSQL, IEnumerable<SqlParam> paramList)
        {
            using (DbConnection conn = OpenConnection(ctx))
            using (DbCommand cmd = CreateCommand(conn, strSQL, paramList, CommandType.Text))
            {
                int rows = cmd.ExecuteNonQuery();
                ReadOutputParams(cmd, paramList);
                return rows;
            }
        }

        public static IDataReader ExecuteReader(Context ctx, string strSQL)
        {
            return ExecuteReader(ctx, strSQL, (IEnumerable<SqlParam>)null, CommandType.Text, CommandBehavior.Default);
        }

        public static IDataReader ExecuteReader(Context ctx, string strSQL, SqlParam param)
        {
            return ExecuteReader(ctx, strSQL, new SqlParam[] { param }, CommandType.Text, CommandBehavior.Default);
        }

        public static IDataReader ExecuteReader(Context ctx, string strSQL, IEnumerable<SqlParam> paramList)
        {
            return ExecuteReader(ctx, strSQL, paramList, CommandType.Text, CommandBehavior.Default);
        }

        public static IDataReader ExecuteReader(Context ctx, string strSQL, IEnumerable<SqlParam> paramList, CommandType cmdtype)
        {
            return ExecuteReader(ctx, strSQL, paramList, cmdtype, CommandBehavior.Default);
        }

        /// <summary>The reader owns the connection: disposing the reader closes it.</summary>
        public static IDataReader ExecuteReader(Context ctx, string strSQL, IEnumerable<SqlParam> paramList, CommandType cmdtype, CommandBehavior cmdBehavior)
        {
            DbConnection conn = OpenConnection(ctx);
            try
            {
                using (DbCommand cmd = CreateCommand(conn, strSQL, paramList, cmdtype))
                {
                    return cmd.ExecuteReader(cmdBehavior | CommandBehavior.CloseConnection);
                }
            }
            catch
            {
                conn.Dispose();
                throw;
            }
        }

        public static DataSet ExecuteDataSet(Context ctx, string strSQL)
        {
            return ExecuteDataSet(ctx, CommandType.Text, strSQL, null);
        }

        public static DataSet ExecuteDataSet(Context ctx, string strSQL, List<SqlParam> paramList)
        {
            return ExecuteDataSet(ctx, CommandType.Text, strSQL, paramList);
        }

        public static DataSet ExecuteDataSet(Context ctx, string strSQL, params SqlParam[] paramList)
        {
            return ExecuteDataSet(ctx, CommandType.Text, strSQL, paramList);
        }

        public static DataSet ExecuteDataSet(Context ctx, CommandType cmdtype, string strSQL, IEnumerable<SqlParam> paramList)
        {
            using (DbConnection conn = OpenConnection(ctx))
            using (DbCommand cmd = CreateCommand(conn, strSQL, paramList, cmdtype))
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter((NpgsqlCommand)cmd))
            {
                DataSet ds = new DataSet();
                adapter.Fill(ds);
                return ds;
            }
        }

        /// <summary>The first column of the first row, or null when there is no row.</summary>
        public static object ExecuteScalar(Context ctx, string strSQL, List<SqlParam> paramList)
        {
            using (DbConnection conn = OpenConnection(ctx))
            using (DbCommand cmd = CreateCommand(conn, strSQL, paramList, CommandType.Text))
            {
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>The first column of the first row as T; defaultValue when there is no row or it is NULL.</summary>
        public static T ExecuteScalar<T>(Context ctx, string strSQL, T defaultValue, params SqlParam[] paramList)
        {
            object value = ExecuteScalar(ctx, strSQL, paramList == null ? null : paramList.ToList());
            if (value == null || value is DBNull)
            {
                return defaultValue;
            }
            if (value is T)
            {
                return (T)value;
            }
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
            {
                return (T)Enum.ToObject(type, Convert.ToInt64(value));
            }
            return (T)Convert.ChangeType(value, type);
        }

        /// <summary>
        /// The rows as dynamic objects. With a type, each column goes to the type's property of that name (others are
        /// left out); without one, a type is made from the result's columns (columnTypes may set a column's type).
        /// </summary>
        public static DynamicObjectCollection ExecuteDynamicObject(Context ctx, string strSQL, IDataEntityType type = null, IDictionary<string, Type> columnTypes = null, CommandType cmdtype = CommandType.Text, params SqlParam[] parameters)
        {
            using (IDataReader reader = ExecuteReader(ctx, strSQL, parameters, cmdtype))
            {
                return ReadDynamicObjects(reader, type, columnTypes);
            }
        }

        private static DynamicObjectCollection ReadDynamicObjects(IDataReader reader, IDataEntityType type, IDictionary<string, Type> columnTypes)
        {
            {
                DynamicObjectType dt = (DynamicObjectType)type;
                if (dt == null)
                {
                    dt = new DynamicObjectType("ExecuteDynamicObject");
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        string name = reader.GetName(i);
                        Type columnType;
                        if (dt.Properties[name] != null)
                        {
                            continue;
                        }
                        if (columnTypes == null || !columnTypes.TryGetValue(name, out columnType))
                        {
                            columnType = reader.GetFieldType(i);
                        }
                        dt.RegisterSimpleProperty(name, columnType);
                    }
                }
                DynamicProperty[] properties = new DynamicProperty[reader.FieldCount];
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    DynamicProperty property = dt.Properties[reader.GetName(i)];
                    properties[i] = Array.IndexOf(properties, property, 0, i) < 0 ? property : null;
                }
                DynamicObjectCollection rows = new DynamicObjectCollection(dt);
                while (reader.Read())
                {
                    DynamicObject row = new DynamicObject(dt);
                    for (int i = 0; i < properties.Length; i++)
                    {
                        if (properties[i] != null)
                        {
                            object value = reader.GetValue(i);
                            properties[i].SetValue(row, value is DBNull ? null : value);
                        }
                    }
                    rows.Add(row);
                }
                return rows;
            }
        }

        /// <summary>
        /// Each statement with its own parameters, in order, in one transaction (the ambient one when there is one);
        /// the rows the statements affected, added up.
        /// </summary>
        public static int ExecuteBatch(Context ctx, List<SqlObject> sqlObjects)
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
                        rows += Math.Max(0, cmd.ExecuteNonQuery());
                    }
                }
            });
            return rows;
        }

        /// <summary>The statements (without parameters) in order, in one transaction (the ambient one when there is one);
        /// the rows they affected, added up.</summary>
        public static int ExecuteBatch(Context ctx, List<string> sqlList)
        {
            return sqlList == null ? 0 : ExecuteBatch(ctx, sqlList.Select(sql => new SqlObject(sql)).ToList());
        }

        /// <summary>The statements in order, batchSize of them per round trip, in one transaction (the ambient one when there is one).</summary>
        public static void ExecuteBatch(Context ctx, List<string> sqlList, int batchSize)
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
                    string sql = string.Join(";\n", sqlList.Skip(i).Take(size));
                    using (DbCommand cmd = CreateCommand(conn, sql, null, CommandType.Text))
                    {
                        cmd.Transaction = tx;
                        cmd.ExecuteNonQuery();
                    }
                }
            });
        }

        /// <summary>The rows of the table inserted into tableName (columns named as the DataTable's), values as parameters, in one transaction.</summary>
        public static void BulkInserts(Context ctx, string tableName, string unused, DataTable table)
        {
            if (table == null || table.Rows.Count == 0)
            {
                return;
            }
            List<string> columns = table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", tableName, string.Join(",", columns),
                string.Join(",", columns.Select((c, i) => "@p" + i)));
            RunInTransaction(ctx, (conn, tx) =>
            {
                foreach (DataRow row in table.Rows)
                {
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.Transaction = tx;
                        for (int i = 0; i < columns.Count; i++)
                        {
                            cmd.Parameters.Add(new NpgsqlParameter("@p" + i, row[i] ?? DBNull.Value));
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
            });
        }

        /// <summary>Whether the table exists in the database's current schema (name compared case-insensitively).</summary>
        public static bool IsExistTable(Context ctx, string tableName)
        {
            return ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM information_schema.tables WHERE table_schema = current_schema() AND lower(table_name) = lower(@name)", 0L,
                new SqlParam("@name", KDDbType.String, tableName)) > 0;
        }

        /// <summary>Whether the table has the column (names compared case-insensitively).</summary>
        public static bool IsExistTableField(Context ctx, string tableName, string fieldName)
        {
            return ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM information_schema.columns WHERE table_schema = current_schema() AND lower(table_name) = lower(@name) AND lower(column_name) = lower(@field)", 0L,
                new SqlParam("@name", KDDbType.String, tableName), new SqlParam("@field", KDDbType.String, fieldName)) > 0;
        }

        private static void RunInTransaction(Context ctx, Action<DbConnection, DbTransaction> work)
        {
            using (DbConnection conn = OpenConnection(ctx))
            {
                if (System.Transactions.Transaction.Current != null)
                {
                    // The connection is enlisted in the ambient transaction (KDTransactionScope).
                    work(conn, null);
                    return;
                }
                using (DbTransaction tx = conn.BeginTransaction())
                {
                    work(conn, tx);
                    tx.Commit();
                }
            }
        }

        private static DbConnection OpenConnection(Context ctx)
        {
            string connectionString = ConfigurationManager.AppSettings[ConnectionStringKey];
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ConfigurationErrorsException(string.Format("appSettings \"{0}\" (the data centre's connection string) is not set.", ConnectionStringKey));
            }
            NpgsqlConnection conn = new NpgsqlConnection(connectionString);
            try
            {
                conn.Open();
                PrepareDatabase(conn, connectionString);
            }
            catch
            {
                conn.Dispose();
                throw;
            }
            return conn;
        }

        private static readonly HashSet<string> preparedDatabases = new HashSet<string>();

        /// <summary>
        /// Once per database in a process: the platform's SQL compares text keys with whole numbers as its databases do
        /// (implicitly, blank text as 0, e.g. "u1.FPARENTINTERID = v1.FID" with a text column); PostgreSQL has no such
        /// comparison, so = and &lt;&gt; of (text, bigint) and (bigint, text) are made in the current schema when missing; so are the
        /// comparisons of a date-time with text (e.g. "FDeliveryDate &gt;= @BEGINDATE" with a text value), the text read as a timestamp.
        /// </summary>
        private static void PrepareDatabase(NpgsqlConnection conn, string connectionString)
        {
            lock (preparedDatabases)
            {
                if (preparedDatabases.Contains(connectionString))
                {
                    return;
                }
                using (NpgsqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = @"DO $ksql$ BEGIN
IF NOT EXISTS (SELECT 1 FROM pg_operator o JOIN pg_namespace n ON n.oid = o.oprnamespace WHERE o.oprname = '<>' AND o.oprleft = 'bigint'::regtype AND o.oprright = 'text'::regtype AND n.nspname = current_schema()) THEN
CREATE OR REPLACE FUNCTION ksql_text_number(text) RETURNS numeric LANGUAGE sql IMMUTABLE AS $f$ SELECT CAST(COALESCE(NULLIF(TRIM($1), ''), '0') AS numeric) $f$;
CREATE OR REPLACE FUNCTION ksql_eq_text_int8(text, bigint) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT ksql_text_number($1) = $2 $f$;
CREATE OR REPLACE FUNCTION ksql_eq_int8_text(bigint, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT $1 = ksql_text_number($2) $f$;
CREATE OR REPLACE FUNCTION ksql_ne_text_int8(text, bigint) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT ksql_text_number($1) <> $2 $f$;
CREATE OR REPLACE FUNCTION ksql_ne_int8_text(bigint, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $f$ SELECT $1 <> ksql_text_number($2) $f$;
IF NOT EXISTS (SELECT 1 FROM pg_operator o JOIN pg_namespace n ON n.oid = o.oprnamespace WHERE o.oprname = '=' AND o.oprleft = 'text'::regtype AND o.oprright = 'bigint'::regtype AND n.nspname = current_schema()) THEN
CREATE OPERATOR = (LEFTARG = text, RIGHTARG = bigint, FUNCTION = ksql_eq_text_int8); END IF;
IF NOT EXISTS (SELECT 1 FROM pg_operator o JOIN pg_namespace n ON n.oid = o.oprnamespace WHERE o.oprname = '=' AND o.oprleft = 'bigint'::regtype AND o.oprright = 'text'::regtype AND n.nspname = current_schema()) THEN
CREATE OPERATOR = (LEFTARG = bigint, RIGHTARG = text, FUNCTION = ksql_eq_int8_text); END IF;
IF NOT EXISTS (SELECT 1 FROM pg_operator o JOIN pg_namespace n ON n.oid = o.oprnamespace WHERE o.oprname = '<>' AND o.oprleft = 'text'::regtype AND o.oprright = 'bigint'::regtype AND n.nspname = current_schema()) THEN
CREATE OPERATOR <> (LEFTARG = text, RIGHTARG = bigint, FUNCTION = ksql_ne_text_int8); END IF;
CREATE OPERATOR <> (LEFTARG = bigint, RIGHTARG = text, FUNCTION = ksql_ne_int8_text);
END IF;
EXCEPTION WHEN duplicate_function OR duplicate_object OR unique_violation THEN NULL;
END $ksql$;
DO $ksql$ DECLARE op text[]; BEGIN
IF NOT EXISTS (SELECT 1 FROM pg_operator o JOIN pg_namespace n ON n.oid = o.oprnamespace WHERE o.oprname = '>=' AND o.oprleft = 'timestamp'::regtype AND o.oprright = 'text'::regtype AND n.nspname = current_schema()) THEN
FOREACH op SLICE 1 IN ARRAY ARRAY[['=', 'eq'], ['<>', 'ne'], ['<', 'lt'], ['<=', 'le'], ['>', 'gt'], ['>=', 'ge']] LOOP
EXECUTE format('CREATE OR REPLACE FUNCTION ksql_%s_ts_text(timestamp, text) RETURNS boolean LANGUAGE sql STABLE AS $f$ SELECT $1 %s CAST($2 AS timestamp) $f$', op[2], op[1]);
EXECUTE format('CREATE OR REPLACE FUNCTION ksql_%s_text_ts(text, timestamp) RETURNS boolean LANGUAGE sql STABLE AS $f$ SELECT CAST($1 AS timestamp) %s $2 $f$', op[2], op[1]);
EXECUTE format('CREATE OPERATOR %s (LEFTARG = timestamp, RIGHTARG = text, FUNCTION = ksql_%s_ts_text)', op[1], op[2]);
EXECUTE format('CREATE OPERATOR %s (LEFTARG = text, RIGHTARG = timestamp, FUNCTION = ksql_%s_text_ts)', op[1], op[2]);
END LOOP;
END IF;
EXCEPTION WHEN duplicate_function OR duplicate_object OR unique_violation THEN NULL;
END $ksql$";
                    cmd.ExecuteNonQuery();
                }
                preparedDatabases.Add(connectionString);
            }
        }

        private static DbCommand CreateCommand(DbConnection conn, string strSQL, IEnumerable<SqlParam> paramList, CommandType cmdtype)
        {
            NpgsqlCommand cmd = (NpgsqlCommand)conn.CreateCommand();
            // The connection is PostgreSQL: the given KSQL text is translated to its dialect when run.
            cmd.CommandText = cmdtype == CommandType.Text ? KSqlTranslator.ToPostgreSql(strSQL) : strSQL;
            cmd.CommandType = cmdtype;
            if (paramList != null)
            {
                foreach (SqlParam param in paramList)
                {
                    if (param != null)
                    {
                        cmd.Parameters.Add(CreateParameter(param));
                    }
                }
            }
            return cmd;
        }

        private static NpgsqlParameter CreateParameter(SqlParam param)
        {
            NpgsqlParameter p = new NpgsqlParameter();
            p.ParameterName = param.Name;
            p.Direction = param.Direction;
            if (param.Size > 0)
            {
                p.Size = param.Size;
            }
            object value = param.Value;
            switch (param.KDDbType)
            {
                case KDDbType.udt_inttable:
                case KDDbType.Int64Array:
                    // A list of ids as one parameter: a bigint[] array.
                    p.NpgsqlDbType = NpgsqlDbType.Array | NpgsqlDbType.Bigint;
                    p.Value = ToArray(value, x => Convert.ToInt64(x));
                    return p;
                case KDDbType.Int32Array:
                    p.NpgsqlDbType = NpgsqlDbType.Array | NpgsqlDbType.Integer;
                    p.Value = ToArray(value, x => Convert.ToInt32(x));
                    return p;
                case KDDbType.udt_varchartable:
                case KDDbType.udt_nvarchartable:
                case KDDbType.StringArray:
                    p.NpgsqlDbType = NpgsqlDbType.Array | NpgsqlDbType.Varchar;
                    p.Value = ToArray(value, x => Convert.ToString(x));
                    return p;
                case KDDbType.Object:
                case KDDbType.Udt:
                case KDDbType.Binary:
                    // A list (not bytes) given to these is a list parameter, e.g. ids for TABLE(fn_StrSplit(@P, ',', 1)).
                    if (!(value is IEnumerable) || value is string || value is byte[])
                    {
                        break;
                    }
                    goto case KDDbType.ParameterCommon;
                case KDDbType.ParameterCommon:
                    // A list (here or given as an object) as an array of its items' kind: whole numbers as bigint[], anything else as varchar[].
                    if (value is IEnumerable && !(value is string) && ((IEnumerable)value).Cast<object>().All(x => x is long || x is int || x is short))
                    {
                        p.NpgsqlDbType = NpgsqlDbType.Array | NpgsqlDbType.Bigint;
                        p.Value = ToArray(value, x => Convert.ToInt64(x));
                    }
                    else
                    {
                        p.NpgsqlDbType = NpgsqlDbType.Array | NpgsqlDbType.Varchar;
                        p.Value = ToArray(value, x => Convert.ToString(x));
                    }
                    return p;
                case KDDbType.String:
                    // A number given to a text parameter (e.g. a count set into an integer column) goes as the number it is.
                    if (!(value is int || value is long || value is short || value is decimal || value is double))
                    {
                        p.DbType = DbType.String;
                    }
                    break;
                default:
                    p.DbType = (DbType)param.KDDbType;
                    break;
            }
            if (value != null && !(value is string) && !(value is byte[]) && value is IEnumerable)
            {
                if (param.KDDbType == KDDbType.Int64 || param.KDDbType == KDDbType.Int32 || param.KDDbType == KDDbType.Int16)
                {
                    // A list given to a plain whole-number parameter is a bigint[] (as Int64Array), what the KSQL
                    // TABLE(fn_StrSplit(@P, ',', 1)) reading it expects.
                    p.NpgsqlDbType = NpgsqlDbType.Array | NpgsqlDbType.Bigint;
                    p.Value = ToArray(value, x => Convert.ToInt64(x));
                    return p;
                }
                // A list given to a plain string parameter is a varchar[] (as StringArray), what TABLE(fn_StrSplit(@P, ',', 2)) reading it expects.
                p.NpgsqlDbType = NpgsqlDbType.Array | NpgsqlDbType.Varchar;
                p.Value = ToArray(value, x => Convert.ToString(x));
                return p;
            }
            Type valueType;
            if (value is string && ValueTypes.TryGetValue(p.DbType, out valueType))
            {
                // Text given to a parameter of another type is converted to it, as SQL Server converts it (e.g. a key's text to Int64).
                value = Convert.ChangeType(value, valueType, System.Globalization.CultureInfo.InvariantCulture);
            }
            p.Value = value ?? DBNull.Value;
            return p;
        }

        private static readonly Dictionary<DbType, Type> ValueTypes = new Dictionary<DbType, Type>
        {
            { DbType.Int16, typeof(short) }, { DbType.Int32, typeof(int) }, { DbType.Int64, typeof(long) }, { DbType.Decimal, typeof(decimal) },
            { DbType.Double, typeof(double) }, { DbType.Date, typeof(DateTime) }, { DbType.DateTime, typeof(DateTime) },
        };

        private static object ToArray<TElement>(object value, Func<object, TElement> convert)
        {
            if (value == null || value is DBNull)
            {
                return DBNull.Value;
            }
            IEnumerable items = (value is IEnumerable && !(value is string)) ? (IEnumerable)value : new object[] { value };
            return items.Cast<object>().Select(convert).ToArray();
        }

        private static void ReadOutputParams(DbCommand cmd, IEnumerable<SqlParam> paramList)
        {
            if (paramList == null)
            {
                return;
            }
            int index = 0;
            foreach (SqlParam param in paramList)
            {
                if (param == null)
                {
                    continue;
                }
                if (param.Direction != ParameterDirection.Input)
                {
                    object value = cmd.Parameters[index].Value;
                    param.Value = value is DBNull ? null : value;
                }
                index++;
            }
        }
    }
}
