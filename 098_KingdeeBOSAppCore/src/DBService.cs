using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DbSchema;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Drivers;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.Core
{
    /// <summary>
    /// 数据库服务: the application server's batch execution and id source, over the data layer (DBUtils). It is the
    /// IDBService that 063's ServiceFactory names; keys and references of data entities go through table sequences and
    /// the ORM's data manager; members the data layer has no counterpart for (base-data sequences, schema reading,
    /// reindexing by itself) are not supported.
    /// </summary>
    public class DBService : IDBService
    {
        /// <summary>Each statement with its own parameters, in one transaction; the rows affected, added up.</summary>
        public int ExecuteBatch(Context ctx, List<SqlObject> sqlObjects)
        {
            return DBUtils.ExecuteBatch(ctx, sqlObjects);
        }

        /// <summary>The statements in order, in one transaction; the number of statements run.</summary>
        public int ExecuteBatch(Context ctx, List<string> sqlArray)
        {
            if (sqlArray == null || sqlArray.Count == 0)
            {
                return 0;
            }
            DBUtils.ExecuteBatch(ctx, sqlArray, sqlArray.Count);
            return sqlArray.Count;
        }

        /// <summary>count new string keys (sequential guids, 32 hex digits), each one never handed out before.</summary>
        public string[] GetSequenceString(int count)
        {
            string[] keys = new string[Math.Max(0, count)];
            for (int i = 0; i < keys.Length; i++)
            {
                keys[i] = SequentialGuid.NewGuid().ToString("N");
            }
            return keys;
        }

        public IDataReader ExecuteReader(Context ctx, string strSQL)
        {
            return DBUtils.ExecuteReader(ctx, strSQL);
        }

        public IDataReader ExecuteReader(Context ctx, string strSQL, List<SqlParam> paramList)
        {
            return DBUtils.ExecuteReader(ctx, strSQL, paramList);
        }

        public DataSet ExecuteDataSet(Context ctx, string strSQL)
        {
            return DBUtils.ExecuteDataSet(ctx, strSQL);
        }

        /// <summary>Each query's result as a table of one data set, named by tableNames in order (Table, Table1... when none is given).</summary>
        public DataSet ExecuteDataSet(Context ctx, List<string> sqlArray, string[] tableNames)
        {
            DataSet result = new DataSet();
            for (int i = 0; sqlArray != null && i < sqlArray.Count; i++)
            {
                DataSet one = DBUtils.ExecuteDataSet(ctx, sqlArray[i]);
                DataTable table = one.Tables.Count > 0 ? one.Tables[0] : new DataTable();
                one.Tables.Remove(table);
                table.TableName = tableNames != null && i < tableNames.Length && !string.IsNullOrEmpty(tableNames[i]) ? tableNames[i] : (i == 0 ? "Table" : "Table" + i);
                result.Tables.Add(table);
            }
            return result;
        }

        public DataSet ExecuteDataSet(Context ctx, string strSQL, List<SqlParam> paramList)
        {
            return DBUtils.ExecuteDataSet(ctx, strSQL, paramList);
        }

        public int Execute(Context ctx, string strSQL)
        {
            return DBUtils.Execute(ctx, strSQL);
        }

        public int Execute(Context ctx, string strSQL, List<SqlParam> paramList)
        {
            return DBUtils.Execute(ctx, strSQL, paramList);
        }

        /// <summary>The statements in order, in one transaction, each with this timeout; the number of statements run.</summary>
        public int ExecuteBatchWithTime(Context ctx, List<string> sqlArray, int commandTimeout)
        {
            if (sqlArray == null || sqlArray.Count == 0)
            {
                return 0;
            }
            DBUtils.ExecuteBatchWithTime(ctx, sqlArray, sqlArray.Count, commandTimeout);
            return sqlArray.Count;
        }

        public int ExecuteWithTime(Context ctx, string strSQL, IEnumerable<SqlParam> paramList, int commandTimeout)
        {
            return DBUtils.ExecuteWithTime(ctx, strSQL, paramList == null ? null : paramList.ToList(), commandTimeout);
        }

        public DynamicObjectCollection ExecuteDynamicObject(Context ctx, string strSQL, IDataEntityType dt = null, IDictionary<string, Type> propertyTypeMaps = null, CommandType cmdType = CommandType.Text, params SqlParam[] paramList)
        {
            return DBUtils.ExecuteDynamicObject(ctx, strSQL, dt, propertyTypeMaps, cmdType, paramList);
        }

        public void BulkInserts(Context ctx, string InsertstrSql, string CreateSql, DataTable dt)
        {
            DBUtils.BulkInserts(ctx, InsertstrSql, CreateSql, dt);
        }

        public bool IsExistTable(Context ctx, string tableName)
        {
            return DBUtils.IsExistTable(ctx, tableName);
        }

        public bool IsExistTableField(Context ctx, string tableName, string fieldName)
        {
            return DBUtils.IsExistTableField(ctx, tableName, fieldName);
        }

        /// <summary>A fresh work-table name ("TMP" and 25 hex digits); no table is created.</summary>
        public string CreateTemporaryTableName(Context ctx)
        {
            return "TMP" + Guid.NewGuid().ToString("N").Substring(0, 25).ToUpperInvariant();
        }

        public string[] CreateTemporaryTableName(Context ctx, int count)
        {
            string[] names = new string[Math.Max(0, count)];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = this.CreateTemporaryTableName(ctx);
            }
            return names;
        }

        /// <summary>A fresh work-table name for each prefix (the prefix starts the name when prefixAsTableName).</summary>
        public Dictionary<string, string> CreateTemporaryTableName(Context ctx, string[] prefixItems, bool prefixAsTableName = false)
        {
            Dictionary<string, string> names = new Dictionary<string, string>();
            foreach (string prefix in prefixItems ?? new string[0])
            {
                names[prefix] = prefixAsTableName ? prefix + "_" + Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() : this.CreateTemporaryTableName(ctx);
            }
            return names;
        }

        /// <summary>Gives the work-table names back: the tables that stand under them are dropped.</summary>
        public bool DeleteTemporaryTableName(Context ctx, string[] tablenames)
        {
            foreach (string name in tablenames ?? new string[0])
            {
                if (!string.IsNullOrWhiteSpace(name))
                {
                    DBUtils.DropSessionTemplateTable(ctx, name);
                }
            }
            return true;
        }

        public string CreateSessionTemplateTable(Context ctx, string tableName, string creatSql)
        {
            return DBUtils.CreateSessionTemplateTable(ctx, tableName, creatSql);
        }

        public void DropSessionTemplateTable(Context ctx, string tableName)
        {
            DBUtils.DropSessionTemplateTable(ctx, tableName);
        }

        public ISessionScope CreateNewSessionScope()
        {
            return new SessionScope();
        }

        /// <summary>Runs the create statement (when given), then copies the rows into the table named by the DataTable.</summary>
        public void BulkCopy(Context ctx, string CreateSql, DataTable dt, bool UseTransaction = false)
        {
            if (!string.IsNullOrWhiteSpace(CreateSql))
            {
                DBUtils.Execute(ctx, CreateSql);
            }
            DBUtils.BulkCopy(ctx, dt.TableName, dt, UseTransaction);
        }

        public void BulkCopy(Context ctx, DataTable dt, bool UseTransaction = false)
        {
            DBUtils.BulkCopy(ctx, dt.TableName, dt, UseTransaction);
        }

        public T ExecuteScalar<T>(Context ctx, string strSql, T defaultValue, params SqlParam[] paramList)
        {
            return DBUtils.ExecuteScalar<T>(ctx, strSql, defaultValue, paramList);
        }

        /// <summary>count new ids for the table named by key (its database sequence, see SequenceReader).</summary>
        public int[] GetSequenceInt32(Context ctx, string key, int count)
        {
            return new SequenceReader(ctx).GetSequence<int>(key, count).ToArray();
        }

        /// <summary>count new ids for the table named by key (its database sequence, see SequenceReader).</summary>
        public IEnumerable<long> GetSequenceInt64(Context ctx, string key, int count)
        {
            return new SequenceReader(ctx).GetSequence<long>(key, count);
        }

        public int[] GetBaseDataSequenceInt32(Context ctx, int count) { throw new NotSupportedException(); }

        public IEnumerable<long> GetBaseDataSequenceInt64(Context ctx, int count) { throw new NotSupportedException(); }

        public bool IsExistView(Context ctx, string ViewName) { throw new NotSupportedException(); }

        /// <summary>
        /// Gives each object of the type, and each row of its collection properties (all levels), whose primary key is empty
        /// (null, blank or 0) a new key: a number from the sequence of its table (see GetSequenceInt64; the table is the
        /// type's DataEntityTypeAttribute alias, else its name, as the ORM's data manager names it) or a new string key.
        /// A row keyed in the same column as its owner takes the owner's key when saved and is left as it is.
        /// </summary>
        public void AutoSetPrimaryKey(Context ctx, DynamicObject[] obj, DynamicObjectType dynamicObjectType)
        {
            this.SetPrimaryKeys(ctx, obj == null ? new List<DynamicObject>() : obj.Where(o => o != null).ToList(), dynamicObjectType, null);
        }

        private void SetPrimaryKeys(Context ctx, List<DynamicObject> rows, DynamicObjectType type, DynamicSimpleProperty ownerPk)
        {
            if (rows.Count == 0 || type == null)
            {
                return;
            }
            DynamicSimpleProperty pk = type.PrimaryKey;
            if (pk != null && !(ownerPk != null && string.Equals(pk.Alias, ownerPk.Alias, StringComparison.OrdinalIgnoreCase)))
            {
                List<DynamicObject> keyless = rows.Where(r => IsEmptyKey(pk.GetValue(r))).ToList();
                if (keyless.Count > 0)
                {
                    Type keyType = Nullable.GetUnderlyingType(pk.PropertyType) ?? pk.PropertyType;
                    if (keyType == typeof(string))
                    {
                        string[] keys = this.GetSequenceString(keyless.Count);
                        for (int i = 0; i < keyless.Count; i++)
                        {
                            pk.SetValue(keyless[i], keys[i]);
                        }
                    }
                    else
                    {
                        List<long> keys = this.GetSequenceInt64(ctx, TableOf(type), keyless.Count).ToList();
                        for (int i = 0; i < keyless.Count; i++)
                        {
                            pk.SetValue(keyless[i], Convert.ChangeType(keys[i], keyType));
                        }
                    }
                }
            }
            foreach (DynamicCollectionProperty collection in type.Properties.OfType<DynamicCollectionProperty>())
            {
                List<DynamicObject> children = rows.SelectMany(r => (collection.GetValue(r) as IEnumerable<DynamicObject>) ?? new DynamicObject[0])
                    .Where(c => c != null).ToList();
                this.SetPrimaryKeys(ctx, children, collection.CollectionItemPropertyType, pk);
            }
        }

        /// <summary>The table of a dynamic type: its DataEntityTypeAttribute alias, else its name.</summary>
        private static string TableOf(DynamicObjectType type)
        {
            DataEntityTypeAttribute entity = type.GetCustomAttributes(typeof(DataEntityTypeAttribute), true).OfType<DataEntityTypeAttribute>().FirstOrDefault();
            return entity != null && !string.IsNullOrWhiteSpace(entity.Alias) ? entity.Alias : type.Name;
        }

        private static bool IsEmptyKey(object key)
        {
            if (key == null || key is DBNull)
            {
                return true;
            }
            if (key is string)
            {
                return string.IsNullOrWhiteSpace((string)key) || ((string)key).Trim() == "0";
            }
            try
            {
                return Convert.ToDecimal(key) == 0m;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void VerifyAndCreateSequence(Context ctx, string tableName, bool bIsInt32) { throw new NotSupportedException(); }

        /// <summary>
        /// Fills the reference properties of the objects (and of their collection rows, all levels): a complex property X
        /// left empty whose key stands in the simple property X_Id (the form models' naming) gets the record of that key,
        /// read through the ORM's data manager from the referenced type's tables. Keys not found leave it empty.
        /// </summary>
        public void LoadReferenceObject(Context ctx, DynamicObject[] dataEntities, DynamicObjectType dt, bool bLoadOnlyDbProperty = true)
        {
            this.LoadReferences(ctx, dataEntities == null ? new List<DynamicObject>() : dataEntities.Where(o => o != null).ToList(), dt);
        }

        private void LoadReferences(Context ctx, List<DynamicObject> rows, DynamicObjectType type)
        {
            if (rows.Count == 0 || type == null)
            {
                return;
            }
            foreach (DynamicComplexProperty reference in type.Properties.OfType<DynamicComplexProperty>())
            {
                DynamicProperty idProperty;
                if (reference.ComplexPropertyType == null || reference.ComplexPropertyType.PrimaryKey == null
                    || !type.Properties.TryGetValue(reference.Name + "_Id", out idProperty))
                {
                    continue;
                }
                List<DynamicObject> open = rows.Where(r => reference.GetValue(r) == null && !IsEmptyKey(idProperty.GetValue(r))).ToList();
                if (open.Count == 0)
                {
                    continue;
                }
                IDataManager manager = DataManagerUtils.GetDataManager(reference.ComplexPropertyType, new OLEDbDriver(ctx));
                Dictionary<string, DynamicObject> found = new Dictionary<string, DynamicObject>();
                foreach (DynamicObject item in manager.Read(open.Select(r => idProperty.GetValue(r)).Distinct().ToArray()).OfType<DynamicObject>())
                {
                    found[Convert.ToString(reference.ComplexPropertyType.PrimaryKey.GetValue(item))] = item;
                }
                foreach (DynamicObject row in open)
                {
                    DynamicObject item;
                    if (found.TryGetValue(Convert.ToString(idProperty.GetValue(row)), out item))
                    {
                        reference.SetValue(row, item);
                    }
                }
            }
            foreach (DynamicCollectionProperty collection in type.Properties.OfType<DynamicCollectionProperty>())
            {
                this.LoadReferences(ctx, rows.SelectMany(r => (collection.GetValue(r) as IEnumerable<DynamicObject>) ?? new DynamicObject[0])
                    .Where(c => c != null).ToList(), collection.CollectionItemPropertyType);
            }
        }

        public void LoadReferenceObjectNoCache(Context ctx, DynamicObject[] dataEntities, DynamicObjectType dt, bool bLoadOnlyDbProperty) { this.LoadReferenceObject(ctx, dataEntities, dt, bLoadOnlyDbProperty); } // LoadReferenceObject keeps no cache either

        public DynamicObjectCollection ExecuteDynamicObjectInQuery(Context ctx, string strSQL, string strTempTableName, Array fIds, IDataEntityType dt = null, IDictionary<string, Type> propertyTypeMaps = null, CommandType cmdType = CommandType.Text, params SqlParam[] paramList) { throw new NotSupportedException(); }

        public string GetPrimaryKey(Context ctx, string tableName) { throw new NotSupportedException(); }

        /// <summary>
        /// The statements that refresh the tables' statistics (PostgreSQL ANALYZE) and rebuild their indexes (REINDEX TABLE), as
        /// asked; PostgreSQL has no index reorganising, so that list stays empty. A name that is not a plain table name is left out.
        /// </summary>
        public DbOptimization GetTableOptimizationSql(Context ctx, HashSet<string> tabNames, bool indexFlag = false, bool statsFlag = false, bool fragmentflag = false)
        {
            List<string> tables = (tabNames ?? new HashSet<string>()).Where(t => t != null && System.Text.RegularExpressions.Regex.IsMatch(t, "^[A-Za-z_][A-Za-z0-9_]*$")).ToList();
            return new DbOptimization
            {
                StatisticsSql = statsFlag ? tables.ConvertAll(t => "ANALYZE " + t) : new List<string>(),
                ReindexSql = indexFlag ? tables.ConvertAll(t => "REINDEX TABLE " + t) : new List<string>(),
                FramentReorgnizeSql = new List<string>()
            };
        }

        public void Reindex(Context ctx, List<string> tableNames) { throw new NotSupportedException(); }

        public Dictionary<string, DbTableSchema> GetTableSchema(Context ctx, List<string> tables) { throw new NotSupportedException(); }

        public Dictionary<string, DbTableColumnSchema> GetTableColumnSchema(Context ctx, List<string> tables) { throw new NotSupportedException(); }

        public List<DbSqlInfo> TranslateKsql(Context ctx, List<DbSqlInfo> dbSqlInfos) { throw new NotSupportedException(); }

        public bool GetIsKDEntity(Context ctx, string entityId, string baseFormId) { throw new NotSupportedException(); }
    }
}
