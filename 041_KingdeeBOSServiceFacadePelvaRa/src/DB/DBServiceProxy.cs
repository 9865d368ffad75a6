/*
 * Forwards database maintenance requests to a remote DB service: table and field existence checks,
 * temporary table creation and deletion, bulk insert, user table listing, schema reads and KSQL
 * translation. Every public method sends its arguments, in order, under an operation name through
 * the inherited ExecuteService<T>. Each obsolete overload that takes a Context ignores it and
 * delegates to its "New" counterpart, so both paths reach the same remote operation. The
 * constructor sets one timeout that every call from the instance shares.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DbSchema;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.DB
{
    /// <summary>
    /// 数据库维护服务代理
    /// </summary>
    public class DBServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// Overrides the base member to name the server-side stub that receives this proxy's calls.
        /// </summary>
        protected override string ServiceName => "Kingdee.BOS.ServiceFacade.ServicesStub.DB.DBService";

        public DBServiceProxy()
        {
            // TimeSpan(0, 5, 0) is zero hours, five minutes and zero seconds. It is set once per
            // instance, so every call below shares it unless a caller changes TimeOut afterwards.
            this.TimeOut = new TimeSpan(0, 5, 0);
        }

        /// <summary>
        /// 判断表是否存在
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsExistTable(string id)
        {
            // The argument is passed as the table identifier; the result is whatever the service
            // returns.
            return ExecuteService<bool>("IsExistTable", id);
        }

        /// <summary>
        /// 判断表中的字段是否存在
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsExistTableField(string tableName, string fieldName)
        {
            // The table and field names are sent in this order, which the remote operation
            // expects.
            return ExecuteService<bool>("IsExistTableField", tableName, fieldName);
        }

        /// <summary>
        /// 不需要传上下文，内部会自动获取，用户库上下文不允许调用
        /// 创建一个临时的数据库名称
        /// </summary>
        /// <returns></returns>
        [Obsolete("已废弃，不需要传 Context，请使用 CreateTemporaryTableNameNew()")]
        public string CreateTemporaryTableName(Context ctx)
        {
            // ctx is never read, so this call behaves exactly like CreateTemporaryTableNameNew.
            return CreateTemporaryTableNameNew();
        }
        public string CreateTemporaryTableNameNew()
        {
            return this.ExecuteService<string>("CreateTemporaryTableNameNew");
        }
        /// <summary>
        /// 不需要传上下文，内部会自动获取，用户库上下文不允许调用
        /// 删除临时表(可一次删除多个)
        /// </summary>
        /// <param name="tablename"></param>
        /// <returns></returns>
        [Obsolete("已废弃，不需要传 Context，请使用 DeleteTemporaryTableNameNew(string[] tablename)")]
        public bool DeleteTemporaryTableName(Context ctx, string[] tablename)
        {
            // ctx is discarded. Several table names can be deleted in one round trip, and a single
            // bool comes back for the whole batch.
            return DeleteTemporaryTableNameNew(tablename);
        }
        public bool DeleteTemporaryTableNameNew(string[] tablename)
        {
            return this.ExecuteService<bool>("DeleteTemporaryTableNameNew", tablename);
        }

        /// <summary>
        /// 不需要传上下文，内部会自动获取，只支持用户库
        /// 批量写入临时表
        /// </summary>
        /// <param name="InsertstrSql">插入sql</param>
        /// <param name="CreateSql">创建sql</param>
        /// <param name="dt">数据集</param>
        [Obsolete("已废弃，不需要传 Context，请使用 BulkInsertsNew(string InsertstrSql, string CreateSql, DataTable dt)")]
        public void BulkInserts(Context ctx, string InsertstrSql, string CreateSql, DataTable dt)
        {
            // ctx is dropped; only the SQL texts and the DataTable are forwarded.
            BulkInsertsNew(InsertstrSql, CreateSql, dt);
        }
        public void BulkInsertsNew(string InsertstrSql, string CreateSql, DataTable dt)
        {
            // The service's bool result is discarded, so this void method gives the caller no
            // success flag.
            this.ExecuteService<bool>("BulkInsertsNew", InsertstrSql, CreateSql, dt);
        }
        /// <summary>
        /// 不需要传上下文，内部会自动获取，用户库上下文不允许调用
        /// 返回库所有用户表的表名
        /// </summary>
        /// <returns></returns>
        [Obsolete("已废弃，不需要传 Context，请使用 GetUserTablesNew()")]
        public List<string> GetUserTables(Context ctx)
        {
            // ctx is ignored, and the list comes straight from the "New" call.
            return GetUserTablesNew();
        }
        public List<string> GetUserTablesNew()
        {
            return this.ExecuteService<List<string>>("GetUserTablesNew");
        }

        /// <summary>
        /// 不需要传上下文，内部会自动获取，用户库上下文不允许调用
        /// 获取表架构
        /// </summary>
        /// <param name="tables">表清单</param>
        /// <returns>Key:表名,Value:表结构</returns>
        [Obsolete("已废弃，不需要传 Context，请使用 GetTableSchemaNew(List<string> tables)")]
        public Dictionary<string, DbTableSchema> GetTableSchema(Context ctx, List<string> tables)
        {
            // ctx is ignored; the dictionary from GetTableSchemaNew is returned unchanged.
            return GetTableSchemaNew(tables);
        }
        public Dictionary<string, DbTableSchema> GetTableSchemaNew(List<string> tables)
        {
            return ExecuteService<Dictionary<string, DbTableSchema>>("GetTableSchemaNew", tables);
        }

        /// <summary>
        /// Has no Context-taking obsolete twin and, like the schema call, returns a dictionary per
        /// requested table.
        /// </summary>
        public Dictionary<string, DbTableColumnSchema> GetTableColumnSchema(List<string> tables)
        {
            return ExecuteService<Dictionary<string, DbTableColumnSchema>>("GetTableColumnSchema", tables);
        }

        /// <summary>
        /// 不需要传上下文，内部会自动获取，用户库上下文不允许调用
        /// 执行 KSQL， 如果是异步接口，则会在执行完成后返回
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="dbSqlInfos">sql信息集合</param>
        /// <returns>返回sql信息集合(带执行结果)</returns>
        [Obsolete("已废弃，不需要传 Context，请使用 TranslateKsqlNew(List<DbSqlInfo> dbSqlInfos)")]
        public List<DbSqlInfo> TranslateKsql(Context ctx, List<DbSqlInfo> dbSqlInfos)
        {
            // ctx is unused. Callers should read execution results from the returned list.
            return TranslateKsqlNew(dbSqlInfos);
        }
        public List<DbSqlInfo> TranslateKsqlNew(List<DbSqlInfo> dbSqlInfos)
        {
            return ExecuteService<List<DbSqlInfo>>("TranslateKsqlNew", dbSqlInfos);
        }
        /// <summary>
        /// 获取指定实体映射的表是不是企业扩展表
        /// </summary>
        /// <param name="entityId">实体ID</param>
        /// <param name="baseFormId">实体基类ID</param>
        /// <returns></returns>
        public bool GetIsKDEntity(string entityId, string baseFormId)
        {
            // Both IDs are sent in the order entityId, then baseFormId.
            return ExecuteService<bool>("GetIsKDEntity", entityId, baseFormId);
        }
    }
}
