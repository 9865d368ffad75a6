/*
 * Wraps the management center's database-server operations in static calls: listing SQL Server
 * databases, Oracle tablespace lookups and checks, server files, disks, host name and IP, and
 * running SQL text or stored procedures. Each call is forwarded to an IDBServerService proxy,
 * which ServiceFactory.GetDBServerService returns when given an empty string rather than a
 * context. Every method follows the same sequence: declare a default result, get the proxy, invoke
 * the matching service method inside try, close the proxy in finally, then return. The class has
 * no fields, so calls share no state and need no set-up or order.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.DataCenterInfo;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Kingdee.BOS.ServiceHelper.ManagementCenter
{
    /// <summary>
    /// 账套管理中心-提供基本数据库、文件操作
    /// </summary>
    public class DBServerServiceHelper
    {

        /// <summary>
        /// SqlServer-获取服务器上所有数据库列表
        /// </summary>
        public static ResultInfo<List<string>> GetSqlServerDatabase(AbstarctDataCenterInfo dataCenterInfo)
        {
            // This null is returned only if the service itself returns null; if the service call
            // throws, the exception leaves the method after the finally block and nothing is
            // returned.
            ResultInfo<List<string>> resultInfo = null;
            // The proxy is fetched before the try, so if GetDBServerService throws, there is no
            // proxy and CloseService is never reached.
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // The service's ResultInfo comes back as is, and no field of it is inspected or
                // changed here.
                resultInfo = dbServerService.GetSqlServerDatabase(dataCenterInfo);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            // By the time this value reaches the caller, the proxy has already been closed by the
            // finally block.
            return resultInfo;
        }

        /// <summary>
        /// 获取Oracle数据库默认表空间
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        /// <param name="isAdmin">是否先以管理员身份登录数据库</param>
        /// <returns>表空间列表</returns>
        public static ResultInfo<List<string>> GetOracleDefaultSpace(AbstarctDataCenterInfo dataCenterInfo, bool isAdmin = false)
        {
            // The result starts as null and is replaced by the service's answer, following the
            // same sequence as GetSqlServerDatabase.
            ResultInfo<List<string>> resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // isAdmin defaults to false here, while ExecuteDataTable and
                // ExecuteStoredProcedure default it to true, so a caller that omits it gets
                // different behaviour in the two groups.
                resultInfo = dbServerService.GetOracleDefaultSpace(dataCenterInfo, isAdmin);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 获取Oracle数据库临时表空间
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        /// <param name="isAdmin">是否先以管理员身份登录数据库</param>
        /// <returns>表空间列表</returns>
        public static ResultInfo<List<string>> GetOracleTempSpace(AbstarctDataCenterInfo dataCenterInfo, bool isAdmin = false)
        {
            ResultInfo<List<string>> resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // Same call shape as the default-tablespace lookup, also with isAdmin defaulting
                // to false, but it asks the service for temporary tablespaces.
                resultInfo = dbServerService.GetOracleTempSpace(dataCenterInfo, isAdmin);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 是否支持模板功能
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        /// <returns>检测结果</returns>
        public static ResultInfo IsSupportTemplate(AbstarctDataCenterInfo dataCenterInfo)
        {
            ResultInfo resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // The plain ResultInfo carries no payload, so the caller reads only the status the
                // service sets.
                resultInfo = dbServerService.IsSupportTemplate(dataCenterInfo);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 获取服务器上的文件、文件夹信息
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        /// <param name="directoryPath">指定目录</param>
        /// <param name="includeFile">是否包含文件</param>
        /// <returns>文件、文件夹列表</returns>
        public static ResultInfo<List<string>> GetServerFileDirectory(AbstarctDataCenterInfo dataCenterInfo, string directoryPath, bool includeFile)
        {
            ResultInfo<List<string>> resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // directoryPath and includeFile are forwarded without trimming, normalising or
                // null checks, so an empty or null path reaches the service exactly as given.
                resultInfo = dbServerService.GetServerFileDirectory(dataCenterInfo, directoryPath, includeFile);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 获取磁盘容量信息
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        /// <returns>磁盘容量信息列表</returns>
        public static ResultInfo<Dictionary<string, long>> GetServerDiskInfoList(AbstarctDataCenterInfo dataCenterInfo)
        {
            ResultInfo<Dictionary<string, long>> resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // The dictionary of string keys to long values is built entirely by the service,
                // and nothing is summed or converted here.
                resultInfo = dbServerService.GetServerDiskInfoList(dataCenterInfo);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 检测数据库服务器是否能Ping到应用服务器
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        public static ResultInfo<int> DBServerPingAppServer(AbstarctDataCenterInfo dataCenterInfo, string strAppServerName)
        {
            ResultInfo<int> resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // strAppServerName is forwarded unchanged. The meaning of the returned int comes
                // only from the service.
                resultInfo = dbServerService.DBServerPingAppServer(dataCenterInfo, strAppServerName);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 获取数据库服务器IP
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        public static ResultInfo<string> GetServerIP(AbstarctDataCenterInfo dataCenterInfo)
        {
            ResultInfo<string> resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // The IP string arrives already formatted by the service, and no parsing or
                // validation happens in this helper.
                resultInfo = dbServerService.GetServerIP(dataCenterInfo);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 检测指定的数据库实体类型是否存在于指定数据库中
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        /// <param name="databaseEntity">数据库实体类型</param>
        public static ResultInfo CheckDatabaseEntityIsExist(AbstarctDataCenterInfo dataCenterInfo, string databaseEntity)
        {
            ResultInfo resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // databaseEntity is passed as a plain string and is not mapped to any enum or type
                // here.
                resultInfo = dbServerService.CheckDatabaseEntityIsExist(dataCenterInfo, databaseEntity);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// Oracle检测表空间是否存在
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        /// <param name="tableSpaceName">表空间名称</param>
        /// <returns>检测结果</returns>

        public static ResultInfo ExistsTableSpaceName(AbstarctDataCenterInfo dataCenterInfo, string tableSpaceName)
        {
            ResultInfo resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // The tablespace name is passed without trimming or case change, so any matching
                // rules are the service's own.
                resultInfo = dbServerService.ExistsTableSpaceName(dataCenterInfo, tableSpaceName);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// Oracle检测临时表空间是否存在
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        /// <param name="tempTableSpaceName">临时表空间名称</param>
        /// <returns>检测结果</returns>
        public static ResultInfo ExistsTempTableSpaceName(AbstarctDataCenterInfo dataCenterInfo, string tempTableSpaceName)
        {
            ResultInfo resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // This check targets temporary tablespaces and is separate from
                // ExistsTableSpaceName. A caller checking both kinds needs both calls.
                resultInfo = dbServerService.ExistsTempTableSpaceName(dataCenterInfo, tempTableSpaceName);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 检测数据库表、字段的注释是否都存在
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        /// <returns>检测结果</returns>
        public static ResultInfo CheckUserTableComments(AbstarctDataCenterInfo dataCenterInfo)
        {
            ResultInfo resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // Only the connection info is sent, and the whole check runs in the service.
                resultInfo = dbServerService.CheckUserTableComments(dataCenterInfo);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 检测数据库是否存在
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        /// <returns>检测结果</returns>
        public static ResultInfo ExistsUser(AbstarctDataCenterInfo dataCenterInfo)
        {
            ResultInfo resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // Despite the doc text, the service method called is ExistsUser. Its outcome comes
                // back in a payload-free ResultInfo.
                resultInfo = dbServerService.ExistsUser(dataCenterInfo);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 执行指定SQL语句返回DataSet
        /// </summary>
        /// <param name="dataCenterInfo">账套连接地址</param>
        /// <param name="sql">SQL语句</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteDataSet(AbstarctDataCenterInfo dataCenterInfo, string sql)
        {
            // Unlike ExecuteDataTable, this overload has no isAdmin argument to pass, so the
            // account choice is left entirely to the service.
            DataSet dataset = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // The SQL text goes to the service unchanged, and no parameters or escaping are
                // added here.
                dataset = dbServerService.ExecuteDataSet(dataCenterInfo, sql);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池 
                ServiceFactory.CloseService(dbServerService);
            }
            return dataset;
        }

        /// <summary>
        /// 执行指定SQL语句返回DataTable
        /// </summary>
        /// <param name="dataCenterInfo">账套连接地址</param>
        /// <param name="sql">SQL语句</param>
        /// <param name="isAdmin">是否用DBA账户(Oracle SSH隧道连接自启动IIS服务时可能需要DBA账户执行)</param>
        /// <returns>DataTable</returns>
        public static DataTable ExecuteDataTable(AbstarctDataCenterInfo dataCenterInfo, string sql, bool isAdmin = true)
        {
            // A null DataTable is returned only when the service returns one; a failing query
            // surfaces as an exception after the proxy is closed.
            DataTable datatable = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // Omitting isAdmin sends true, which is the opposite of the default used by the
                // two Oracle tablespace lookups.
                datatable = dbServerService.ExecuteDataTable(dataCenterInfo, sql, isAdmin);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return datatable;
        }

        /// <summary>
        /// 执行指定SQL语句返回受影响的行数
        /// </summary>
        /// <param name="dataCenterInfo">账套连接地址</param>
        /// <param name="sql">SQL语句</param>
        /// <returns>受影响的行数</returns>
        public static int ExecuteNoQuery(AbstarctDataCenterInfo dataCenterInfo, string sql)
        {
            // The 0 start value is always overwritten by the service's count when the call
            // completes; it is never returned after a failure, because the exception propagates
            // instead.
            int dataCount = 0;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // The SQL string is executed through the service exactly as given, and the
                // returned int is the count the service reports.
                dataCount = dbServerService.ExecuteNoQuery(dataCenterInfo, sql);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return dataCount;
        }

        /// <summary>
        /// 执行存储过程 
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        /// <param name="procedureName">存储过程字名</param>
        /// <param name="parameters">存储过程参数</param>
        /// <param name="isAdmin">是否用DBA账户(Oracle SSH隧道连接自启动IIS服务时可能需要DBA账户执行)</param>
        public static int ExecuteStoredProcedure(AbstarctDataCenterInfo dataCenterInfo, string procedureName, List<DbParameter> parameters, bool isAdmin = true)
        {
            // Like ExecuteNoQuery, the 0 is replaced by the service's return value, or the method
            // exits through an exception.
            int result = 0;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // procedureName, the DbParameter list and isAdmin, which defaults to true, are
                // forwarded together in one call.
                result = dbServerService.ExecuteStoredProcedure(dataCenterInfo, procedureName, parameters, isAdmin);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return result;
        }

        /// <summary>
        /// 检测Oracle数据库是否为rac服务器
        /// </summary>
        /// <param name="dataCenterInfo">数据库连接信息</param>
        /// <returns>是否为rac服务器</returns>
        public static ResultInfo CheckOracleIsRACServer(Context ctx, AbstarctDataCenterInfo dataCenterInfo)
        {
            ResultInfo resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // Only dataCenterInfo is sent to the service. The RAC verdict comes back in a
                // payload-free ResultInfo.
                resultInfo = dbServerService.CheckOracleIsRACServer(dataCenterInfo);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 获取SqlServer数据库的Windows目录
        /// </summary>
        public static ResultInfo<string> GetSqlServerWinDirectory(Context ctx, SqlServerDataCenterInfo sqlDataCenterInfo)
        {
            ResultInfo<string> resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // This lookup is typed on SqlServerDataCenterInfo, so only SQL Server connection
                // info can be supplied.
                resultInfo = dbServerService.GetSqlServerWinDirectory(sqlDataCenterInfo);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 获取SqlServer数据库的临时目录
        /// </summary>
        public static ResultInfo<string> GetSqlServerTempDirectory(SqlServerDataCenterInfo sqlDataCenterInfo)
        {
            ResultInfo<string> resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // This is the same SQL Server-only typing as the Windows directory lookup, and the
                // path string is returned as the service builds it.
                resultInfo = dbServerService.GetSqlServerTempDirectory(sqlDataCenterInfo);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 获取数据库服务器主机名
        /// </summary>
        /// <param name="sqlDataCenterInfo">数据库信息</param>
        /// <returns>数据库服务器主机名</returns>
        public static ResultInfo<string> GetServerHostName(AbstarctDataCenterInfo sqlDataCenterInfo)
        {
            ResultInfo<string> resultInfo = null;
            Contracts.ManagementCenter.IDBServerService dbServerService = ServiceFactory.GetDBServerService(string.Empty);
            try
            {
                // The parameter is typed as the abstract AbstarctDataCenterInfo despite its name,
                // so any derived data-center info compiles here, unlike the two SQL Server
                // directory lookups.
                resultInfo = dbServerService.GetServerHostName(sqlDataCenterInfo);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dbServerService);
            }
            return resultInfo;
        }
    }
}
