/*
 * Writes and reads back-app compute tasks as rows of one table, building INSERT, UPDATE and SELECT
 * statements from a column list taken once by reflection. Each write first calls
 * SerializeProperties and then sends every mapped property as a parameter. Read fills a new
 * BackAppTask column by column and calls DeserializeProperties only after all columns are set.
 * Create, Update and Read all use the same Columns list, so column names, parameter names and
 * reader positions stay in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Computing;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Computing.Repositories
{
    /// <summary>
    /// The back-app compute tasks of a data centre, kept in the table of BackAppTask (T_BOS_BACKAPPTASK): one row per
    /// task, keyed by ComputeId, one column per simple property of the task (its Alias, else the property name).
    /// The context, properties and log go in as their serialized strings (SerializeProperties) and come back through
    /// DeserializeProperties.
    /// </summary>
    public class BackAppTaskRepository
    {
        private const string KeyColumn = "ComputeId";

        /// <summary>
        /// The table name is the Alias of BackAppTask's DataEntityType attribute, read once when
        /// the class is first used.
        /// </summary>
        private static readonly string TableName = ((DataEntityTypeAttribute)Attribute.GetCustomAttribute(typeof(BackAppTask), typeof(DataEntityTypeAttribute))).Alias;

        private static readonly List<KeyValuePair<string, PropertyInfo>> Columns = typeof(ComputeTask).GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Select(p => new { Property = p, Attr = (SimplePropertyAttribute)Attribute.GetCustomAttribute(p, typeof(SimplePropertyAttribute)) })
            .Where(x => x.Attr != null && x.Property.CanRead && x.Property.CanWrite)
            .Select(x => new KeyValuePair<string, PropertyInfo>(string.IsNullOrEmpty(x.Attr.Alias) ? x.Property.Name : x.Attr.Alias, x.Property))
            .ToList();

        private readonly Context _ctx;

        public BackAppTaskRepository(Context ctx)
        {
            this._ctx = ctx;
        }

        /// <summary>Stores the task as a new row.</summary>
        public void Create(ComputeTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            // Serialization runs before any value is read, so the string properties written are
            // the ones it has just produced.
            task.SerializeProperties(false);
            // Parameters are named by position: the third column gets @p2.
            List<SqlParam> paramList = Columns.Select((c, i) => ToParam("@p" + i, c.Value, task)).ToList();
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", TableName,
                string.Join(",", Columns.Select(c => c.Key)), string.Join(",", paramList.Select(p => p.Name)));
            DBUtils.Execute(this._ctx, sql, paramList);
        }

        /// <summary>Writes the task's current values over its row (the one with its ComputeId).</summary>
        public void Update(BackAppTask task, bool completeAfter)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            task.SerializeProperties(completeAfter);
            // The key column is left out of SET and bound last as @key from task.ComputeId, so the
            // @p indices count only the other columns.
            List<KeyValuePair<string, PropertyInfo>> columns = Columns.Where(c => c.Key != KeyColumn).ToList();
            List<SqlParam> paramList = columns.Select((c, i) => ToParam("@p" + i, c.Value, task)).ToList();
            string sql = string.Format("UPDATE {0} SET {1} WHERE {2} = @key", TableName,
                string.Join(",", columns.Select((c, i) => c.Key + " = " + paramList[i].Name)), KeyColumn);
            paramList.Add(new SqlParam("@key", KDDbType.String, task.ComputeId));
            DBUtils.Execute(this._ctx, sql, paramList);
        }

        /// <summary>The stored tasks with the given ComputeIds, their context, properties and log restored.</summary>
        public ComputeTask[] Read(string[] taskIds)
        {
            if (taskIds == null || taskIds.Length == 0)
            {
                // Null or empty input returns an empty array without querying, which also avoids
                // building an empty IN list.
                return new ComputeTask[0];
            }
            List<SqlParam> paramList = taskIds.Select((id, i) => new SqlParam("@id" + i, KDDbType.String, id)).ToList();
            string sql = string.Format("SELECT {0} FROM {1} WHERE {2} IN ({3})", string.Join(",", Columns.Select(c => c.Key)),
                TableName, KeyColumn, string.Join(",", paramList.Select(p => p.Name)));
            List<ComputeTask> tasks = new List<ComputeTask>();
            using (IDataReader reader = DBUtils.ExecuteReader(this._ctx, sql, paramList))
            {
                // Rows come back in the database's order, not the order of taskIds; an id with no
                // row yields nothing.
                while (reader.Read())
                {
                    BackAppTask task = new BackAppTask();
                    for (int i = 0; i < Columns.Count; i++)
                    {
                        object value = reader.GetValue(i);
                        // A NULL column leaves the property at the value new BackAppTask gives it.
                        if (value == null || value == DBNull.Value)
                        {
                            continue;
                        }
                        Type type = Columns[i].Value.PropertyType;
                        // Enums are stored as integers and turned back with Enum.ToObject; other
                        // types go through Convert.ChangeType.
                        Columns[i].Value.SetValue(task, type.IsEnum ? Enum.ToObject(type, Convert.ToInt32(value)) : Convert.ChangeType(value, type));
                    }
                    task.DeserializeProperties();
                    tasks.Add(task);
                }
            }
            return tasks.ToArray();
        }

        private static SqlParam ToParam(string name, PropertyInfo property, ComputeTask task)
        {
            object value = property.GetValue(task);
            Type type = property.PropertyType;
            if (type.IsEnum)
            {
                return new SqlParam(name, KDDbType.Int32, Convert.ToInt32(value));
            }
            if (type == typeof(int))
            {
                return new SqlParam(name, KDDbType.Int32, value);
            }
            if (type == typeof(long))
            {
                return new SqlParam(name, KDDbType.Int64, value);
            }
            // Enums go as Int32, and int and long keep their width. Every other property is sent
            // as String, and as DBNull when the value is null or not a string.
            return new SqlParam(name, KDDbType.String, (object)(value as string) ?? DBNull.Value);
        }
    }
}
