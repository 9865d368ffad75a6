using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Npgsql;
using NpgsqlTypes;

namespace Kingdee.BOS.App.Data
{
    public static partial class DBUtils
    {
        private const string BatchKeys = "BSP_KEYS";

        /// <summary>
        /// For each row of the parameter's DataTable: UPDATE the table SET each set expression's column to the row's value
        /// WHERE each where expression's column equals the row's value (and WhereSql, and whereSql when given). The rows go
        /// in order, in one transaction; the rows the updates affected, added up.
        /// </summary>
        public static int BatchUpdate(Context ctx, BatchSqlParam param)
        {
            return BatchUpdate(ctx, param, null);
        }

        public static int BatchUpdate(Context ctx, BatchSqlParam param, string whereSql)
        {
            if (param == null || param.SetExpressions.Count == 0)
            {
                return 0;
            }
            StringBuilder sql = new StringBuilder("UPDATE ").Append(param.TableName);
            if (!string.IsNullOrWhiteSpace(param.TableAliases))
            {
                sql.Append(" ").Append(param.TableAliases);
            }
            sql.Append(" SET ").Append(string.Join(", ", param.SetExpressions.Select((e, i) => e.TableColumnName + " = " + (e.ExpressionFormat == null ? "@S" + i : string.Format(e.ExpressionFormat, "@S" + i)))));
            return ExecutePerRow(ctx, param, sql, whereSql, param.SetExpressions.Select((e, i) => new KeyValuePair<string, BatchSqlExpression>("@S" + i, e)));
        }

        /// <summary>For each row of the parameter's DataTable: DELETE the table's rows whose where expressions' columns equal the row's values (and WhereSql/whereSql).</summary>
        public static int BatchDelete(Context ctx, BatchSqlParam param, string whereSql)
        {
            if (param == null)
            {
                return 0;
            }
            StringBuilder sql = new StringBuilder("DELETE FROM ").Append(param.TableName);
            if (!string.IsNullOrWhiteSpace(param.TableAliases))
            {
                sql.Append(" ").Append(param.TableAliases);
            }
            return ExecutePerRow(ctx, param, sql, whereSql, Enumerable.Empty<KeyValuePair<string, BatchSqlExpression>>());
        }

        /// <summary>
        /// SELECT fields FROM the table (its alias, its joins) for the table rows whose where expressions' columns equal
        /// the values of some row of the parameter's DataTable (and WhereSql/whereSql). A row of the table comes once
        /// however many DataTable rows match it. The reader owns the connection.
        /// </summary>
        public static IDataReader ExecuteReader(Context ctx, BatchSqlParam param, string fields)
        {
            return ExecuteReader(ctx, param, fields, null);
        }

        public static IDataReader ExecuteReader(Context ctx, BatchSqlParam param, string fields, string whereSql)
        {
            DbConnection conn = OpenConnection(ctx);
            try
            {
                using (NpgsqlCommand cmd = CreateBatchSelect((NpgsqlConnection)conn, param, fields, whereSql))
                {
                    return cmd.ExecuteReader(CommandBehavior.CloseConnection);
                }
            }
            catch
            {
                conn.Dispose();
                throw;
            }
        }

        /// <summary>The rows ExecuteReader(ctx, param, fields, whereSql) gives, as dynamic objects of a type made from the columns.</summary>
        public static DynamicObjectCollection ExecuteDynamicObject(Context ctx, BatchSqlParam param, string fields)
        {
            return ExecuteDynamicObject(ctx, param, fields, null);
        }

        public static DynamicObjectCollection ExecuteDynamicObject(Context ctx, BatchSqlParam param, string fields, string whereSql)
        {
            using (IDataReader reader = ExecuteReader(ctx, param, fields, whereSql))
            {
                return ReadDynamicObjects(reader, null, null);
            }
        }

