/*
 * Static wrappers that pass SQL script generation, metadata lookup, raw table queries,
 * stored-procedure calls and business-object check-out and check-in to an ISQLScriptService
 * obtained from ServiceFactory.GetSQLScriptService. Every method opens the service, makes one
 * forwarded call and closes it in finally; there is no catch, so exceptions from the service reach
 * the caller after the close. No state is kept between calls: check-out and check-in are separate
 * calls that nothing in this class links, so a caller that checks an object out must later call
 * CheckInBusinessObject itself.
 */
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// Holds no fields; each method is independent and returns the service's result unchanged.
    /// </summary>
    public class SQLScriptServiceHelper
    {
        /// <summary>
        /// 生成数据插入脚本（存储条件对应的数据的插入脚本）
        /// </summary>
        /// <param name="strTableName">要生成插入脚本的表名</param>
        /// <param name="strFilter">过滤条件，默认为空则生成表的全部数据的脚本</param>
        /// <param name="strOder">排序条件，默认为空</param>
        /// <param name="strDesc">对该组数据的描述</param>
        /// <param name="strFieldList">要排除的字段，多个用，隔开</param>
        /// <param name="dctNoOutFields">不用排除的字段</param>
        /// <returns>返回插入数据的sql脚本和去重复数据的sql</returns>
        public static Dictionary<string, string> GenInsertSQLScript(Context ctx, string dbType, string strTableName, string strFilter, string strOder, string strDesc, string strFieldList, Dictionary<string, string> dctNoOutFields)
        {
            // The service comes from the dedicated GetSQLScriptService factory method rather than
            // the generic GetService; if obtaining it fails, the try is never entered and nothing
            // is closed.
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // The returned dictionary holds the insert script and the duplicate-removal SQL;
                // its keys are chosen by the service, so callers must use the service's key names.
                return service.GenInsertSQLScript(ctx, dbType, strTableName, strFilter, strOder, strDesc, strFieldList, dctNoOutFields);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static Dictionary<string, string> GenInsertSQLScriptForParallelEx(Context ctx, string rootNodeId)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // Only a root node id is given; which tables and rows the scripts cover is worked
                // out by the service from that node.
                return service.GenInsertSQLScriptForParallelEx(ctx, rootNodeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 元数据字段取值：标题字段名  ->  值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strBusinessObjectID"></param>
        /// <param name="localeIDs"></param>
        public static Dictionary<string, string> GetBusinessObjectMetaData(Context ctx, string strBusinessObjectID, params int[] localeIDs)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // localeIDs is a params array, so a call that lists no locales forwards an empty
                // array rather than null.
                return service.GetBusinessObjectMetaData(ctx, strBusinessObjectID, localeIDs);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static string GetBusinessDataXMLScript(Context ctx, string type, object param)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // type and the untyped param object are forwarded as they are; what param must
                // contain for a given type is defined by the service.
                return service.GetBusinessDataXMLScript(ctx, type, param);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 生成建表语句
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="tableNams">表名</param>
        /// <returns></returns>
        public static string GenCreateTableSQL(Context ctx, string[] tableNams)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // All requested table names go in one call, and the statements come back as a
                // single string.
                return service.GenCreateTableSQL(ctx, tableNams);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static DataTable GetTableBySQL(Context ctx, string statement)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // The statement text is forwarded unchanged, with no parameters, and the rows come
                // back as a DataTable.
                return service.GetTableBySQL(ctx, statement);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #region 业务对象的检出和检入

        /// <summary>
        /// 判断一个业务对象是否被当前用户检出
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="strSubSysID">子系统ID</param>
        /// <param name="strBusinessObjectID">业务对象标识ID</param>
        /// <param name="strCurrentUser">当前用户名称或ID</param>
        /// <returns>判断业务对象是否被当前用户检出：1：当前用户检出；2：其它用户检出；0：未检出</returns>
        public static int IsBusinessObjectCheckedOut(Context ctx, string strSubSysID, string strBusinessObjectID, string strCurrentUser)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // The sub-system id narrows the lookup, in contrast to CheckOutBusinessObject,
                // which takes no sub-system.
                return service.IsBusinessObjectCheckedOut(ctx, strSubSysID, strBusinessObjectID, strCurrentUser);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 检出一个业务对象
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="strBusinessObjectID">业务对象标识ID</param>
        /// <param name="strCurrentUser">当前用户名称或ID</param>
        /// <returns>检出结果,1:检出成功; 大于1:检出失败</returns>
        public static Dictionary<string, object> CheckOutBusinessObject(Context ctx, string strBusinessObjectID, string strCurrentUser)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // The outcome comes back as a dictionary from the service rather than a plain
                // code, so callers read the result by the service's key names.
                return service.CheckOutBusinessObject(ctx, strBusinessObjectID, strCurrentUser);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 检入一个业务对象
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="strBusinessObjectID">业务对象标识ID</param>
        public static void CheckInBusinessObject(Context ctx, string strBusinessObjectID)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // Returns nothing, so the caller gets no confirmation beyond the absence of an
                // exception.
                service.CheckInBusinessObject(ctx, strBusinessObjectID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static Dictionary<string, int> GetAllCheckedOutBusinessObjects(Context ctx, string strSubSysID, string strUser)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // Returns a map from string keys to int values, both filled by the service for the
                // given sub-system and user.
                return service.GetAllCheckedOutBusinessObjects(ctx, strSubSysID, strUser);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion


        public static bool IsEnableMetaDataManagement(Context mgmtCtx, int iDataCenterID)
        {
            // The same mgmtCtx both obtains the service and is forwarded to it; the data center is
            // chosen by iDataCenterID, not by the context.
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(mgmtCtx);
            try
            {
                return service.IsEnableMetaDataManagement(mgmtCtx, iDataCenterID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 生成数据更新脚本（存储条件对应的数据的插入脚本）
        /// </summary>
        /// <param name="strTableName">要生成插入脚本的表名</param>
        /// <param name="strFilter">过滤条件，默认为空则生成表的全部数据的脚本</param>
        /// <param name="strOder">排序条件，默认为空</param>
        /// <param name="strDesc">对该组数据的描述</param>
        /// <param name="strFieldList">要排除的字段，多个用，隔开</param>
        /// <param name="dctNoOutFields">不用排除的字段</param>
        /// <returns>返回insert数据的sql脚本和去重复数据的sql</returns>
        public static Dictionary<string, string> GenUpdateSQLScript(Context ctx, string dbType, string strTableName, string strFilter, string strOder, string strDesc, string strFieldList, Dictionary<string, string> dctNoOutFields)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // Takes the same arguments as GenInsertSQLScript and returns the same kind of
                // dictionary, but from the service's update-script generator.
                return service.GenUpdateSQLScript(ctx, dbType, strTableName, strFilter, strOder, strDesc, strFieldList, dctNoOutFields);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static Dictionary<string, string> CreateMenuScriptByBO(Context ctx, string[] objIds)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // Menu scripts for all given business objects are built in one call, keyed as the
                // service decides.
                return service.CreateMenuScriptByBO(ctx, objIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 调用sql的存储过程(要带返回值返回值参数)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dbType"></param>
        /// <param name="storedProcStr">存储过程名</param>
        /// <param name="paramList">参数</param>
        /// <returns></returns>
        public static DataTable GetDataFromStoredProc(Context ctx, DatabaseType dbType, string storedProcStr, List<SqlParam> paramList)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // Unlike the Gen*Script methods, the database type here is the DatabaseType enum
                // rather than a string; paramList is forwarded as built by the caller.
                return service.GetDataFromStoredProc(ctx, dbType, storedProcStr, paramList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 取表类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static string GetTableType(Context ctx, string tableName)
        {
            ISQLScriptService service = ServiceFactory.GetSQLScriptService(ctx);
            try
            {
                // The table's type comes back as a string from the service.
                return service.GetTableType(ctx, tableName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
