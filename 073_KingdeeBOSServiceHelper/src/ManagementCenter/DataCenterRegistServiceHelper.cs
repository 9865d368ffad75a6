/*
 * Registers and unregisters data centers with the management center: business data centers, their
 * query (reconciliation) databases and the management-center database itself, plus a check run
 * before registration. Each static method gets an IDataCenterRegistService proxy, forwards its
 * arguments inside try, closes the proxy in finally and returns the service's result. Methods that
 * take a Context get the proxy through ServiceFactory.GetService with that context. The
 * management-center methods and DataCenterInfoForRegisterDCIsValid use GetDataCenterRegistService
 * with an empty string instead.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.ManagementCenter;
using Kingdee.BOS.DataCenterInfo;

namespace Kingdee.BOS.ServiceHelper.ManagementCenter
{
    /// <summary>
    /// Every member is static and there are no fields, so calls need no instance and share no
    /// state.
    /// </summary>
    public class DataCenterRegistServiceHelper
    {
        /// <summary>
        /// 注册并验证应用数据中心
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataCenterInfo">账套信息</param>
        /// <param name="isRegistQueryDb">是否同时注册对账数据库</param>
        /// <returns>注册结果</returns>
        public static ResultInfo<AbstarctDataCenterInfo> RegistBusinessDataCenter(Context ctx, AbstarctDataCenterInfo dataCenterInfo, bool isRegistQueryDb = false)
        {
            // This stays null only if the service returns null; a thrown exception leaves after
            // the proxy is closed.
            ResultInfo<AbstarctDataCenterInfo> retInfo = null;
            // The proxy is tied to the caller's context, and the context itself is not passed on
            // to RegistBusinessDataCenter.
            IDataCenterRegistService dataCenterRegistService = ServiceFactory.GetService<IDataCenterRegistService>(ctx);
            try
            {
                // The service receives the caller's isRegistQueryDb. Query databases can also be
                // registered separately through RegistQueryDatabase.
                retInfo = dataCenterRegistService.RegistBusinessDataCenter(dataCenterInfo, isRegistQueryDb);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dataCenterRegistService);
            }
            return retInfo;
        }

        /// <summary>
        /// 撤销应用数据中心
        /// </summary>
        public static ResultInfo UnRegistBusinessDataCenter(Context ctx, string[] dataCenterIds)
        {
            ResultInfo retInfo = null;
            IDataCenterRegistService dataCenterRegistService = ServiceFactory.GetService<IDataCenterRegistService>(ctx);
            try
            {
                // The whole ID array goes in one call, so many data centers can be unregistered
                // with a single proxy round trip. An empty array is forwarded as is.
                retInfo = dataCenterRegistService.UnRegistBusinessDataCenter(dataCenterIds);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dataCenterRegistService);
            }
            return retInfo;
        }

        /// <summary>
        /// 注册或更新账套对账数据库
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="datacenterId">应用数据中心ID</param>
        /// <param name="queryDbInfo">对账数据库信息</param>
        /// <param name="oldQueryDbId">原对账数据库ID</param>
        public static ResultInfo<AbstarctDataCenterInfo> RegistQueryDatabase(Context ctx, string datacenterId, AbstarctDataCenterInfo queryDbInfo, string oldQueryDbId = null)
        {
            ResultInfo<AbstarctDataCenterInfo> retInfo = null;
            IDataCenterRegistService dataCenterRegistService = ServiceFactory.GetService<IDataCenterRegistService>(ctx);
            try
            {
                // ctx is used twice: once to get the proxy and again as an argument to the service
                // method. oldQueryDbId is forwarded as null when the caller omits it.
                retInfo = dataCenterRegistService.RegistQueryDatabase(ctx, datacenterId, queryDbInfo, oldQueryDbId);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dataCenterRegistService);
            }
            return retInfo;
        }

        /// <summary>
        /// 取消账套对账库注册
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataCenterIds">应用数据中心列表,不用传入数据库连接数据库密码已加密(用于判断服务器中保存对账库Id)</param>
        public static ResultInfo UnRegistQueryDataCenter(Context ctx, string[] dataCenterIds)
        {
            ResultInfo retInfo = null;
            IDataCenterRegistService dataCenterRegistService = ServiceFactory.GetService<IDataCenterRegistService>(ctx);
            try
            {
                // Only the ID array is sent; the context serves solely to obtain the proxy.
                retInfo = dataCenterRegistService.UnRegistQueryDataCenter(dataCenterIds);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dataCenterRegistService);
            }
            return retInfo;
        }

        /// <summary>
        /// 验证并注册账套管理中心信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataCenterInfo">账套信息</param>
        /// <returns>注册结果</returns>
        public static ResultInfo<AbstarctDataCenterInfo> ValidateAndRegistDataCenter(Context ctx, AbstarctDataCenterInfo dataCenterInfo)
        {
            ResultInfo<AbstarctDataCenterInfo> retInfo = null;
            IDataCenterRegistService dataCenterRegistService = ServiceFactory.GetService<IDataCenterRegistService>(ctx);
            try
            {
                // The service returns the registered data center info inside the ResultInfo, and
                // it is handed back untouched.
                retInfo = dataCenterRegistService.ValidateAndRegistDataCenter(dataCenterInfo);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dataCenterRegistService);
            }
            return retInfo;
        }

        /// <summary>
        /// 注册管理中心数据库
        /// </summary>
        /// <param name="dataCenterInfo">管理中心数据库配置信息</param>
        /// <returns>注册结果</returns>
        public static ResultInfo RegistManagementCenter(AbstarctDataCenterInfo dataCenterInfo)
        {
            ResultInfo retInfo = null;
            // A call with one argument binds to this overload, because C# prefers the candidate
            // that needs no default value filled in. The overload below is chosen only when
            // isForCreate is written explicitly.
            IDataCenterRegistService dataCenterRegistService = ServiceFactory.GetDataCenterRegistService(string.Empty);
            try
            {
                retInfo = dataCenterRegistService.RegistManagementCenter(dataCenterInfo);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dataCenterRegistService);
            }
            return retInfo;
        }

        /// <summary>
        /// 注册管理中心数据库信息
        /// </summary>
        /// <param name="dataCenterInfo">管理中心数据库配置信息</param>
        /// <param name="isForCreate">是否用于创建账套</param>
        public static ResultInfo RegistManagementCenter(AbstarctDataCenterInfo dataCenterInfo, bool isForCreate = false)
        {
            ResultInfo retInfo = null;
            IDataCenterRegistService dataCenterRegistService = ServiceFactory.GetDataCenterRegistService(string.Empty);
            try
            {
                // isForCreate is forwarded to the two-argument service method, so this path
                // differs from the one above only in that flag reaching the service.
                retInfo = dataCenterRegistService.RegistManagementCenter(dataCenterInfo, isForCreate);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dataCenterRegistService);
            }
            return retInfo;
        }

        /// <summary>
        /// 撤销管理中心数据库信息
        /// </summary>
        /// <returns>撤销结果</returns>
        public static ResultInfo UnRegistManagementCenter()
        {
            ResultInfo retInfo = null;
            IDataCenterRegistService dataCenterRegistService = ServiceFactory.GetDataCenterRegistService(string.Empty);
            try
            {
                // No identifier is passed, so the service itself decides which management-center
                // registration to remove.
                retInfo = dataCenterRegistService.UnRegistManagementCenter();
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dataCenterRegistService);
            }
            return retInfo;
        }

        /// <summary>
        /// 检测账套是否已注册到管理中心数据库、数据中心是否已重复注册
        /// </summary>
        public static ResultInfo DataCenterInfoForRegisterDCIsValid(Context mgCtx, AbstarctDataCenterInfo dataCenter)
        {
            ResultInfo retInfo = null;
            // Although a management-center context is supplied, the proxy is obtained with an
            // empty string, like the other management-center methods.
            IDataCenterRegistService dataCenterRegistService = ServiceFactory.GetDataCenterRegistService(string.Empty);
            try
            {
                // mgCtx reaches the service as an argument here, not through the proxy.
                retInfo = dataCenterRegistService.DataCenterInfoForRegisterDCIsValid(mgCtx, dataCenter);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(dataCenterRegistService);
            }
            return retInfo;
        }
    }
}