        /// <summary>
        /// Loads the data entities of the type whose primary key values are the first column of idSql's rows, in that
        /// order (an id given twice comes once; an id with no row is left out). The type's table is its
        /// DataEntityTypeAttribute's Alias (else its name), its key the primary-key simple property; every simple
        /// property that is not DbIgnore is read from the column its Alias names. The objects come marked as loaded
        /// from the database.
        /// </summary>
        public static DynamicObject[] ExecuteObjectsById(Context ctx, string idSql, DynamicObjectType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            DynamicSimpleProperty pk = type.PrimaryKey;
            if (pk == null)
            {
                throw new ArgumentException(string.Format("The type {0} has no primary key property.", type.Name), "type");
            }
            List<object> ids = new List<object>();
            HashSet<string> seen = new HashSet<string>();
            using (IDataReader reader = ExecuteReader(ctx, idSql))
            {
                while (reader.Read())
                {
                    object id = reader.GetValue(0);
                    if (!(id is DBNull) && seen.Add(Convert.ToString(id)))
                    {
                        ids.Add(id);
                    }
                }
            }
            if (ids.Count == 0)
            {
                return new DynamicObject[0];
            }
            DataEntityTypeAttribute entity = type.GetCustomAttributes(typeof(DataEntityTypeAttribute), true).OfType<DataEntityTypeAttribute>().FirstOrDefault();
            string table = entity != null && !string.IsNullOrWhiteSpace(entity.Alias) ? entity.Alias : type.Name;
            List<DynamicSimpleProperty> properties = type.Properties.OfType<DynamicSimpleProperty>().Where(p => !p.IsDbIgnore).ToList();
            if (!properties.Contains(pk))
            {
                properties.Insert(0, pk);
            }
            int pkIndex = properties.IndexOf(pk);
            // The ids go as one array parameter of the key column's kind (text for anything but whole numbers).
            NpgsqlParameter idParam;
            string match = pk.Alias + " = ANY(@IDS)";
            if (ids.All(id => id is long || id is int || id is short))
            {
                idParam = new NpgsqlParameter("@IDS", NpgsqlDbType.Array | NpgsqlDbType.Bigint) { Value = ids.Select(id => Convert.ToInt64(id)).ToArray() };
            }
            else if (ids.All(id => id is decimal))
            {
                idParam = new NpgsqlParameter("@IDS", NpgsqlDbType.Array | NpgsqlDbType.Numeric) { Value = ids.Select(id => Convert.ToDecimal(id)).ToArray() };
            }
            else
            {
                idParam = new NpgsqlParameter("@IDS", NpgsqlDbType.Array | NpgsqlDbType.Varchar) { Value = ids.Select(id => Convert.ToString(id)).ToArray() };
                match = "CAST(" + pk.Alias + " AS VARCHAR) = ANY(@IDS)";
            }
            string sql = string.Format("SELECT {0} FROM {1} WHERE {2}", string.Join(", ", properties.Select(p => p.Alias)), table, match);
            Dictionary<string, DynamicObject> loaded = new Dictionary<string, DynamicObject>();
            using (DbConnection conn = OpenConnection(ctx))
            using (NpgsqlCommand cmd = ((NpgsqlConnection)conn).CreateCommand())
            {
                cmd.CommandText = KSqlTranslator.ToPostgreSql(sql);
                cmd.Parameters.Add(idParam);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        DynamicObject obj = new DynamicObject(type);
                        for (int i = 0; i < properties.Count; i++)
                        {
                            object value = reader.GetValue(i);
                            properties[i].SetValue(obj, value is DBNull ? null : value);
                        }
                        type.SetFromDatabase(obj);
                        loaded[Convert.ToString(reader.GetValue(pkIndex))] = obj;
                    }
                }
            }
            List<DynamicObject> result = new List<DynamicObject>();
            foreach (object id in ids)
            {
                DynamicObject obj;
                if (loaded.TryGetValue(Convert.ToString(id), out obj))
                {
                    result.Add(obj);
                }
            }
            return result.ToArray();
        }

        /// <summary>Runs the statement once per DataTable row with the row's values (set and where expressions) as parameters, in one transaction.</summary>
        private static int ExecutePerRow(Context ctx, BatchSqlParam param, StringBuilder sql, string whereSql, IEnumerable<KeyValuePair<string, BatchSqlExpression>> setParams)
        {
            if (param.Table == null || param.Table.Rows.Count == 0)
            {
                return 0;
            }
            List<KeyValuePair<string, BatchSqlExpression>> values = setParams.ToList();
            List<string> conditions = new List<string>();
            for (int i = 0; i < param.WhereExpressions.Count; i++)
            {
                conditions.Add(ColumnOf(param, param.WhereExpressions[i]) + " = @W" + i);
                values.Add(new KeyValuePair<string, BatchSqlExpression>("@W" + i, param.WhereExpressions[i]));
            }
            AddWhere(conditions, param.WhereSql);
            AddWhere(conditions, whereSql);
            if (conditions.Count > 0)
            {
                sql.Append(" WHERE ").Append(string.Join(" AND ", conditions));
            }
            string text = KSqlTranslator.ToPostgreSql(sql.ToString());
            int rows = 0;
            RunInTransaction(ctx, (conn, tx) =>
            {
                foreach (DataRow row in param.Table.Rows)
                {
                    using (NpgsqlCommand cmd = ((NpgsqlConnection)conn).CreateCommand())
                    {
                        cmd.CommandText = text;
                        cmd.Transaction = (NpgsqlTransaction)tx;
                        foreach (KeyValuePair<string, BatchSqlExpression> value in values)
                        {
                            cmd.Parameters.Add(CreateRowParameter(value.Key, value.Value.DbType, row[value.Value.DataTableColumnName]));
                        }
                        rows += Math.Max(0, cmd.ExecuteNonQuery());
                    }
                }
            });
            return rows;
        }

        /// <summary>
        /// SELECT fields FROM table alias joins, joined with the distinct key tuples of the DataTable rows: each where
        /// expression's DataTable column goes as one array parameter, the arrays unnested side by side into rows.
        /// </summary>
        private static NpgsqlCommand CreateBatchSelect(NpgsqlConnection conn, BatchSqlParam param, string fields, string whereSql)
        {
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }
            NpgsqlCommand cmd = conn.CreateCommand();
            StringBuilder sql = new StringBuilder("SELECT ").Append(string.IsNullOrWhiteSpace(fields) ? "*" : fields)
                .Append(" FROM ").Append(param.TableName);
            if (!string.IsNullOrWhiteSpace(param.TableAliases))
            {
                sql.Append(" ").Append(param.TableAliases);
            }
            foreach (string join in param.JoinExpressions)
            {
                sql.Append(" ").Append(join);
            }
            List<string> conditions = new List<string>();
            if (param.WhereExpressions.Count > 0)
            {
                List<string> arrays = new List<string>();
                List<string> columns = new List<string>();
                List<string> matches = new List<string>();
                DataRowCollection rows = param.Table == null ? null : param.Table.Rows;
                for (int i = 0; i < param.WhereExpressions.Count; i++)
                {
                    BatchSqlExpression e = param.WhereExpressions[i];
                    NpgsqlParameter p = CreateKeyArray("@K" + i, e.DbType, rows == null ? new object[0] : rows.Cast<DataRow>().Select(r => r[e.DataTableColumnName]).ToArray());
                    cmd.Parameters.Add(p);
                    arrays.Add(p.ParameterName);
                    columns.Add("K" + i);
                    // Text keys are compared with the column as text, so a key column of any kind matches them.
                    bool text = p.NpgsqlDbType == (NpgsqlDbType.Array | NpgsqlDbType.Varchar);
                    matches.Add((text ? "CAST(" + ColumnOf(param, e) + " AS VARCHAR)" : ColumnOf(param, e)) + " = " + BatchKeys + ".K" + i);
                }
                sql.AppendFormat(" INNER JOIN (SELECT DISTINCT * FROM unnest({0}) AS {1}({2})) {1} ON {3}",
                    string.Join(", ", arrays), BatchKeys, string.Join(", ", columns), string.Join(" AND ", matches));
            }
            AddWhere(conditions, param.WhereSql);
            AddWhere(conditions, whereSql);
            if (conditions.Count > 0)
            {
                sql.Append(" WHERE ").Append(string.Join(" AND ", conditions));
            }
            cmd.CommandText = KSqlTranslator.ToPostgreSql(sql.ToString());
            return cmd;
        }

        private static void AddWhere(List<string> conditions, string where)
        {
            if (!string.IsNullOrWhiteSpace(where))
            {
                conditions.Add("(" + where + ")");
            }
        }

        /// <summary>The table column of an expression with its alias: the one given, else the table's alias when set.</summary>
        private static string ColumnOf(BatchSqlParam param, BatchSqlExpression e)
        {
            string alias = !string.IsNullOrWhiteSpace(e.TableAlias) ? e.TableAlias : param.TableAliases;
            return string.IsNullOrWhiteSpace(alias) ? e.TableColumnName : alias.Trim() + "." + e.TableColumnName;
        }

        private static bool IsText(KDDbType type)
        {
            switch (type)
            {
                case KDDbType.AnsiString:
                case KDDbType.String:
                case KDDbType.AnsiStringFixedLength:
                case KDDbType.StringFixedLength:
                case KDDbType.Xml:
                case KDDbType.Guid:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>A row value as a parameter of its declared kind; text goes untyped, so the column it meets gives its type.</summary>
        private static NpgsqlParameter CreateRowParameter(string name, KDDbType type, object value)
        {
            NpgsqlParameter p = new NpgsqlParameter();
            p.ParameterName = name;
            if (value == null || value is DBNull)
            {
                p.Value = DBNull.Value;
                if (!IsText(type) && type != KDDbType.Object)
                {
                    p.DbType = (DbType)type;
                }
                else
                {
                    p.NpgsqlDbType = NpgsqlDbType.Unknown;
                }
                return p;
            }
            if (IsText(type))
            {
                p.NpgsqlDbType = NpgsqlDbType.Unknown;
                p.Value = Convert.ToString(value);
                return p;
            }
            switch (type)
            {
                case KDDbType.Int64:
                    p.NpgsqlDbType = NpgsqlDbType.Bigint;
                    p.Value = Convert.ToInt64(value);
                    return p;
                case KDDbType.Int32:
                case KDDbType.Int16:
                    p.NpgsqlDbType = NpgsqlDbType.Integer;
                    p.Value = Convert.ToInt32(value);
                    return p;
                case KDDbType.Decimal:
                case KDDbType.Currency:
                case KDDbType.VarNumeric:
                case KDDbType.Double:
                case KDDbType.Single:
                    p.NpgsqlDbType = NpgsqlDbType.Numeric;
                    p.Value = Convert.ToDecimal(value);
                    return p;
                case KDDbType.DateTime:
                case KDDbType.DateTime2:
                case KDDbType.Date:
                    p.NpgsqlDbType = NpgsqlDbType.Timestamp;
                    p.Value = Convert.ToDateTime(value);
                    return p;
                case KDDbType.Boolean:
                    p.NpgsqlDbType = NpgsqlDbType.Boolean;
                    p.Value = Convert.ToBoolean(value);
                    return p;
                default:
                    p.Value = value;
                    return p;
            }
        }

        /// <summary>The DataTable column's values as one array parameter of the declared kind (text when the kind has no array here).</summary>
        private static NpgsqlParameter CreateKeyArray(string name, KDDbType type, object[] values)
        {
            Func<object, bool> isNull = v => v == null || v is DBNull;
            switch (type)
            {
                case KDDbType.Int64:
                case KDDbType.Int32:
                case KDDbType.Int16:
                    return new NpgsqlParameter(name, NpgsqlDbType.Array | NpgsqlDbType.Bigint) { Value = values.Select(v => isNull(v) ? (long?)null : Convert.ToInt64(v)).ToArray() };
                case KDDbType.Decimal:
                case KDDbType.Currency:
                case KDDbType.VarNumeric:
                case KDDbType.Double:
                case KDDbType.Single:
                    return new NpgsqlParameter(name, NpgsqlDbType.Array | NpgsqlDbType.Numeric) { Value = values.Select(v => isNull(v) ? (decimal?)null : Convert.ToDecimal(v)).ToArray() };
                case KDDbType.DateTime:
                case KDDbType.DateTime2:
                case KDDbType.Date:
                    return new NpgsqlParameter(name, NpgsqlDbType.Array | NpgsqlDbType.Timestamp) { Value = values.Select(v => isNull(v) ? (DateTime?)null : Convert.ToDateTime(v)).ToArray() };
                default:
                    return new NpgsqlParameter(name, NpgsqlDbType.Array | NpgsqlDbType.Varchar) { Value = values.Select(v => isNull(v) ? null : Convert.ToString(v)).ToArray() };
            }
        }
    }
}
