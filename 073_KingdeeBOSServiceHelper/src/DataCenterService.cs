/*
 * Forwards data-center administration calls, such as registration, backup and restore, SQL and
 * script execution, license and version checks, log-center binding and ISV queries, to service
 * proxies obtained from Contracts.ServiceFactory. Most methods get an IDataCenterService or
 * IDCNewService proxy keyed by the caller's Context, a server URL or an empty string, make one
 * call with the same arguments and return the result unchanged. Many of them close the proxy in a
 * finally block. Some methods first fetch the management-center context through
 * GetManagementDataCenterContext and pass it on. The only shared state is a static set of form IDs
 * exempt from license control.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using FlBus = Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DataCenter;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.ProductModel.KDElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.BusinessEntity.Package;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
namespace Kingdee.BOS.ServiceHelper
{
    public static class DataCenterService
    {
        #region 数据迁移处理

        /// <summary>
        /// 取得数据库服务器的可用磁盘信息
        /// </summary>
        /// <param name="dc"></param>
        /// <returns></returns>
        public static Dictionary<string, long> GetDiskInfoFromServerSpecified(IDataCenterInfo dc)
        {
            // No Context is available here, so the proxy is requested with an empty string. The
            // dictionary of disk figures is returned exactly as the service builds it, with no
            // filtering or unit conversion on this side.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            return proxy.GetDiskInfoFromServerSpecified(dc);
        }

        /// <summary>
        /// 获取文件服务器指定文件目录下的文件列表
        /// </summary>
        /// <param name="sFileDirectoryPath"></param>
        /// <returns></returns>
        public static List<string> GetFileDirectoryFromServerSpecified(IDataCenterInfo dc, string sFileDirectoryPath, bool bReturnFile)
        {
            // The directory path and the bReturnFile flag are forwarded unchanged. No path
            // validation or normalisation happens here, so an empty or null path reaches the
            // service as given.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            return proxy.GetFileDirectoryFromServerSpecified(dc, sFileDirectoryPath, bReturnFile);
        }

        /// <summary>
        /// 获取数据库服务器(Master/Query)上存在的数据库列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        public static List<string> GetAllDatabaseFromServerSpecified(Context ctx, IDataCenterInfo dc)
        {
            // Unlike the two methods above, this one obtains the proxy from ctx, and the same ctx
            // is also passed as the first argument of the service call.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            return proxy.GetAllDatabaseFromServerSpecified(ctx, dc);
        }

        /// <summary>
        /// 取得指定数据中心的数据库的默认工作目录/临时工作目录
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public static List<string> GetAllDefaultSpace(Context ctx, IDataCenterInfo dc)
        {
            // GetAllDefaultSpace and GetAllTempSpace share the same doc text but call different
            // service methods. This one calls GetAllDefaultSpace, and ctx and dc pass through
            // unchanged.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            return proxy.GetAllDefaultSpace(ctx, dc);
        }

        /// <summary>
        /// 取得指定数据中心的数据库的默认工作目录/临时工作目录
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public static List<string> GetAllTempSpace(Context ctx, IDataCenterInfo dc)
        {
            // Counterpart of GetAllDefaultSpace that asks the service for the temporary space list
            // instead. Both obtain the proxy from ctx and return the service's list as is.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            return proxy.GetAllTempSpace(ctx, dc);
        }
        #endregion

        #region 加工技术服务

        /// <summary>
        /// 判断软件是否自动续费，用于续费提前一个月提醒
        /// </summary>
        public static bool NeedContinueSend(Context ctx, bool force = false)
        {
            // The force flag defaults to false and is forwarded as is. The service's decision
            // about the renewal reminder is returned without further checks.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            return proxy.NeedContinueSend(ctx, force);
        }

        /// <summary>
        /// 是否购买umy-智能互动增值服务
        /// </summary>
        public static bool IsBoughtenUszhHK(Context ctx)
        {
            // ctx selects the proxy and is also passed to the call, so the same value reaches both
            // places. The boolean answer comes straight from the service.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            return proxy.IsBoughtenUszhHK(ctx);
        }

        /// <summary>
        /// 是否购买共享
        /// </summary>
        public static bool IsBoughtShareService(Context ctx)
        {
            // Same shape as IsBoughtenUszhHK: the proxy comes from ctx, one forwarded call is
            // made, and the boolean is returned unchanged.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            return proxy.IsBoughtShareService(ctx);
        }

        /// <summary>
        /// 判断是否支持创建模板账套
        /// </summary>
        /// <param name="dc">数据中心信息</param>
        /// <returns>是否支持</returns>
        public static bool IsSupportTemplate(ICreateDataCenter dc)
        {
            // Only the creation parameters are available, so the proxy is requested with an empty
            // string. The answer depends entirely on how the service reads dc.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            return proxy.IsSupportTemplate(dc);
        }

        /// <summary>
        /// 获取活动信息
        /// </summary>
        /// <param name="ctx">数据中心上下文</param>
        /// <returns>结果</returns>
        public static string GetActitityCode(Context ctx)
        {
            // Returns the activity code string produced by the service. No default is added here,
            // so a null or empty result goes straight to the caller.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            return proxy.GetActitityCode(ctx);
        }
        #endregion

        #region 数据中心

        /// <summary>
        /// 获取云环境加密后的参数。ZH项目BOS和UClound集成使用
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>云环境的集成验证参数串，假如走集成，则返回加密后的参数串，否则返回null</returns>
        public static string GetCloudValidatePara(Context ctx)
        {
            // This wrapper neither decrypts nor caches the parameter string. Each call goes back
            // to the service, and a null result is handed to the caller as is.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            return proxy.GetCloudValidatePara(ctx);
        }


        /// <summary>
        /// 通过数据中心id获得数据中心上下文信息
        /// </summary>
        /// <param name="dataCenterID"></param>
        /// <returns></returns>
        public static Context GetDataCenterContextByID(string dataCenterID)
        {
            // Looks up the context by ID through a proxy requested with an empty string. Compare
            // GetDataCenterContextFromCache below, which uses the same proxy pattern but asks the
            // service for its cached copy.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            return proxy.GetDataCenterContextByID(dataCenterID);
        }

        /// <summary>
        /// 从缓存中获取指定数据中心的上下文信息
        /// </summary>
        /// <param name="dataCenterID"></param>
        /// <returns></returns>
        public static Context GetDataCenterContextFromCache(string dataCenterID)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);

            // The cache lookup happens entirely in the service. No cache is kept on this side, so
            // each call is a fresh service request.
            return proxy.GetDataCenterContextFromCache(dataCenterID);
        }

        /// <summary>
        /// 获取租户列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetTenantList(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // Returns the tenant rows as a DynamicObjectCollection straight from the service. No
            // filtering by the caller's tenant happens here.
            return proxy.GetTenantList(ctx);
        }
        /// <summary>
        /// 根据租户编码获取租户FID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strFNumber">租户编码</param>
        /// <returns></returns>
        public static string GetTenantFIDByFNumber(Context ctx, string strFNumber)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // A tenant number goes in and a tenant FID comes out. strFNumber is forwarded
            // unchanged, so any trimming or case handling is up to the service.
            return proxy.GetTenantFIDByFNumber(ctx, strFNumber);
        }
        /// <summary>
        /// 获取一般数据中心上下文
        /// </summary>
        /// <returns></returns>
        public static Context GetBusinessDataCenterContext(FlBus.AbstarctDataCenterInfo dcInfo)
        {
            // The finally block runs CloseService whether the service call returns or throws, so
            // the proxy is released on both paths.
            IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                return proxy.GetBusinessDataCenterContext(dcInfo);
            }
            catch (Exception ex)
            {
                // The catch block rethrows the same exception object, so callers still receive the
                // original exception type after the finally block has closed the proxy.
                throw ex;
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取数据中心上下文(管理中心或业务数据中心)
        /// </summary>
        /// <param name="dataBaseCategory">数据库类型</param>
        /// <param name="dataCenterId">Null时返回管理中心数据中心</param>
        /// <returns></returns>
        public static Context GetDataCenterContext(Context.DataBaseCategory dataBaseCategory, string dataCenterId = null)
        {
            // dataCenterId defaults to null, which per the parameter doc selects the management
            // center. The category and ID are forwarded together, so the service decides which
            // database's context comes back.
            IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                return proxy.GetDataCenterContext(dataBaseCategory, dataCenterId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 通过数据中心编码获得数据中心上下文信息
        /// </summary>
        /// <param name="number">用户账套编码</param>
        /// <returns></returns>
        public static Context GetDataCenterContextByNum(string number)
        {
            // number is the data-center number rather than its ID. Compare
            // GetDataCenterContextByID above, which takes the ID instead.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                return proxy.GetDataCenterContextByNum(number);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }
        /// <summary>
        /// 获取数据中心列表
        /// </summary>
        /// <returns>数据中心列表</returns>
        public static List<Dictionary<string, string>> GetDataCenterList(Context ctx, List<string> lstDataCenterIDFilter = null)
        {
            // lstDataCenterIDFilter defaults to null and is forwarded as is. The list of string
            // dictionaries is returned exactly as the service builds it.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            return proxy.GetDataCenterList(ctx, lstDataCenterIDFilter);
        }
        /// <summary>
        /// 备份数据中心(后台与Web服务器不建议独立运行该方法，或许在一个事务里面运行该方法)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dc">数据中心</param>
        /// <param name="overwrite">文件存在是否覆盖</param>
        /// <returns>是否备份成功：true：备份成功；false：备份失败</returns>
        public static bool BackupDataCenter(Context ctx, IBackupDataCenter dc, bool overwrite)
        {
            // overwrite is forwarded to decide what happens when the backup file already exists.
            // Only a boolean comes back, so a false result carries no reason text.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            return proxy.BackupDataCenter(ctx, dc, overwrite);
        }

        /// <summary>
        /// 取多语言数据中心信息
        /// </summary>
        /// <returns>多语言数据中心信息</returns>
        public static IDataCenterInfo GetMultiLanguageDataCenterInfo()
        {
            // No context is needed to locate the multi-language data center, so the proxy comes
            // from an empty string. GetMultiLanguageDataCenterContext further down returns a
            // Context rather than this info object.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            return proxy.GetMultiLanguageDataCenterInfo();
        }

        /// <summary>
        /// 获取业务数据中心版本信息
        /// </summary>
        /// <returns>数据中心版本信息。若版本信息未初始化则返回空</returns>
        public static DataCenterProductInfo GetDataCenterProductInfo(Context ctx)
        {
            // Nothing here substitutes a default. When the service reports no product info,
            // callers must handle the empty result before reading any product field.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            return proxy.GetDataCenterProductInfo(ctx);
        }

        /// <summary>
        /// 设置数据中心产品信息
        /// </summary>
        /// <param name="info">产品信息</param>
        public static bool SetDataCenterProductInfo(Context ctx, DataCenterProductInfo info)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);

            // Writes the product info through the service and returns its success flag. Use
            // GetDataCenterProductInfo above to read it back.
            return proxy.SetDataCenterProductInfo(ctx, info);
        }

        /// <summary>
        /// 取管理中心库信息
        /// </summary>
        /// <returns>管理中心库信息</returns>
        public static IDataCenterInfo GetManagementDataCenterInfo()
        {
            // Returns the management center's connection info object.
            // GetManagementDataCenterContext, by contrast, returns a Context for it and takes a
            // server URL.
            IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            return proxy.GetManagementDataCenterInfo();
        }

        /// <summary>
        /// 取得数据中心上下文
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dc">数据中心还原参数对象</param>
        /// <returns>创建数据库的上下文参数</returns>
        public static Dictionary<string, string> GetRestoreDataCenterInfo(Context ctx, IRestoreDataCenter dc)
        {
            // Returns a dictionary of string parameters for the restore target described by dc.
            // RestoreDataCenter below takes the same kind of dc and performs the restore itself.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            return proxy.GetRestoreDataCenterInfo(ctx, dc);
        }

        /// <summary>
        /// 还原数据中心
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dc">数据中心还原参数对象</param>
        /// <returns>true/false</returns>
        public static bool RestoreDataCenter(Context ctx, IRestoreDataCenter dc)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // The restore runs entirely in the service. Only a boolean comes back, so failure
            // details are not available through this wrapper.
            return proxy.RestoreDataCenter(ctx, dc);
        }

        /// <summary>
        /// 执行SQL语句，并返回记录结果集合
        /// </summary>
        /// <param name="strSQL">SQL语句</param>
        /// <param name="db">数据库对象</param>
        /// <returns>SQL执行记录结果集合</returns>
        public static DataSet ExecuteSQL(IRestoreDataCenter dc, string strSQL)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // The SQL text is forwarded unchanged. The result comes back as a DataSet, which can
            // hold several result tables when the statement produces more than one.
            return proxy.ExecuteSQL(dc, strSQL);
        }

        /// <summary>
        /// 根据服务器、数据库、SQL等得到数据集
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="sSQL">待执行SQL语句</param>
        /// <param name="bSYSDBA">true管理员账户登录false用户自己数据连接</param>
        /// <returns>结果集</returns>
        public static DataTable Execute(IDataCenterInfo dc, string sSQL, bool bSYSDBA = true)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // bSYSDBA defaults to true, so unless a caller passes false the administrator login
            // described in the parameter doc is used. Only a single DataTable is returned, unlike
            // ExecuteSQL's DataSet.
            return proxy.Execute(dc, sSQL, bSYSDBA);
        }

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="strSQL">SQL语句</param>
        /// <returns></returns>
        public static int ExecuteNoQuery(IRestoreDataCenter dc, string strSQL)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // Returns the integer the service reports for the non-query statement. What the number
            // counts is defined by the service.
            return proxy.ExecuteNoQuery(dc, strSQL);
        }

        /// <summary>
        /// 判断App服务器是否PingDataBase服务器连通
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strDataBaseServerName"></param>
        /// <returns></returns>
        public static bool DataBasePingApperver(IDataCenterInfo dc, string strAppServerName)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // The app server name is forwarded together with the database info. The boolean tells
            // whether the service found the two connected.
            return proxy.DataBasePingApperver(dc, strAppServerName);
        }

        /// <summary>
        /// 获取数据库服务器上能够连通的应用服务器IP地址
        /// </summary>
        /// <param name="dc"></param>
        /// <returns></returns>
        public static string GetAppServerIP(IDataCenterInfo dc)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // Returns the address as a plain string. No parsing or validation of the address
            // happens here.
            return proxy.GetAppServerIP(dc);
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="storedProcedureName">存储过程名称</param>
        /// <param name="parameters">存储过程参数集合</param>
        /// <returns></returns>
        public static int ExecuteStoredProcedure(IDataCenterInfo dc, string storedProcedureName, List<DbParameter> parameters, bool bSYSDBA = true)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // The parameters are passed to the service as a List<DbParameter>. bSYSDBA defaults to
            // true, as in Execute, and the returned int comes straight from the service.
            return proxy.ExecuteStoredProcedure(dc, storedProcedureName, parameters, bSYSDBA);
        }

        /// <summary>
        /// 获取数据中心备份恢复日志信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="bIsArchiveLog">是否归档信息</param>
        /// <param name="strWhere">备份日志过滤SQL</param>
        /// <param name="strOrderBy">备份日志排序SQL</param>
        /// <returns></returns>
        public static List<DynamicObject> GetDataCenterBackupLog(Context ctx, bool bIsArchiveLog = false, string strWhere = "", string strOrderBy = "")
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // If all three optional arguments are left at their defaults, the call asks for
            // non-archived logs with empty where and order-by fragments. Any fragments the caller
            // supplies are forwarded as raw strings.
            return proxy.GetDataCenterBackupLog(ctx, bIsArchiveLog, strWhere, strOrderBy);
        }
        #endregion

        #region 业务数据中心

        /// <summary>
        /// 获取业务数据中心信息
        /// </summary>
        /// <param name="dataCenterId">数据中心ID</param>
        /// <returns>业务数据中心信息</returns>
        public static IDataCenterInfo GetBusinessDataCenterInfo(string dataCenterId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // GetQueryDbIsableConnect below calls this to look up a query database's registration.
            // It treats a result that is not an AbstarctDataCenterInfo as not registered.
            return proxy.GetBusinessDataCenterInfo(dataCenterId);
        }

        /// <summary>
        /// 注册数据中心库
        /// </summary>
        /// <param name="dc">待注册的数据中心</param>
        /// <param name="isRegist">是否需要重新注册</param>
        /// <returns></returns>
        public static IDataCenterInfo RegistBusinessDataCenter(IDataCenterInfo dc, bool isRegist = false)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // isRegist defaults to false. The caller gets the data-center info returned by the
            // service rather than the dc argument it passed in.
            return proxy.RegistBusinessDataCenter(dc, isRegist);
        }

        /// <summary>
        /// 2026D-云之家报表保存为报表的时候，需要依赖数据中心注册模块中的该方法，不建议删除
        /// 连接报表数据库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="datacenterId"></param>
        /// <param name="queryDbInfo"></param>
        /// <param name="oldQueryDbId"></param>
        /// <returns></returns>
        public static ResultInfo RegistQueryDatabase(Context ctx, string datacenterId, FlBus.AbstarctDataCenterInfo queryDbInfo, string oldQueryDbId = null)
        {
            IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // oldQueryDbId defaults to null. ctx is passed to the service call, but the proxy
            // itself is requested with an empty string.
            return proxy.RegistQueryDatabase(ctx, datacenterId, queryDbInfo, oldQueryDbId);
        }

        /// <summary>
        /// 把业务数据中心库取消注册
        /// </summary>
        /// <param name="dataCenterIds">一个或多个数据中心ID列表</param>
        /// <returns></returns>
        public static bool UnRegistBusinessDataCenter(string[] dataCenterIds)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // Takes an array so several data centers can be unregistered in one service call, and
            // a single boolean covers the whole batch.
            return proxy.UnRegistBusinessDataCenter(dataCenterIds);
        }

        /// <summary>
        /// 把报表数据库取消注册
        /// </summary>
        /// <param name="queryDbIds">一个或多个数据中心ID列表</param>
        /// <returns></returns>
        public static bool UnRegistQueryDataCenter(string[] dataCenterIds)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // Same batch shape as UnRegistBusinessDataCenter, but it calls the service method for
            // query databases.
            return proxy.UnRegistQueryDataCenter(dataCenterIds);
        }

        #endregion

        #region 数据中心IDE操作

        /// <summary>
        /// 获取管理中心的数据中心上下文信息
        /// </summary>
        /// <param name="ServerUrl">客户端启动服务器地址</param>
        /// <returns>数据中心上下文信息</returns>
        public static Context GetManagementDataCenterContext(string ServerUrl)
        {
            // The proxy is keyed by ServerUrl. Several methods below call this first to obtain the
            // management context they pass on, including GetDataCenterList(string, ...),
            // GetDataCentersFromMC, CreateDataCenter and IsDeployAsPublicCloud.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ServerUrl);
            try
            {
                // The service method takes no arguments, so ServerUrl affects only which proxy is
                // used.
                return proxy.GetManagementDataCenterContext();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取多语言数据中心信息
        /// </summary>
        /// <param name="ServerUrl">客户端启动服务器地址</param>
        /// <returns>多语言数据中心信息列表</returns>
        public static DataTable GetMultiLanguageDataCenter(string ServerUrl)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ServerUrl);
            try
            {
                // Returns the multi-language data centers as a DataTable. The proxy is closed in
                // finally even when the call throws.
                return proxy.GetMultiLanguageDataCenter();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取多语言数据中心的上下文
        /// </summary>
        /// <param name="ServerUrl">ServerUrl客户端启动服务器地址</param>
        /// <returns>数据中心上下文信息</returns>
        public static Context GetMultiLanguageDataCenterContext()
        {
            // Takes no server URL, unlike GetMultiLanguageDataCenter above, so the proxy always
            // comes from an empty string.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                return proxy.GetMultiLanguageDataCenterContext();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取组织列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>结果集</returns>
        public static DataTable GetOrgList(Context ctx)
        {
            // GetOrgList and GetLangList below share one shape: the proxy comes from ctx, one call
            // is made, the proxy is closed in finally, and the same exception object is rethrown.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                return proxy.GetOrgList(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取语言列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>结果集</returns>
        public static DataTable GetLangList(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Returns the language rows as a DataTable, exactly as the service produces them.
                return proxy.GetLangList(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取本地数据中心列表，如果是管理中心则返回MC中心列表。
        /// </summary>
        /// <param name="ServerUrl">服务器地址</param>
        /// <param name="curDBCategory">当前数据库类型</param>
        /// <param name="siteId"></param>
        /// <returns>数据中心列表</returns>
        public static List<DataCenter> GetDataCenterList(string ServerUrl, Context.DataBaseCategory curDBCategory = Context.DataBaseCategory.Master, string siteId = null)
        {
            // The management context is fetched first, through a separate proxy that
            // GetManagementDataCenterContext opens and closes itself. If that fetch throws, no
            // second proxy is created.
            Context mgmtCtx = GetManagementDataCenterContext(ServerUrl);

            // A second proxy for the same ServerUrl carries the list request. The service receives
            // the management context, not a caller context.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ServerUrl);

            try
            {
                // The last argument is null. With only ServerUrl supplied, curDBCategory is Master
                // and siteId is null, so the service is asked for Master data centers with a null
                // site ID.
                return proxy.GetDataCenterList(mgmtCtx, curDBCategory, siteId, null);
            }
            finally
            {
                // There is no catch block here, so an exception from the service propagates
                // unchanged once the finally block has closed the proxy.
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 批量删除业务数据中心
        /// </summary>
        /// <param name="dataCenters">待删除数据中心信息</param>
        public static Dictionary<string, string> DeleteDataCenter(Context ctx, FlBus.AbstarctDataCenterInfo[] dataCenters)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // All data centers in the array go to the service in one call. The
                // string-to-string dictionary that comes back is defined by the service.
                return proxy.DeleteDataCenter(ctx, dataCenters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 创建数据中心
        /// </summary>
        /// <param name="dc">数据中心信息</param>
        /// <returns>true:创建成功</returns>
        public static bool CreateDataCenter(ICreateDataCenter dc)
        {
            Contracts.IDataCenterService proxy;
            // The proxy source depends on the data-center type. For example, a Temp or P10 request
            // gets a proxy from an empty string straight away, while any other type first fetches
            // the management context and requests the proxy with it.
            switch (dc.DataCenterType)
            {
                case DataCenterType.P10:
                case DataCenterType.Temp:
                    proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
                    break;
                default:
                    // GetManagementDataCenterContext opens and closes its own proxy, so this
                    // branch makes two service calls before CreateDataCenter runs.
                    Context mgmtCtx = GetManagementDataCenterContext(string.Empty);
                    proxy = Contracts.ServiceFactory.GetDataCenterService(mgmtCtx);
                    break;
            }

            try
            {
                // Whichever branch produced the proxy, the same dc object is passed unchanged, and
                // the finally block closes that proxy.
                return proxy.CreateDataCenter(dc);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 还原并升级数据中心
        /// </summary>
        /// <param name="dc"></param>
        /// <returns></returns>
        public static bool RestoreAndUpdateDataCenter(IRestoreDataCenter dc)
        {
            Contracts.IDataCenterService proxy;
            // Same type switch as CreateDataCenter: P10 and Temp use the empty-string proxy, and
            // every other type goes through the management context. Keep the two switches in step
            // when adding a type.
            switch (dc.DataCenterType)
            {
                case DataCenterType.P10:
                case DataCenterType.Temp:
                    proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
                    break;
                default:
                    Context mgmtCtx = GetManagementDataCenterContext(string.Empty);
                    proxy = Contracts.ServiceFactory.GetDataCenterService(mgmtCtx);
                    break;
            }

            try
            {
                return proxy.RestoreAndUpdateDataCenter(dc);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 归档数据中心备份运行日志
        /// </summary>
        /// <param name="mgmtCtx">管理中心上下文</param>
        /// <param name="lstLogID">待归档的产品信息FID列表</param>
        /// <returns>归档结果false:失败 true：成功</returns>
        public static bool ArchiveDataCenterBackupLog(Context mgmtCtx, List<string> lstLogID)
        {
            // The proxy is keyed by the management context passed in, and the same context goes to
            // the service with the log IDs. An empty list is forwarded as is.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(mgmtCtx);
            try
            {
                return proxy.ArchiveDataCenterBackupLog(mgmtCtx, lstLogID);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 验证数据库连接
        /// </summary>
        /// <param name="dataCenterInfo">数据中心参数</param>
        /// <param name="bIsDBAConnection">是否是管理员用户(sysDBA、sa)</param>
        /// <returns>true：连接成功；false：连接失败</returns>
        public static bool TestDbOpenConnection(string ServerUrl,
            DatabaseType dbType, IDataCenterInfo dataCenterInfo,
            bool bIsDBAConnection, out string strErrMsg)
        {
            // In this overload the result comes back as a bool with the message in an out
            // parameter. If the service throws, the caller gets neither a return value nor a
            // message, but the proxy is still closed.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ServerUrl);
            try
            {
                // Passing strErrMsg straight to the service's out parameter satisfies the language
                // rule that it be assigned before this method returns normally.
                return proxy.TestDbOpenConnection(dbType, dataCenterInfo, bIsDBAConnection, out strErrMsg);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 验证数据库连接
        /// </summary>
        /// <param name="dataCenterInfo">数据中心参数</param>
        /// <param name="bIsDBAConnection">是否是管理员用户(sysDBA、sa)</param>
        /// <returns>true：连接成功；false：连接失败</returns>
        public static ResultInfo TestDbOpenConnection(
            FlBus.AbstarctDataCenterInfo dataCenterInfo,
            bool bIsDBAConnection)
        {
            // This overload takes no server URL and returns a ResultInfo instead of a bool plus
            // message. GetQueryDbIsableConnect uses it with bIsDBAConnection set to false.
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                return proxy.TestDbOpenConnection(dataCenterInfo, bIsDBAConnection);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }

        }

        /// <summary>
        /// Parse(MetaDataScript.xml)
        /// Extension、PackageID可以为空值
        /// </summary>
        /// <param name="dc">数据中心数据</param>
        /// <param name="strExtension">扩展文件名</param>
        /// <param name="metaFileFullName">MetaDataScript.xml文件全路径</param>
        /// <param name="strDoFaultMessage">返回异常信息</param>
        /// <param name="parseType">解析类型</param>
        /// <param name="bCompareMetaDataVersion">比较元数据版本号</param>
        /// <param name="isMiddle">是否中间状态 true：表示没发布的方案，如果不是false，false：表示已经发布的</param>
        /// <returns>是否同步成功</returns>
        public static bool DoParseAndRunMetaDataScript(Context ctx, string strExtension, string metaFileFullName, out string strDoFaultMessage, ParseMetaDataFileType parseType = ParseMetaDataFileType.MetaCommonNoVersion,
            bool bCompareMetaDataVersion = false, string packageId = null)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // A final false argument is always appended, and callers cannot set it. parseType
                // defaults to MetaCommonNoVersion and packageId to null.
                return proxy.DoParseAndRunMetaDataScript(ctx, strExtension, metaFileFullName, out strDoFaultMessage, parseType, bCompareMetaDataVersion, packageId, false);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }

        }

        /// <summary>
        /// Parse(MetaDataScript.xml)
        /// Extension、PackageID可以为空值
        /// </summary>
        /// <param name="dc">数据中心数据</param>
        /// <param name="strExtension">扩展文件名</param>
        /// <param name="metaFileFullName">MetaDataScript.xml文件全路径</param>
        /// <param name="strDoFaultMessage">返回异常信息</param>
        /// <param name="parseType">解析类型</param>
        /// <param name="bCompareMetaDataVersion">比较元数据版本号</param>
        /// <param name="isMiddle">是否中间状态 true：表示没发布的方案，如果不是false，false：表示已经发布的</param>
        /// <returns>是否同步成功</returns>
        public static bool DoParseAndRunScript(Context ctx, string strExtension, string scriptContent, out string strDoFaultMessage, ParseMetaDataFileType parseType = ParseMetaDataFileType.MetaCommonNoVersion,
            bool bCompareMetaDataVersion = false, string packageId = null, string fileName = "")
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);

            try
            {
                // Script content, not a file path, is sent to the service along with the
                // extension, package ID and file name. fileName defaults to an empty string.
                return proxy.DoParseAndRunScript(ctx, strExtension, scriptContent, out strDoFaultMessage, packageId, fileName);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 执行内容为sql的脚本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSQLScriptName"></param>
        /// <param name="strSQLScriptFullPath"></param>
        /// <param name="strAssertion"></param>
        /// <param name="bDialect"></param>
        /// <param name="bExecuteBatch"></param>
        /// <param name="ouErrorMessage"></param>
        /// <returns></returns>
        public static bool ParseAndRunSqlScriptIDE(Context ctx, string strSQLScriptName, string strAssertion, bool bDialect, bool bExecuteBatch, string scriptContent, out string strErrorMessage)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // The wrapper is named ParseAndRunSqlScriptIDE but calls the service's
                // ParseAndRunSqlDataScriptIDE, sending the script text itself.
                // ParseAndRunSQLDataScript below sends a file path instead.
                return proxy.ParseAndRunSqlDataScriptIDE(ctx, strSQLScriptName, strAssertion, bDialect, bExecuteBatch, scriptContent, out strErrorMessage);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 根据表达式更改表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="metas">元数据集合</param>
        /// <returns></returns>
        public static bool AlterTableByMetas(Context ctx, List<string> metas)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Every metadata entry in the list is handed over in one call, and a single
                // boolean covers them all. AlterTableByMetaSingle below handles one metadata ID
                // and returns nothing.
                return proxy.AlterTableByMetas(ctx, metas);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }


        /// <summary>
        /// 根据表达式更改表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="metaId"></param>
        /// <returns></returns>
        public static void AlterTableByMetaSingle(Context ctx, string metaId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Nothing is returned, so a failure can only surface as an exception, which
                // propagates after the proxy is closed.
                proxy.AlterTableByMetaSingle(ctx, metaId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 执行内容为sql的脚本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSQLScriptName"></param>
        /// <param name="strSQLScriptFullPath"></param>
        /// <param name="strAssertion"></param>
        /// <param name="bDialect"></param>
        /// <param name="bExecuteBatch"></param>
        /// <param name="ouErrorMessage"></param>
        /// <returns></returns>
        public static bool ParseAndRunSQLDataScript(Context ctx, string strSQLScriptName, string strSQLScriptFullPath, string strAssertion, bool bDialect, bool bExecuteBatch, out string strErrorMessage)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Sends the script's full path rather than its text. bDialect and bExecuteBatch
                // are forwarded unchanged, and the error text comes back through the out
                // parameter.
                return proxy.ParseAndRunSQLDataScript(ctx, strSQLScriptName, strSQLScriptFullPath, strAssertion, bDialect, bExecuteBatch, out strErrorMessage);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 执行内容为xml的脚本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strXMLScriptName"></param>
        /// <param name="strXMLScriptFullPath"></param>
        /// <param name="ouErrorMessage"></param>
        /// <returns></returns>
        public static bool ParseAndRunXMLDataScript(Context ctx, string strXMLScriptName, string strXMLScriptFullPath, out string strErrorMessage)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // XML counterpart of ParseAndRunSQLDataScript: a name and full path go in, a
                // success flag comes out, and error text returns through strErrorMessage.
                return proxy.ParseAndRunXMLDataScript(ctx, strXMLScriptName, strXMLScriptFullPath, out strErrorMessage);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 上传数据中心模型数据
        /// </summary>
        /// <param name="dc">上传数据中心模型数据信息</param>
        /// <returns>true/false</returns>
        public static ResultInfo UpgradeDataCenter(IUpgradeDataCenter dc)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // The proxy comes from an empty string because only the upgrade parameters are
                // passed. The ResultInfo is returned without inspection.
                return proxy.UpgradeDataCenter(dc);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 更新账套的连接密码
        /// </summary>
        /// <param name="strDataCenterId">业务中心ID</param>
        /// <returns></returns>
        public static int UpdateDataCenterPassword(string strDataCenterId, string strPassword)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // The new password is forwarded as given. The int returned by the service is
                // passed through, and the service defines what it means.
                return proxy.UpdateDataCenterPassword(strDataCenterId, strPassword);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 清除指定数据中心连接信息缓存
        /// </summary>
        /// <param name="strDataCenterId">数据中心信息</param>
        /// <returns>True清空数据成功，反之亦然</returns>
        public static bool ClearDataCenterInfoCache(string strDataCenterId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // Only one ID is sent per call, so clearing several data centers needs one call
                // each.
                return proxy.ClearDataCenterInfoCache(strDataCenterId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 检测数据库名称在管理中心、业务中心中是否存在
        /// </summary>
        /// <param name="dcInfo">数据中心参数实体</param>
        /// <param name="strDataCenterName">数据中心名</param>
        /// <returns>true：用户名称存在；false：不存在</returns>
        public static bool CheckDataBaseIsExist(FlBus.AbstarctDataCenterInfo dcInfo, string strDataCenterName)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // strDataCenterName is forwarded as given, together with the server info in
                // dcInfo, so name matching is done by the service.
                return proxy.CheckDataBaseIsExist(dcInfo, strDataCenterName);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 注册管理中心或多语言数据中心
        /// </summary>
        /// <param name="dc">待注册的数据中心</param>
        /// <returns></returns>
        public static bool RegistMCOrMLCenter(IDataCenterInfo dc)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // Takes only dc, so whatever tells a management center from a multi-language
                // center has to be carried by dc itself.
                return proxy.RegistMCOrMLCenter(dc);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 删除管理中心，包括管理中心内所有数据中心及其相应的MainData、OrgData、MetaData等数据库
        /// </summary>
        /// <param name="ctx">数据中心上下文</param>
        /// <returns>true删除成功，值fasle删除失败</returns>
        public static bool UnRegistManagementCenter(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // ctx both selects the proxy and names the management center to remove. Per the
                // doc, the removal covers every data center under it, not just the one context.
                return proxy.UnRegistManagementCenter(ctx);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取所有业务中心信息
        /// </summary>
        /// <param name="ctx">数据中心上下文</param>
        /// <returns>所有业务中心信息</returns>
        public static List<FlBus.AbstarctDataCenterInfo> GetAllBusinessDataCenterInfo(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // The list is typed as AbstarctDataCenterInfo, the same base type that
                // GetQueryDbIsableConnect casts to.
                return proxy.GetAllBusinessDataCenterInfo(ctx);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取主数据中心上的产品版本
        /// </summary>
        /// <param name="ctx">主数据中心上下文</param>
        /// <returns>产品版本</returns>
        public static string GetDataCenterProductVersion(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Returns the product version string. GetDataCenterVersion below returns the
                // database version, and both take the same context and close the proxy.
                return proxy.GetDataCenterProductVersion(ctx);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取主数据中心数据库版本
        /// </summary>
        /// <param name="ctx">数据中心上下文</param>
        /// <returns>数据中心数据库版本</returns>
        public static string GetDataCenterVersion(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // The database version string comes straight from the service. No parsing into a
                // Version object happens here.
                return proxy.GetDataCenterVersion(ctx);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取已启用的产品包信息
        /// </summary>
        /// <param name="ctx">主数据中心上下文</param>
        /// <returns>已启用的产品包</returns>
        public static Dictionary<string, Version> GetAllStartedPackage(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // Values are System.Version objects, so callers can compare package versions with
            // Version ordering rather than string comparison.
            return proxy.GetAllStartedPackage(ctx);
        }

        /// <summary>
        /// 通过数据中心上下文获取所有账套类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="includeMC"></param>
        /// <returns></returns>
        public static List<EnumItem> GetAllAcctTypes(Context ctx, bool includeMC = false)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // includeMC defaults to false and is forwarded as is, and the EnumItem list is
            // returned unchanged.
            return proxy.GetAllAcctTypes(ctx, includeMC);
        }

        /// <summary>
        /// 从端局WEB服务器上更新数据中心版本信息
        /// </summary>
        /// <param name="ctx">主数据中心信息</param>
        /// <returns>true成功、false失败</returns>
        public static ResultInfo SynchronousProductInfoFromBC(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // The synchronisation runs in the service, and the ResultInfo is handed back
            // unchanged.
            return proxy.SynchronousProductInfoFromBC(ctx);
        }

        /// <summary>
        /// 校验产品版本是否可以登录ERP
        /// </summary>
        /// <param name="ctx">主数据中心上下文</param>
        /// <returns>校验结果</returns>
        public static ResultInfo<int> ValidateDataCenterProductVersion(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // The check result is wrapped in ResultInfo<int>, and its integer payload is defined
            // by the service.
            return proxy.ValidateDataCenterProductVersion(ctx);
        }

        /// <summary>
        /// 检测数据库中是否存在数据表
        /// </summary>
        /// <param name="dc">数据中心信息</param>
        /// <returns></returns>
        public static ResultInfo CheckDataTable(IDataCenterInfo dc)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // CheckDataTable, CheckTempTable, CheckUserTableComments and CheckUser are database
            // pre-checks on the database described by dc. Each takes only dc, requests the proxy
            // with an empty string and returns a ResultInfo.
            return proxy.CheckDataTable(dc);
        }

        /// <summary>
        /// 检测数据库是否存在临时表
        /// </summary>
        /// <param name="dc">数据中心信息</param>
        /// <returns></returns>
        public static ResultInfo CheckTempTable(IDataCenterInfo dc)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // Same pattern as CheckDataTable, but it asks the service about temporary tables.
            return proxy.CheckTempTable(dc);
        }

        /// <summary>
        /// 检测数据库中是否存在注释表
        /// </summary>
        /// <param name="dc">数据中心信息</param>
        /// <returns></returns>
        public static ResultInfo CheckUserTableComments(IDataCenterInfo dc)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // Same pattern again, forwarding dc to the table-comments check.
            return proxy.CheckUserTableComments(dc);
        }

        /// <summary>
        /// 检测数据库用户是否有操作权限
        /// </summary>
        /// <param name="dc">数据中心信息</param>
        /// <returns></returns>
        public static ResultInfo CheckUser(IDataCenterInfo dc)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // Asks the service whether the database user in dc has the required rights. The
            // ResultInfo is returned unchanged.
            return proxy.CheckUser(dc);
        }

        /// <summary>
        /// 检测数据中心是否存在报表数据库
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataCenterId">数据中心ID</param>
        /// <returns></returns>
        public static ResultInfo<string> CheckHasQueryDatabase(Context ctx, string dataCenterId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // ctx is forwarded to the call, but the proxy is requested with an empty string. The
            // string payload of the result is defined by the service.
            return proxy.CheckHasQueryDatabase(ctx, dataCenterId);
        }

        /// <summary>
        /// 查询库是否可以连接
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="queryDbId">查询库的数据中心ID</param>
        /// <returns>true：可以连接；false：未注册或连接失败</returns>
        public static bool GetQueryDbIsableConnect(Context ctx, string queryDbId)
        {
            // The query database is usable when its registration is found and a test connection
            // opens; any failure reads as not connectable, so the caller falls back to the main
            // database.
            try
            {
                // The `as` cast turns a missing registration, or an info object not derived from
                // AbstarctDataCenterInfo, into null.
                FlBus.AbstarctDataCenterInfo dcInfo = GetBusinessDataCenterInfo(queryDbId) as FlBus.AbstarctDataCenterInfo;
                if (dcInfo == null)
                {
                    // Returning here skips the connection test entirely when there is nothing to
                    // connect to.
                    return false;
                }
                // Tests with bIsDBAConnection false, which per that overload's doc means a
                // non-administrator connection.
                ResultInfo result = TestDbOpenConnection(dcInfo, false);
                // A null ResultInfo counts as failure, the same as one whose Successful flag is
                // false.
                return result != null && result.Successful;
            }
            catch (Exception ex)
            {
                // The exception is logged under the tag QueryDbCtxSwitch with the caller's context
                // and then swallowed, so callers only ever see false.
                Kingdee.BOS.Log.LoggerWithContext.Error(ctx, "QueryDbCtxSwitch", ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// 查询数据中心数据库的信息
        /// </summary>
        /// <param name="dc">数据中心信息</param>
        /// <returns>凭据信息和数据中心的主报表数据库信息</returns>
        public static ResultInfo<QueryDbInfo> QueryDataCenterInfo(IDataCenterInfo dc)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // The QueryDbInfo payload is what callers read. This wrapper never inspects it.
            return proxy.QueryDataCenterInfo(dc);
        }

        /// <summary>
        /// 创建FTP用户（ftp账号必须为FTP开头：如FTP\user）
        /// </summary>
        /// <param name="ftpServer">FTP服务器信息</param>
        /// <param name="dc">数据中心信息</param>
        /// <returns>@返回FTP相关信息，如RootDir、VirtualDir等</returns>
        /// <remarks>
        /// @当创建FTP用户时，当用户已存在时，更新FTP物理目录部分，刷新FTP相关信息
        /// @当创建FTP用户时，当用户已存在时，更新FTP任意授权账户的用户名和密码
        /// @当创建FTP用户时，当用户已存在时，不更新应用服务器的FTP信息(JDBC－DataserverAddress)
        /// </remarks>
        public static ResultInfo EnableFTPService(FlBus.AbstarctDataCenterInfo dc)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // Only dc is sent. The remarks describe what the service does when the FTP user
            // already exists, and none of that logic lives here.
            return proxy.EnableFTPService(dc);
        }

        /// <summary>
        /// 从数据库服务器拷贝文件到FTP根目录
        /// </summary>
        /// <param name="ftpServer">Ftp服务器信息</param>
        /// <param name="dc">DC数据库配置信息</param>
        /// <param name="from_dir">源文件目录</param>
        /// <param name="from_file">源文件</param>
        /// <param name="to_file">目标文件</param>
        /// <param name="ftp_user">FTPUSER（默认为Anonymous）</param>
        /// <param name="ftp_password">FTPPASSWORD（默认为空）</param>
        /// <returns>拷贝结果MessageList－Messages、Status</returns>
        public static ResultInfo FtpUploadFileFromDbServer(
            FTPFileServer ftpServer,
            FlBus.AbstarctDataCenterInfo dc,
            string from_dir,
            string from_file,
            string to_file,
            string ftp_user = "Anonymous",
            string ftp_password = "")
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            // ftp_user defaults to Anonymous and ftp_password to an empty string. All seven values
            // are forwarded in the same order.
            return proxy.FtpUploadFileFromDbServer(
                ftpServer,
                dc,
                from_dir,
                from_file,
                to_file,
                ftp_user,
                ftp_password);
        }

        /// <summary>
        /// 获取授权申请码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="needGenuine">是否必需获取加密狗码</param>
        /// <returns>授权申请码</returns>
        public static string GetUserRegistrationCode(Context ctx, bool needGenuine = false)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // needGenuine defaults to false and is forwarded unchanged, and the code string comes
            // straight back.
            return proxy.GetUserRegistrationCode(ctx, needGenuine);
        }

        /// <summary>
        /// 获取软件唯一码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>软件唯一码</returns>
        public static string GetSoftwareUniqueCode(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // This is the context-based lookup. GetSoftwareUniqueCodeByUrl below reaches the same
            // service method by URL with a null context.
            return proxy.GetSoftwareUniqueCode(ctx);
        }

        /// <summary>
        /// 根据服务器地址，获取软件唯一码，Unidac调用
        /// </summary>
        /// <param name="serverUrl">服务器地址, 可为空</param>
        /// <returns>软件唯一码</returns>
        public static string GetSoftwareUniqueCodeByUrl(string serverUrl)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(serverUrl);
            // A null Context is passed to the service, and only serverUrl, which may be empty,
            // selects the proxy.
            return proxy.GetSoftwareUniqueCode(null);
        }

        /// <summary>
        /// 验证激活码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>校验结果</returns>
        public static ResultInfo<string> ValidateKeyCode(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // ValidateKeyCode and ValidateMCKeyCode differ only in the service method called, and
            // both return ResultInfo<string> unchanged.
            return proxy.ValidateKeyCode(ctx);
        }

        /// <summary>
        /// 验证MC激活码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>校验结果</returns>
        public static ResultInfo<string> ValidateMCKeyCode(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // Same shape as ValidateKeyCode, but it calls the MC validation method on the service.
            return proxy.ValidateMCKeyCode(ctx);
        }

        /// <summary>
        /// 保存数据中心安全设置
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="info">数据中心安全设置对应的元数据对象</param>
        /// <param name="dataCenterObj">数据中心安全设置动态对象</param>
        /// <param name="dataCenterId">数据中心ID</param>
        /// <returns>保存是否成功</returns>
        public static bool SaveDCSafeSetting(Context ctx, BusinessInfo info, DynamicObject dataCenterObj, string dataCenterId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // info describes the form metadata and dataCenterObj carries the values. Both are
                // forwarded with the target dataCenterId.
                return proxy.SaveDCSafeSetting(ctx, info, dataCenterObj, dataCenterId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 装载数据中心安全设置
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="info">数据中心安全设置元数据对象</param>
        /// <param name="dataCenterId">数据中心ID</param>
        /// <returns>数据中心安全设置动态对象</returns>
        public static DynamicObject LoadDCSafeSetting(Context ctx, BusinessInfo info, string dataCenterId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // This overload takes BusinessInfo metadata. The next overload takes a form ID
                // string instead and otherwise follows the same pattern.
                return proxy.LoadDCSafeSetting(ctx, info, dataCenterId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 装载数据中心安全设置
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="formId">数据中心安全设置元数据对象元数据Id</param>
        /// <param name="dataCenterId">数据中心ID</param>
        /// <returns>数据中心安全设置动态对象</returns>
        public static DynamicObject LoadDCSafeSetting(Context ctx, string formId, string dataCenterId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Here the metadata is identified by formId, and the service resolves it.
                return proxy.LoadDCSafeSetting(ctx, formId, dataCenterId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取数据中心对应的报表数据库的上下文对象
        /// </summary>
        /// <param name="ctx">数据中心上下文</param>
        /// <returns></returns>
        public static Context GetQueryDbContextForBusinessDataCenter(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            // Returns the query database Context for ctx's data center straight from the service.
            // Nothing here falls back to ctx itself.
            return proxy.GetQueryDbContextForBusinessDataCenter(ctx);
        }

        /// <summary>
        /// 从管理中心获得数据中心信息
        /// </summary>
        /// <returns></returns>
        public static List<DataCenter> GetDataCentersFromMCByParam(DCListParam param)
        {
            // The management context is obtained with an empty server URL. A second proxy, also
            // from an empty string, then carries the filtered request in param.
            Context mgmtCtx = GetManagementDataCenterContext(string.Empty);
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                return proxy.GetDataCentersFromMCByParam(mgmtCtx, param);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取数据中心列表
        /// </summary>
        /// <param name="ServerUrl">端局服务器地址.</param>
        /// <param name="curDBCategory">当前数据库类型</param>
        /// <param name="TenantId">租户Id</param>
        /// <returns>数据中心列表</returns>
        public static List<DataCenter> GetDataCentersFromMC(string ServerUrl, Context.DataBaseCategory curDBCategory, string TenantId = null)
        {
            // Same two-step pattern as GetDataCenterList(string, ...): the management context
            // comes first, then a second proxy is made for ServerUrl.
            Context mgmtCtx = GetManagementDataCenterContext(ServerUrl);

            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ServerUrl);

            try
            {
                // For example, GetDataCentersFromMC(url, Master) sends a null TenantId and
                // string.Empty as host. That matches calling the four-argument overload with (url,
                // Master, null, "").
                return proxy.GetDataCentersFromMC(mgmtCtx, curDBCategory, TenantId, string.Empty);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取数据中心列表
        /// </summary>
        /// <param name="ServerUrl">端局服务器地址.</param>
        /// <param name="curDBCategory">当前数据库类型</param>
        /// <param name="TenantId">租户Id</param>
        /// <param name="host">域名</param>
        /// <returns>数据中心列表</returns>
        public static List<DataCenter> GetDataCentersFromMC(string ServerUrl, Context.DataBaseCategory curDBCategory, string TenantId, string host)
        {
            Context mgmtCtx = GetManagementDataCenterContext(ServerUrl);
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ServerUrl);

            try
            {
                // host is passed through unchanged. This is the overload to use when the caller
                // has a host value to send.
                return proxy.GetDataCentersFromMC(mgmtCtx, curDBCategory, TenantId, host);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 当前管理中心是否部署为公有云模式
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>true：是；false：不是</returns>
        public static bool IsDeployAsPublicCloud(Context ctx)
        {
            // A null ctx is replaced by the management-center context before the call, so callers
            // without a context get the management center's answer. A non-null ctx is used as is.
            if (ctx == null)
            {
                ctx = DataCenterService.GetManagementDataCenterContext(string.Empty);
            }

            // The proxy is requested with an empty string even when ctx was supplied. ctx only
            // travels as the call argument.
            Kingdee.BOS.Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                return proxy.IsDeployAsPublicCloud(ctx);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取指定账套的产品包ID(返回手工包和自动导入包)
        /// </summary>
        /// <param name="dc">数据中心</param>
        /// <param name="newctx">业务中心上下文</param>
        /// <returns>产品包ID列表</returns>
        public static Dictionary<string, Version> GetProcessPkgIds(ICreateDataCenter dc, Context newctx)
        {
            IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // Takes the account type from dc and always passes true for autoImport, so this
                // equals the other overload called with (dc.AcctType, newctx, true). A null dc
                // throws inside the try, so the proxy is still closed.
                return proxy.GetProcessPkgIds(dc.AcctType, newctx, true);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }


        /// <summary>
        /// 获取指定账套的产品包ID
        /// </summary>
        /// <param name="acctType">账套类型</param>
        /// <param name="newctx">业务中心上下文</param>
        /// <param name="autoImport">是否导入自动包数据</param>
        public static Dictionary<string, Version> GetProcessPkgIds(string acctType, Context newctx, bool autoImport)
        {
            IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // Here the caller controls autoImport, and newctx is forwarded as the
                // business-center context.
                return proxy.GetProcessPkgIds(acctType, newctx, autoImport);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 变更账套对应的数据库版本元数据
        /// </summary>
        /// <param name="acctType">账套类型</param>
        /// <param name="dataCenterID">账套ID</param>
        /// <param name="bussinessCtx">业务中心上下文</param>
        /// <param name="mgmt">管理中心上下文</param>
        public static void ChangeDataCenterVersion(string acctType, string dataCenterID, Context bussinessCtx, Context mgmt)
        {
            IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // Both the business context and the management context are forwarded. Nothing is
                // returned, so failures show up only as exceptions.
                proxy.ChangeDataCenterVersion(acctType, dataCenterID, bussinessCtx, mgmt);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// Demo控制
        /// </summary>
        /// <param name="ctx">账套</param>
        /// <param name="form">LinkedFormId</param>
        /// <param name="getRecordsFunc">Func：传入account，返回count</param>
        public static void DemoLicControl(Context ctx, LinkedFormId form, Func<Context, string, long> getRecordsFunc)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // The getRecordsFunc delegate is passed through untouched and is never invoked on
                // this side.
                proxy.DemoLicControl(ctx, form, getRecordsFunc);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// Returns true for every form ID not in hsNotLicControl. For example, "BOS_COMMFUNC" is in
        /// the set and gives false, but "bos_commfunc" gives true because the set uses the default
        /// case-sensitive comparer. A null formId is not in the set, so it also gives true.
        /// </summary>
        public static bool IsLicControl(Context ctx, string formId)
        {
            return !hsNotLicControl.Contains(formId);
        }

        /// <summary>
        /// A static set built once when the class is initialised and only read by IsLicControl.
        /// Adding an ID exempts that form wherever IsLicControl is consulted, and the ID must match
        /// in exact case.
        /// </summary>
        private static HashSet<string> hsNotLicControl = new HashSet<string>
            {
                "BOS_INFOPANEL", // 我的桌面
                "BOS_ConsoleMyBusiness", // 我的桌面_我的业务
                "BOS_ConsoleMyTabWork", // 我的桌面_我的工作，
                "BOS_ConsoleFunction", // 我的桌面-建议与反馈
                "BOS_MainConsoleCloudWeibo", // 我的桌面-云微博
                "BOS_ConsoleKingdeeService", // 我的桌面-服务
                "BOS_MainSystemMenu", // 系统菜单
                "BOS_COMMFUNC", // 常用功能
                "WF_Worklist_IndexMain", // 工作流-我的待办
                "WF_AssignmentBill" // 工作流-代办分派
            };

        /// <summary>
        /// 获取前十位产品信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>前十位产品信息</returns>
        public static KDSimpleProduct GetSimpleProductInfo(Context ctx)
        {
            Kingdee.BOS.Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // ctx is forwarded, but the proxy is requested with an empty string.
                return proxy.GetSimpleProductInfo(ctx);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取PC数据中心安全设置对象
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="dataCenterId">数据中心ID</param>
        /// <returns>数据中心安全对象</returns>
        public static DynamicObject GetDCSafeSetting(Context ctx, string dataCenterId)
        {
            Kingdee.BOS.Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // Returns the safety settings object for dataCenterId. Unlike LoadDCSafeSetting
                // above, no metadata or form ID is supplied.
                return proxy.GetDCSafeSetting(ctx, dataCenterId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 确定数据中心是否允许被注册
        /// </summary>
        /// <param name="ctx">数据中心上下文</param>
        /// <param name="dc">数据中心信息</param>
        /// <returns>是否允许注册</returns>
        public static ResultInfo<bool> DataCenterIsPermittedRegister(Context ctx, IDataCenterInfo dc)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // The yes/no answer comes wrapped in ResultInfo<bool> exactly as the service
                // returns it.
                return proxy.DataCenterIsPermittedRegister(ctx, dc);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 返回与账套对应的产品版本标识
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public static string GetProductVersion(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Returns a string tied to ctx. GetProductEdition below returns an int and takes
                // no context.
                return proxy.GetProductVersion(ctx);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 返回产品版本标识-允许与数据中心创建之前调用（调用本方法的对象必须实现：1、ICreateDataCenter 2、IRestoreDataCenter）
        /// </summary>
        /// <returns></returns>
        public static int GetProductEdition()
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // Takes no context and uses an empty-string proxy, so it can be called before any
                // data-center context exists.
                return proxy.GetProductEdition();
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取指定数据中心版本
        /// </summary>
        public static DCVersionInfo GetDataCenterVersionInfo(string dcId)
        {
            // The route depends on configuration. On a management site the management helper is
            // called through reflection; otherwise a proxy object is pointed at the configured
            // management site URL.
            if (KDConfiguration.Current.IsManagementSite)
            {
                // The type is resolved by its assembly-qualified name at run time, so this
                // assembly needs no compile-time reference to the management-center helper.
                var mcType = Type.GetType(@"Kingdee.BOS.MC.ServiceHelper.ManagementCenterServiceHelper, Kingdee.BOS.MC.ServiceHelper");
                // Only a public static method named GetDataCenterVersionInfo is looked up. The
                // invocation below passes null as the target because the method is static.
                var method = mcType.GetMethod("GetDataCenterVersionInfo", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                var ctx = GetManagementDataCenterContext(string.Empty);
                // Arguments are passed by position as (ctx, dcId), and the `as` cast turns a
                // result of any other type into null instead of throwing.
                return method.Invoke(null, new object[] { ctx, dcId }) as DCVersionInfo;
            }
            else
            {
                // This proxy is created directly rather than through ServiceFactory. HostURL must
                // be set before the call so the request goes to the configured management site.
                var proxy = new Kingdee.BOS.MC.ServiceFacade.PelvaRa.ManagementCenterServiceProxy();
                proxy.HostURL = KDConfiguration.Current.ManagementSiteUrl;
                return proxy.GetDataCenterVersionInfo(dcId);
            }
        }

        /// <summary>
        /// 先验证数据中心对应数据库是否可以访问，然后调用注册数据中心接口。
        /// </summary>
        /// <param name="ctx">管理中心上下文</param>
        /// <param name="dataCenterInfo">BMC数据中心对象</param>
        public static ResultInfo<IDataCenterInfo> ValidateAndRegistDataCenter(Context ctx, IDataCenterInfo dataCenterInfo)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // ctx selects the proxy, but only dataCenterInfo is sent to the service.
                return proxy.ValidateAndRegistDataCenter(dataCenterInfo);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 数据中心跨库取数注册：取得数据中心连接-要注册的数据库信息
        /// </summary>
        /// <param name="ctx">业务中心上下文</param>
        /// <param name="dbId">要注册的数据库Id</param>
        /// <returns>要注册的数据库连接信息</returns>
        public static AbstarctDataCenterInfo GetDataCenterInfoForDBConnect(Context ctx, string dbId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // dbId is the only argument sent, and the business context chooses the proxy.
                return proxy.GetDataCenterInfoForDBConnect(dbId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 根据数据中心ID查询日志中心数据库信息实体
        /// </summary>
        /// <param name="ctx">管理中心上下文</param>
        /// <param name="dataCenterId">数据中心ID</param>
        /// <returns>数据中心连接信息</returns>
        public static AbstarctDataCenterInfo GetLogDbInfoByDataCenterId(Context ctx, string dataCenterId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Starts from a business data-center ID. The next method starts from a log-center
                // ID, and the one after goes from a log-center ID back to the data center. All
                // three send only the ID.
                return proxy.GetLogDbInfoByDataCenterId(dataCenterId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 根据日志中心数据中心ID查询日志中心数据库信息实体（由于日志数据中心在管理中心，故查询管理中心数据库即可）
        /// </summary>
        /// <param name="ctx">管理中心上下文</param>
        /// <param name="logDataCenterId">日志中心数据中心ID</param>
        /// <returns>数据中心连接信息</returns>
        public static AbstarctDataCenterInfo GetLogDbInfoByLogDataCenterId(Context ctx, string logDataCenterId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Same pattern, keyed by the log data-center ID instead of the business one.
                return proxy.GetLogDbInfoByLogDataCenterId(logDataCenterId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 根据日志中心的数据中心ID找到元账套信息实体
        /// </summary>
        /// <param name="ctx">管理中心上下文</param>
        /// <param name="logDataCenterId">日志中心数据中心ID</param>
        /// <returns>数据中心信息</returns>
        public static AbstarctDataCenterInfo GetDataCenterInfoByLogDataCenterId(Context ctx, string logDataCenterId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Reverse lookup: given a log-center ID, returns the data-center info it belongs
                // to.
                return proxy.GetDataCenterInfoByLogDataCenterId(logDataCenterId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 根据管理中心上下文获得日志库的上下文上下文-获取的也是管理中心
        /// </summary>
        /// <param name="ctx">管理中心上下文</param>
        /// <returns>日志库的上下文上下文</returns>
        public static Context GetLogDataCenterContext(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // ctx both selects the proxy and is passed to the call, and the returned context
                // comes straight from the service.
                return proxy.GetLogDataCenterContext(ctx);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 为数据中心绑定日志中心ID-描述人和时间
        /// </summary>
        /// <param name="ctx">管理中心上下文</param>
        /// <param name="dataCenterId">数据中心ID</param>
        /// <param name="logDataCenterId">日志中心ID</param>
        /// <returns>绑定结果</returns>
        public static ResultInfo RegistLogDataCenterId(Context ctx, string dataCenterId, string logDataCenterId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Binds one data center to one log center per call. UnRegistLogDataCenterId below
                // reverses it using only the data-center ID.
                return proxy.RegistLogDataCenterId(ctx, dataCenterId, logDataCenterId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 为数据中心解除绑定日志中心ID-描述人和时间
        /// </summary>
        /// <param name="ctx">管理中心上下文</param>
        /// <param name="dataCenterId">数据中心ID</param>
        /// <returns>解除绑定结果</returns>
        public static ResultInfo UnRegistLogDataCenterId(Context ctx, string dataCenterId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Only the data-center ID is needed to undo the binding made by
                // RegistLogDataCenterId.
                return proxy.UnRegistLogDataCenterId(ctx, dataCenterId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 在管理中心创建日志数据中心，用于区分生产库的日志
        /// </summary>
        /// <param name="ctx">管理中心上下文</param>
        /// <param name="logDataCenter">日志数据中心</param>
        /// <param name="args">可选参数-目前用于覆盖已经存在的日志数据中心使用</param>
        /// <returns>创建结果</returns>
        public static ResultInfo<AbstarctDataCenterInfo> CreateLogDataCenter(Context ctx, AbstarctDataCenterInfo logDataCenter, object[] args)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // args is an untyped object array forwarded as is, and ctx is used only to obtain
                // the proxy.
                return proxy.CreateLogDataCenter(logDataCenter, args);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 验证管理中心连接日志数据中心是否可以use，然后调用注册数据中心接口。
        /// </summary>
        /// <param name="ctx">管理中心上下文</param>
        /// <param name="logDataCenter">日志数据中心对象</param>
        public static ResultInfo<AbstarctDataCenterInfo> ValidateAndRegistLogDataCenter(Context ctx, AbstarctDataCenterInfo logDataCenter)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Validation and registration happen in one service call, and ctx selects the
                // proxy only.
                return proxy.ValidateAndRegistLogDataCenter(logDataCenter);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 从配置文件中获取需要记录日志的产品包名称
        /// </summary>
        /// <param name="ctx">管理中心上下文</param>
        /// <returns>需要记录业务日志的包名称数组</returns>
        public static string[] GetLogPackagesFromCfg(Context ctx)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // The service call takes no arguments, so ctx is used only to obtain the proxy.
                return proxy.GetLogPackagesFromCfg();
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取手机数据中心
        /// </summary>
        /// <returns></returns>
        public static List<DataCenter> GetMobileDataCenterList(string host = "")
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // host defaults to an empty string. GetMobileDataCenterList and
                // GetDefaultDataCenterList differ only in the service method called.
                return proxy.GetMobileDataCenterList(host);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取开放API数据中心
        /// </summary>
        /// <returns></returns>
        public static List<DataCenter> GetDefaultDataCenterList(string host = "")
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // Same shape as GetMobileDataCenterList, calling the default-list method instead.
                return proxy.GetDefaultDataCenterList(host);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取手机入口账套dbId列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetMobileDBIds()
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // Returns data-center IDs as strings rather than DataCenter objects like the two
                // list methods above.
                return proxy.GetMobileDBIds();
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 根据数据中心ID解除数据中心绑定的日志中心的关联
        /// </summary>
        /// <param name="ctx">管理中心上下文</param>
        /// <param name="dataCenterId">数据中心Id</param>
        /// <returns>删除结果</returns>
        public static ResultInfo UnRegistLogDCInfoByDataCenterId(Context ctx, string dataCenterId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // UnRegistLogDataCenterId above takes the same ctx and data-center ID. This one
                // calls UnRegistLogDCInfoByDataCenterId on the service instead.
                return proxy.UnRegistLogDCInfoByDataCenterId(ctx, dataCenterId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 根据报表数据库Id获取它的唯一的数据中心
        /// </summary>
        /// <param name="ctx">管理中心上下文</param>
        /// <param name="queryDbId">报表数据库Id</param>
        /// <returns>唯一的报表数据库对应的数据中心连接信息</returns>
        public static AbstarctDataCenterInfo GetQueryDataCenterInfo(Context ctx, string queryDbId)
        {
            Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(ctx);
            try
            {
                // Only queryDbId is sent, and the single info object found by the service is
                // returned.
                return proxy.GetQueryDataCenterInfo(queryDbId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 根据全局ID获取对应的dbid
        /// </summary>
        public static string GetDbidByGDCID(string gdcid)
        {
            // Like the non-management branch of GetDataCenterVersionInfo, this builds the
            // management proxy directly and aims it at the configured management site URL before
            // the lookup.
            var proxy = new Kingdee.BOS.MC.ServiceFacade.PelvaRa.ManagementCenterServiceProxy();
            proxy.HostURL = KDConfiguration.Current.ManagementSiteUrl;
            return proxy.GetDbidByGDCID(gdcid);
        }

        /// <summary>
        /// 获取当前与账套对应的DC全局ID
        /// </summary>
        public static string GetGlobalDCIDByContext(Context ctx)
        {
            // From here on most methods use IDCNewService from GetDCNewService instead of
            // IDataCenterService, with the same get, call and close pattern.
            Kingdee.BOS.Contracts.IDCNewService proxy = Contracts.ServiceFactory.GetDCNewService(ctx);
            try
            {
                return proxy.GetGlobalDCIDByContext(ctx);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取当前ISV信息
        /// </summary>
        public static ISV GetCurrentISV()
        {
            Kingdee.BOS.Contracts.IDCNewService proxy = Contracts.ServiceFactory.GetDCNewService(string.Empty);
            try
            {
                // No context is involved, so the proxy comes from an empty string, and the ISV
                // object is returned unchanged.
                return proxy.GetCurrentISV();
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取当前client是否链接公有云管理中心
        /// </summary>
        /// <returns>公有云管理中心client信息</returns>
        public static ClientMcInfo GetMCInfoByClient()
        {
            Kingdee.BOS.Contracts.IDCNewService proxy = Contracts.ServiceFactory.GetDCNewService(string.Empty);
            try
            {
                // Takes no arguments, and the client info comes straight from the service.
                return proxy.GetMCInfoByClient();
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 新增或者修改ISV基础资料
        /// </summary>
        public static bool SaveISV(ISV isvInfo)
        {
            Kingdee.BOS.Contracts.IDCNewService proxy = Contracts.ServiceFactory.GetDCNewService(string.Empty);
            try
            {
                // A single call both adds and updates, and the service decides which applies to
                // isvInfo.
                return proxy.SaveISV(isvInfo);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 是否是公有云
        /// </summary>
        public static bool IsPublicCloud()
        {
            IDCNewService proxy = Contracts.ServiceFactory.GetDCNewService(string.Empty);
            try
            {
                // Unlike IsDeployAsPublicCloud above, this takes no context and asks
                // IDCNewService.
                return proxy.IsPublicCloud();
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 获取当前client是否链接公有云管理中心
        /// </summary>
        /// <returns>公有云管理中心client信息</returns>
        public static ClientMcInfo GetMCTenatInfoByClient(ClientMcInfo myClient, string datacenterId)
        {
            Kingdee.BOS.Contracts.IDCNewService proxy = Contracts.ServiceFactory.GetDCNewService(string.Empty);
            try
            {
                // myClient and datacenterId are forwarded unchanged, and a ClientMcInfo comes back
                // from the service.
                return proxy.GetMCTenatInfoByClient(myClient, datacenterId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 设置新的机器码
        /// </summary>
        /// <returns></returns>
        public static ResultInfo SetNewMachineKey()
        {
            Kingdee.BOS.Contracts.IDataCenterService proxy = Contracts.ServiceFactory.GetDataCenterService(string.Empty);
            try
            {
                // Takes no arguments; the machine key work happens in the service, and the
                // ResultInfo is returned unchanged.
                return proxy.SetNewMachineKey();
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 根据产品包id，获得ISV账户信息
        /// </summary>
        /// <returns></returns>
        public static string GetDevCodeFromPkgId(Context ctx, string pkgId)
        {
            Kingdee.BOS.Contracts.IDCNewService proxy = Contracts.ServiceFactory.GetDCNewService(ctx);
            try
            {
                // The package ID is forwarded with ctx, and the developer code string comes
                // straight back.
                return proxy.GetDevCodeFromPkgId(ctx, pkgId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 根据产品包id，判断是否是原厂isv账户
        /// </summary>
        /// <returns></returns>
        public static bool IsKingdeeIsv(Context ctx, string pkgId)
        {
            Kingdee.BOS.Contracts.IDCNewService proxy = Contracts.ServiceFactory.GetDCNewService(ctx);
            try
            {
                // Same inputs as GetDevCodeFromPkgId, but the service returns a boolean answer
                // instead of a code.
                return proxy.IsKingdeeIsv(ctx, pkgId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }

        /// <summary>
        /// 检测是否为同一个服务商
        /// </summary>
        /// <returns></returns>
        public static bool IsSameIsv(Context ctx, string pkgId, string currentISV, string devCode)
        {
            Kingdee.BOS.Contracts.IDCNewService proxy = Contracts.ServiceFactory.GetDCNewService(ctx);
            try
            {
                // All four arguments are forwarded unchanged, and the comparison itself runs in
                // the service.
                return proxy.IsSameIsv(ctx, pkgId, currentISV, devCode);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(proxy);
            }
        }
        #endregion
    }
}
