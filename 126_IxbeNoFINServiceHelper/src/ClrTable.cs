// IxbeNo.FIN.ServiceHelper: reads and writes the finance configuration entities of 077 (ClrDataEntity classes whose
// table and columns their DataEntityType/SimpleProperty aliases name) with plain SQL; the platform's data manager
// maps dynamic types only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.ServiceHelper
{
    /// <summary>
    /// Maps a CLR entity type to SQL by reflection. The table name comes from the DataEntityType
    /// alias, and the columns come from public settable properties that carry SimpleProperty.
    /// </summary>
    internal static class ClrTable
    {
        private static string TableOf(Type type)
        {
            DataEntityTypeAttribute attribute = (DataEntityTypeAttribute)type.GetCustomAttributes(typeof(DataEntityTypeAttribute), true).FirstOrDefault();
            if (attribute == null || string.IsNullOrWhiteSpace(attribute.Alias))
            {
                // A type without an alias cannot be read or saved, so this fails before any SQL is
                // built.
                throw new InvalidOperationException(type.Name + " names no table");
            }
            return attribute.Alias;
        }

        private static List<Tuple<PropertyInfo, SimplePropertyAttribute>> ColumnsOf(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => Tuple.Create(p, (SimplePropertyAttribute)p.GetCustomAttributes(typeof(SimplePropertyAttribute), true).FirstOrDefault()))
                .Where(t => t.Item2 != null && t.Item1.CanWrite)
                .Select(t => Tuple.Create(t.Item1, t.Item2)).ToList();
        }

        private static string ColumnName(Tuple<PropertyInfo, SimplePropertyAttribute> column)
        {
            // An empty alias falls back to the property name, so the property Name maps to the
            // column Name.
            return string.IsNullOrWhiteSpace(column.Item2.Alias) ? column.Item1.Name : column.Item2.Alias;
        }

        /// <summary>The rows meeting the caller's filter (a WHERE clause over the table's columns; empty for all).</summary>
        internal static List<T> Select<T>(Context ctx, string filter, params SqlParam[] paras) where T : new()
        {
            List<Tuple<PropertyInfo, SimplePropertyAttribute>> columns = ColumnsOf(typeof(T));
            string sql = "SELECT " + string.Join(", ", columns.Select(ColumnName)) + " FROM " + TableOf(typeof(T))
                + (string.IsNullOrWhiteSpace(filter) ? string.Empty : " WHERE " + filter);
            List<T> result = new List<T>();
            foreach (DynamicObject row in Sql.Rows(ctx, sql, paras))
            {
                T entity = new T();
                foreach (Tuple<PropertyInfo, SimplePropertyAttribute> column in columns)
                {
                    object value = row[ColumnName(column)];
                    if (value == null || value is DBNull)
                    {
                        // A null or DBNull value is skipped, so the property keeps the value the
                        // parameterless constructor gave it.
                        continue;
                    }
                    // A nullable property converts to its underlying type, so a database Int32
                    // fills an int? as an int.
                    Type target = Nullable.GetUnderlyingType(column.Item1.PropertyType) ?? column.Item1.PropertyType;
                    // For bool properties, "1" or "true" in any case gives true and any other
                    // value gives false, which matches Param writing "1" and "0".
                    column.Item1.SetValue(entity, target == typeof(bool) ? (object)(Convert.ToString(value) == "1" || string.Equals(Convert.ToString(value), "true", StringComparison.OrdinalIgnoreCase))
                        : Convert.ChangeType(value, target), null);
                }
                result.Add(entity);
            }
            return result;
        }

        /// <summary>Each entity's row is replaced (deleted by its primary key, then inserted).</summary>
        internal static void Save<T>(Context ctx, IEnumerable<T> entities)
        {
            List<Tuple<PropertyInfo, SimplePropertyAttribute>> columns = ColumnsOf(typeof(T));
            // The key is the first column flagged as a primary key; First throws when no column is
            // flagged.
            Tuple<PropertyInfo, SimplePropertyAttribute> key = columns.First(c => c.Item2.IsPrimaryKey || c.Item2.PrimaryKey);
            string table = TableOf(typeof(T));
            string insert = "INSERT INTO " + table + " (" + string.Join(", ", columns.Select(ColumnName)) + ") VALUES ("
                + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
            foreach (T entity in entities)
            {
                // Each entity is deleted by its key and then inserted with all its columns, so an
                // existing row is replaced and a new one is added.
                DBUtils.Execute(ctx, "DELETE FROM " + table + " WHERE " + ColumnName(key) + " = @Key", Param("@Key", key.Item1.GetValue(entity, null)));
                DBUtils.Execute(ctx, insert, columns.Select((c, i) => Param("@p" + i, c.Item1.GetValue(entity, null))).ToArray());
            }
        }

        private static SqlParam Param(string name, object value)
        {
            if (value is long || value is int || value is short)
            {
                // Int, short and long all go as Int64, and double goes as Decimal below.
                return new SqlParam(name, KDDbType.Int64, Convert.ToInt64(value));
            }
            if (value is decimal || value is double)
            {
                return new SqlParam(name, KDDbType.Decimal, Convert.ToDecimal(value));
            }
            if (value is DateTime)
            {
                return new SqlParam(name, KDDbType.DateTime, value);
            }
            if (value is bool)
            {
                return new SqlParam(name, KDDbType.String, (bool)value ? "1" : "0");
            }
            // A null value is written as an empty string rather than NULL; any other type is sent
            // as its string form.
            return new SqlParam(name, KDDbType.String, value == null ? string.Empty : Convert.ToString(value));
        }
    }
}
