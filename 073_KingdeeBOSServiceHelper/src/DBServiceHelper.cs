/*
 * Exposes database operations as static calls. Each method gets an IDBService from ServiceFactory
 * for the caller's Context, passes its arguments through unchanged, and releases the service with
 * ServiceFactory.CloseService in a finally block, so the release also runs when the call throws.
 * The class keeps no state of its own between calls. Every call opens and closes its own service.
 * Names handed out by the CreateTemporaryTableName overloads are meant to go back through
 * DeleteTemporaryTableName. DropTable and the parameterless DeleteTemporaryTableName use
 * ITemporaryTableService instead of IDBService.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DbSchema;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 数据库相关服务接口，参考IDBService
    /// </summary>
    public static class DBServiceHelper
    {
        /// <summary>
        /// 主键列自动编号
        /// </summary>
        public static void AutoSetPrimaryKey(Context ctx, Kingdee.BOS.Orm.DataEntity.DynamicObject[] obj, DynamicObjectType dynamicObjectType)
        {
            // The service is obtained before the try on purpose: if GetDBService throws,
            // callService is never assigned and the finally block is never entered, so
            // CloseService is not reached with a missing service.
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Nothing is returned, so any key values the service assigns reach the caller only
                // through the same DynamicObject instances passed in obj.
                callService.AutoSetPrimaryKey(ctx, obj, dynamicObjectType);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// Plain-text overload: any values must already be written into strSQL. The next overload
        /// sends them as SqlParam entries beside the SQL instead.
        /// </summary>
        public static DataSet ExecuteDataSet(Context ctx, string strSQL)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                DataSet result = callService.ExecuteDataSet(ctx, strSQL);
                ServiceFactory.CloseService(callService);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        public static DataSet ExecuteDataSet(Context ctx, string strSQL, List<SqlParam> paramList)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // paramList is handed over together with strSQL in the same call; an empty list is
                // forwarded as is.
                DataSet result = callService.ExecuteDataSet(ctx, strSQL, paramList);
                ServiceFactory.CloseService(callService);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 执行数据库操作SQL
        /// </summary>
        public static int Execute(Context ctx, string strSQL)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // The int is the count reported by IDBService.Execute, returned unchanged.
                int result = callService.Execute(ctx, strSQL);
                ServiceFactory.CloseService(callService);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 执行数据库操作SQL
        /// </summary>
        public static int Execute(Context ctx, string strSQL, List<SqlParam> paramList)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Same as the plain Execute overload, except that the parameters travel with the
                // statement rather than inside its text.
                int result = callService.Execute(ctx, strSQL, paramList);
                ServiceFactory.CloseService(callService);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 执行批量数据库操作SQL
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sqlList">SQL列表</param>
        public static int ExecuteBatch(Context ctx, List<string> sqlList)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // The whole list goes to the service in one call rather than one statement at a
                // time from here. The single int returned is whatever the service reports for the
                // batch, not a per-statement breakdown.
                int result = callService.ExecuteBatch(ctx, sqlList);
                ServiceFactory.CloseService(callService);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 批量执行参数化SQL: each statement with its own parameters, in one call; the rows affected.
        /// </summary>
        public static int ExecuteBatch(Context ctx, List<Kingdee.BOS.App.Data.SqlObject> sqlObjects)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Returning from inside try is safe for the release: the return value is computed
                // first, and the finally block then closes the service before control leaves the
                // method.
                return callService.ExecuteBatch(ctx, sqlObjects);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 执行SQL，返回SQLReader
        /// </summary>
        /// <param name="strSQL">SQL</param>
        /// <returns>SQLReader对象</returns>
        public static IDataReader ExecuteReader(Context ctx, string strSQL)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // IDataReader is IDisposable, and this method does not dispose the reader it
                // returns, so the caller owns it and should dispose it once reading is finished.
                IDataReader result = callService.ExecuteReader(ctx, strSQL);
                ServiceFactory.CloseService(callService);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 执行SQL，返回SQLReader
        /// </summary>
        /// <param name="strSQL">SQL</param>
        /// <param name="paramList">参数列表</param>
        /// <returns>SQLReader对象</returns>
        public static IDataReader ExecuteReader(Context ctx, string strSQL, List<SqlParam> paramList)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Parameterized form of ExecuteReader. The reader returned is owned by the caller
                // in the same way as in the plain overload.
                IDataReader result = callService.ExecuteReader(ctx, strSQL, paramList);
                ServiceFactory.CloseService(callService);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 查询并转换成DynamicObjectCollection集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strSQL">查询语句</param>
        /// <param name="dt">指定动态对象类型(包含类型,属性等)</param>
        /// <param name="propertyTypeMaps">属性名与类型的映射表</param>
        /// <param name="paramList">参数列表</param>
        /// <returns>DynamicObjectCollection</returns>
        public static DynamicObjectCollection ExecuteDynamicObject(Context ctx, string strSQL,
            IDataEntityType dt = null, IDictionary<string, Type> propertyTypeMaps = null, CommandType cmdType = CommandType.Text, params SqlParam[] paramList)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // paramList is a params array placed after three optional parameters. A SqlParam
                // written right after strSQL would bind to dt, so callers pass dt,
                // propertyTypeMaps and cmdType positionally first, or pass the array by name as
                // paramList. With no parameters given at all, an empty array is forwarded.
                return callService.ExecuteDynamicObject(ctx, strSQL, dt, propertyTypeMaps, cmdType, paramList);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        public static void BulkInserts(Context ctx, string InsertstrSql, string CreateSql, DataTable dt)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Hands an insert statement, a creation statement and the rows in dt to the
                // service in one call. How CreateSql and InsertstrSql are combined is left to the
                // service.
                callService.BulkInserts(ctx, InsertstrSql, CreateSql, dt);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        public static int[] GetSequenceInt32(Context ctx, string key, int count)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Asks for count values from the sequence named by key and returns them as an int
                // array. GetSequenceInt64 below returns IEnumerable<long> for the same request.
                int[] result = callService.GetSequenceInt32(ctx, key, count);
                ServiceFactory.CloseService(callService);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        public static IEnumerable<long> GetSequenceInt64(Context ctx, string key, int count)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                return callService.GetSequenceInt64(ctx, key, count);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        public static int[] GetBaseDataSequenceInt32(Context ctx, int count)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Unlike GetSequenceInt32, no key is passed; which sequence supplies the values is
                // left to the service's base-data call.
                int[] result = callService.GetBaseDataSequenceInt32(ctx, count);
                ServiceFactory.CloseService(callService);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }



        public static IEnumerable<long> GetBaseDataSequenceInt64(Context ctx, int count)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Returns the service's IEnumerable<long> directly, without copying it into an
                // array.
                return callService.GetBaseDataSequenceInt64(ctx, count);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        public static string[] GetSequenceString(Context ctx, int count)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // ctx is used only to obtain the service. GetSequenceString itself is called with
                // count alone.
                return callService.GetSequenceString(count);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        #region 表和视图相关
        /// <summary>
        /// 判断表是否已存在
        /// </summary>
        /// <param name="tableName">表格名(无schema)</param>
        public static bool IsExistTable(Context ctx, string tableName)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // tableName is the bare table name, without a schema prefix.
                bool result = callService.IsExistTable(ctx, tableName);
                ServiceFactory.CloseService(callService);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 判断视图是否存在
        /// </summary>
        /// <param name="ViewName"> 视图名(无schema)</param>
        public static bool IsExistView(Context ctx, string ViewName)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // ViewName is forwarded as given; a name with a schema prefix is not stripped
                // here.
                bool result = callService.IsExistView(ctx, ViewName);
                ServiceFactory.CloseService(callService);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }
        #endregion
        /// <summary>
        /// 分配临时表名称
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static string CreateTemporaryTableName(Context ctx)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Returns a single name. The overloads below hand out several names per call.
                return callService.CreateTemporaryTableName(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 分配临时表名称
        /// 当此次会话使用结束,请调用Kingdee.BOS.ServiceHelper.DBServiceHelper.DeleteTemporaryTableName
        /// </summary>
        /// <returns>返回一定数量的临时名称</returns>
        public static string[] CreateTemporaryTableName(Context ctx, int count)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // count names are returned in one array, from one service call.
                return callService.CreateTemporaryTableName(ctx, count);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 创建临时表名称
        /// </summary>
        /// <param name="prefixItems">类似PAR_TABLE_{0}, 大括号中表示要替换的关键字的名称</param>
        /// <returns>key:类似PAR_TABLE_{0}, value:VAR_TABLE_3</returns>
        public static Dictionary<string, string> CreateTemporaryTableName(Context ctx, string[] prefixItems)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // A call with just ctx and prefixItems binds to this overload rather than the next
                // one, because C# prefers the candidate that needs no default argument. Passing
                // false explicitly gives the same behavior either way. For example, a prefix like
                // PAR_TABLE_{0} maps to an allocated name like VAR_TABLE_3.
                return callService.CreateTemporaryTableName(ctx, prefixItems, false);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 创建临时表,
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="prefixItems">类似PAR_TABLE_{0}, 大括号中表示要替换的关键字的名称</param>
        /// <param name="prefixAsTableName">指名prefixItems[0]的规律作为标准表名称,当表存在时,不分配临时名, 并返回标准表名称</param>
        /// <returns>key:类似PAR_TABLE_{0}, value:VAR_TABLE_3</returns>
        public static Dictionary<string, string> CreateTemporaryTableName(Context ctx, string[] prefixItems, bool prefixAsTableName = false)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // When prefixAsTableName is true, the pattern of prefixItems[0] is treated as a
                // standard table name. If that table already exists, its name is returned instead
                // of a newly allocated one.
                return callService.CreateTemporaryTableName(ctx, prefixItems, prefixAsTableName);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 此次会话使用结束,请调用
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tablename">要释放的表名(包含schema)</param>
        public static bool DeleteTemporaryTableName(Context ctx, string[] tablename)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // The names passed here include the schema, unlike the bare names that
                // IsExistTable expects.
                return callService.DeleteTemporaryTableName(ctx, tablename);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        public static bool DeleteTemporaryTableName(Context ctx)
        {
            ITemporaryTableService callService = ServiceFactory.GetTemporaryTableService(ctx);
            try
            {
                // No names are given: this overload goes through ITemporaryTableService, so what
                // gets released is decided by that service from ctx alone.
                return callService.DeleteTemporaryTableName(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 删除表
        /// </summary>
        public static void DropTable(Context ctx, HashSet<string> tableName)
        {
            ITemporaryTableService callService = ServiceFactory.GetTemporaryTableService(ctx);
            try
            {
                // tableName is a HashSet, so each name reaches the service at most once per call.
                // This is the same service type used by the parameterless
                // DeleteTemporaryTableName.
                callService.DropTable(ctx, tableName);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 取数据库中数据，并封装成动态业务对象
        /// </summary>
        /// <param name="dataEntities">待封装数据的动态对象</param>
        /// <param name="dt">动态对象数据结构，为了取得其中的DbProperty属性，便于去数据库中取值封装集合</param>
        /// <param name="bLoadOnlyDbProperty">是否只加载动态对象中的DbProperty属性</param>
        public static void LoadReferenceObject(Context ctx, DynamicObject[] dataEntities, DynamicObjectType dt, bool bLoadOnlyDbProperty = true)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // bLoadOnlyDbProperty defaults to true, so callers who leave it out load only the
                // DbProperty properties of dt into dataEntities.
                callService.LoadReferenceObject(ctx, dataEntities, dt, bLoadOnlyDbProperty);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 取数据库中数据，并封装成动态业务对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntities">待封装数据的动态对象</param>
        /// <param name="dt">动态对象数据结构，为了取得其中的DbProperty属性，便于去数据库中取值封装集合</param>
        public static void LoadReferenceObjectNoCache(Context ctx, DynamicObject[] dataEntities, DynamicObjectType dt, bool bLoadOnlyDbProperty)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Same inputs as LoadReferenceObject, but bLoadOnlyDbProperty has no default here
                // and must be given. The call goes to the service's NoCache variant.
                callService.LoadReferenceObjectNoCache(ctx, dataEntities, dt, bLoadOnlyDbProperty);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }


        public static bool IsExistTableField(Context ctx, string tableName, string fieldName)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Both the table name and the field name are forwarded unchanged; the result is
                // the service's bool.
                return callService.IsExistTableField(ctx, tableName, fieldName);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 得到表的主键字段名称 
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tableName"> 表名称</param>
        public static string GetPrimaryKey(Context ctx, string tableName)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Returns a single string for the table's key column name, as the service reports
                // it.
                return callService.GetPrimaryKey(ctx, tableName);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }

        }

        /// <summary>
        /// 获取表优化的SQL
        /// </summary>
        /// <param name="tabNames">表名集合</param>
        /// <param name="indexFlag">索引优化</param>
        /// <param name="statsFlag">收集表统计信息</param>
        /// <param name="fragmentflag">获取碎片整理优化SQL</param>
        public static DbOptimization GetTableOptimizationSql(Context ctx, HashSet<string> tabNames, bool indexFlag = false, bool statsFlag = false, bool fragmentflag = false)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // All three flags default to false, so a call that passes only tabNames forwards
                // false for the index, statistics and fragmentation options alike.
                return callService.GetTableOptimizationSql(ctx, tabNames, indexFlag, statsFlag, fragmentflag);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 执行SQL，返回首行首列
        /// </summary>
        /// <typeparam name="T">返回类型</typeparam>
        /// <param name="ctx">上下文</param>
        /// <param name="strSql">SQL</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="paramList">参数列表（注：表名和列名不能用作参数）</param>
        /// <returns>首行首列的值</returns>
        public static T ExecuteScalar<T>(Context ctx, string strSql, T defaultValue, params SqlParam[] paramList)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // T is inferred from defaultValue. For example, passing 0 makes T int and passing
                // an empty string makes T string, so the type of the default also fixes the return
                // type. As the parameter comment notes, table and column names cannot be passed as
                // parameters.
                return callService.ExecuteScalar(ctx, strSql, defaultValue, paramList);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 重建索引
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tableNames">表名集合</param>
        public static void Reindex(Context ctx, List<string> tableNames)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // The whole list of table names is sent to the service in one call.
                callService.Reindex(ctx, tableNames);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }


        /// <summary>
        /// 获取表结构
        /// </summary>
        /// <param name="tables">表名集合</param>
        public static Dictionary<string, DbTableSchema> GetTableSchema(Context ctx, List<string> tables)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Results come back keyed by string, one DbTableSchema per entry. The lookup is
                // done by the service.
                return callService.GetTableSchema(ctx, tables);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 获取列结构
        /// </summary>
        /// <param name="tables">表名集合</param>
        public static Dictionary<string, DbTableColumnSchema> GetTableColumnSchema(Context ctx, List<string> tables)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Same lookup shape as GetTableSchema, but returns a DbTableColumnSchema for each
                // key.
                return callService.GetTableColumnSchema(ctx, tables);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 翻译Ksql为目标数据库语法
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dbSqlInfos">待转换的SQL队列</param>
        public static List<DbSqlInfo> TranslateKsql(Context ctx, List<DbSqlInfo> dbSqlInfos)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // The list is sent as a whole, and the service's list is returned as is.
                return callService.TranslateKsql(ctx, dbSqlInfos);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }

        /// <summary>
        /// 获取实体是否为KD实体
        /// </summary>
        public static bool GetIsKDEntity(Context ctx, string entityId, string baseFormId)
        {
            IDBService callService = ServiceFactory.GetDBService(ctx);
            try
            {
                // Both identifiers are forwarded unchanged; the bool comes straight from the
                // service.
                return callService.GetIsKDEntity(ctx, entityId, baseFormId);
            }
            finally
            {
                ServiceFactory.CloseService(callService);
            }
        }
    }
}
