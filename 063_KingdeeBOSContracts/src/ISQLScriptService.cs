/*
 * Declares calls that turn table data and metadata into SQL script text, check business objects
 * out and in, and read SQL or stored procedure results into DataTables. Each member with
 * OperationContract also declares ServiceFault as its fault type. IsEnableMetaDataManagement and
 * GetDataFromStoredProc carry neither attribute, so WCF does not expose them and they are
 * reachable only through a direct implementation. GetTableBySQL also carries RpcServiceCache.
 */
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// RpcServiceError sits beside ServiceContract on the interface itself, alongside the
    /// per-operation fault contracts.
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface ISQLScriptService
    {
        /// <summary>
        /// Returns the generated scripts as a string-to-string dictionary. dbType travels as a
        /// plain string here, while GetDataFromStoredProc takes the DatabaseType enum.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GenInsertSQLScript(Context ctx, string dbType, string strTableName, string strFilter, string strOder, string Desc, string strFieldList, Dictionary<string, string> dctNoOutFields);

        /// <summary>
        /// 基于并行加密结点集合，反向映射成Insert脚本，需要找到对应的所有基链表导出Insert脚本
        /// </summary>
        /// <param name="ctx">服务端上下文</param>
        /// <param name="rootNodeId">并行加密结点集合的根Id</param>
        /// <returns>Insert脚本集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GenInsertSQLScriptForParallelEx(Context ctx, string rootNodeId);

        /// <summary>
        /// localeIDs is a params array, so callers may pass no locale id, one, or several, without
        /// building an array themselves.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GetBusinessObjectMetaData(Context ctx, string strBusinessObjectID, params int[] localeIDs);

        /// <summary>
        /// Values come back as object, so callers must cast each one. CheckInBusinessObject takes
        /// only the object id, with no user argument.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, object> CheckOutBusinessObject(Context ctx, string strBusinessObjectID, string strUser);

        /// <summary>
        /// Both inputs are loosely typed: a string type and an object param. The whole result comes
        /// back as one string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetBusinessDataXMLScript(Context ctx, string type, object param);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void CheckInBusinessObject(Context ctx, string strBusinessObjectID);

        /// <summary>
        /// Results are int values keyed by string, narrowed by a subsystem id and a user name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, int> GetAllCheckedOutBusinessObjects(Context ctx, string strSubSysID, string strUser);

        /// <summary>
        /// Returns an int rather than a bool, so callers compare the value instead of testing it as
        /// true or false.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int IsBusinessObjectCheckedOut(Context ctx, string strSubSysID, string strBusinessObjectID, string strCurrentUser);

        /// <summary>
        /// 是否已启动元数据管理
        /// </summary>
        /// <param name="mgmtCtx"></param>
        /// <param name="iDataCenterID">账套ID</param>
        /// <returns></returns>
        bool IsEnableMetaDataManagement(Context mgmtCtx, int iDataCenterID);

        /// <summary>
        /// 生成所选表的 创建表的SQL脚本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableNams">表集合</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GenCreateTableSQL(Context ctx, string[] tableNams);

        /// <summary>
        /// 根据sql返回一张表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="statement"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [Rpc.RpcServiceCache]
        DataTable GetTableBySQL(Context ctx, string statement);

        /// <summary>
        /// Takes exactly the same parameter list as GenInsertSQLScript and returns the same
        /// dictionary type, so the two calls can share argument building.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GenUpdateSQLScript(Context ctx, string dbType, string strTableName, string strFilter, string strOder, string Desc, string strFieldList, Dictionary<string, string> dctNoOutFields);

        /// <summary>
        /// 根据业务对象生成菜单结构脚本，支持“基础结构”，“对话框”，“报表”，“任务栏”，“呈现”，“附件”，“业务流程任务清单” 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> CreateMenuScriptByBO(Context ctx, string[] objIds);

        /// <summary>
        /// Binds a List of SqlParam to the stored procedure call. With no OperationContract, this
        /// method is not part of the WCF contract.
        /// </summary>
        DataTable GetDataFromStoredProc(Context ctx, DatabaseType dbType, string storedProcStr, List<SqlParam> paramList);

        /// <summary>
        /// 查询指定数据表类型：堆表/聚簇表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <returns>Return type by string : 1 Cluster/0 Heap</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetTableType(Context ctx, string tableName);
    }
}
