/*
 * Looks up, registers and unregisters the log database tied to a business data center, and builds
 * Context objects for that log database. Every static method gets an ILogDataCenterService proxy
 * from ServiceFactory.GetService with the context it receives, forwards the call inside try,
 * closes the proxy in finally and returns the service's value. The two GetLogDataCenterContext
 * overloads differ in what reaches the service: one passes the caller's context, the other only a
 * log data center ID, using the management-center context just to obtain the proxy. The class has
 * no fields, so calls share no state.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.ManagementCenter;
using Kingdee.BOS.DataCenterInfo;

namespace Kingdee.BOS.ServiceHelper.ManagementCenter
{
    public class LogDataCenterServiceHelper
    {
        /// <summary>
        /// 通过业务账套中ID获取账套日志库数据库信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataCenterId">业务账套ID</param>
        /// <returns>账套日志库数据库信息</returns>
        public static AbstarctDataCenterInfo GetLogDbInfoByDataCenterId(Context ctx, string dataCenterId)
        {
            // This null is returned only if the service returns null. On an exception, the proxy
            // is still closed and nothing is returned.
            AbstarctDataCenterInfo logDataCenterInfo = null;
            ILogDataCenterService logDataCenterService = ServiceFactory.GetService<ILogDataCenterService>(ctx);
            try
            {
                // The lookup goes from the business data center ID to the log database info; the
                // context only selects the proxy.
                logDataCenterInfo = logDataCenterService.GetLogDbInfoByDataCenterId(dataCenterId);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(logDataCenterService);
            }
            return logDataCenterInfo;
        }

        /// <summary>
        /// 通过日志库中ID获取账套日志库数据库信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="logDataCenterId">日志库账套ID</param>
        /// <returns>账套日志库数据库信息</returns>
        public static AbstarctDataCenterInfo GetLogDbInfoByLogDataCenterId(Context ctx, string logDataCenterId)
        {
            AbstarctDataCenterInfo logDataCenterInfo = null;
            ILogDataCenterService logDataCenterService = ServiceFactory.GetService<ILogDataCenterService>(ctx);
            try
            {
                // This is the reverse key: the ID the log database is registered under, not the
                // business data center ID.
                logDataCenterInfo = logDataCenterService.GetLogDbInfoByLogDataCenterId(logDataCenterId);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(logDataCenterService);
            }
            return logDataCenterInfo;
        }

        /// <summary>
        /// 传入账套ID，获取对应账套信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="logDataCenterId">日志库账套ID</param>
        /// <returns>日志库账套信息</returns>
        public static AbstarctDataCenterInfo GetDataCenterInfoByLogDataCenterId(Context ctx, string logDataCenterId)
        {
            AbstarctDataCenterInfo dataCenterInfo = null;
            ILogDataCenterService logDataCenterService = ServiceFactory.GetService<ILogDataCenterService>(ctx);
            try
            {
                // The result describes the data center looked up from a log data center ID, and
                // which record that is comes only from the service.
                dataCenterInfo = logDataCenterService.GetDataCenterInfoByLogDataCenterId(logDataCenterId);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(logDataCenterService);
            }
            return dataCenterInfo;
        }

        /// <summary>
        /// 获取账套日志库全上下文，只有初始化登录获取到了账套日志库，才有有数据
        /// </summary>
        /// <param name="ctx">上下文，为了获取登录信息</param>
        /// <returns>账套日志库信息</returns>
        public static Context GetLogDataCenterContext(Context ctx)
        {
            Context context = null;
            ILogDataCenterService logDataCenterService = ServiceFactory.GetService<ILogDataCenterService>(ctx);
            try
            {
                // The caller's context is forwarded whole. The doc text states data exists only
                // after login has set up the log database, so a null result is possible and
                // callers should check for it.
                context = logDataCenterService.GetLogDataCenterContext(ctx);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(logDataCenterService);
            }
            return context;
        }

        /// <summary>
        /// 注册账套日志库ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataCenterId">账套ID</param>
        /// <param name="logDataCenterId">账套日志库ID</param>
        public static ResultInfo RegistLogDataCenterId(Context ctx, string dataCenterId, string logDataCenterId)
        {
            ResultInfo resultInfo = null;
            ILogDataCenterService logDataCenterService = ServiceFactory.GetService<ILogDataCenterService>(ctx);
            try
            {
                // ctx is used both to get the proxy and as the first service argument, along with
                // the ID pair to link.
                resultInfo = logDataCenterService.RegistLogDataCenterId(ctx, dataCenterId, logDataCenterId);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(logDataCenterService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 撤销账套日志库ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataCenterId">账套ID</param>
        public static ResultInfo UnRegistLogDataCenterId(Context ctx, string dataCenterId)
        {
            ResultInfo resultInfo = null;
            ILogDataCenterService logDataCenterService = ServiceFactory.GetService<ILogDataCenterService>(ctx);
            try
            {
                // This removes only the linked log ID. UnRegistLogDCInfoByDataCenterId below takes
                // the same arguments but calls a different service method, so the two are not
                // interchangeable.
                resultInfo = logDataCenterService.UnRegistLogDataCenterId(ctx, dataCenterId);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(logDataCenterService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 撤销账套日志库信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataCenterId">账套ID</param>
        public static ResultInfo UnRegistLogDCInfoByDataCenterId(Context ctx, string dataCenterId)
        {
            ResultInfo resultInfo = null;
            ILogDataCenterService logDataCenterService = ServiceFactory.GetService<ILogDataCenterService>(ctx);
            try
            {
                // The signature is the same as UnRegistLogDataCenterId, but this calls the service
                // method that removes the log database info itself.
                resultInfo = logDataCenterService.UnRegistLogDCInfoByDataCenterId(ctx, dataCenterId);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(logDataCenterService);
            }
            return resultInfo;
        }

        /// <summary>
        /// 通过账套日志库Id，并从管理中心获取日志账套数据库连接信息，转为日志账套上下文
        /// </summary>
        /// <param name="mgCtx">管理中心上下文</param>
        /// <param name="logDataCenterId">日志账套Id</param>
        /// <returns>日志账套上下文</returns>
        public static Context GetLogDataCenterContext(Context mgCtx, string logDataCenterId)
        {
            Context logCtx = null;
            ILogDataCenterService logDataCenterService = ServiceFactory.GetService<ILogDataCenterService>(mgCtx);
            try
            {
                // Only logDataCenterId reaches the service; mgCtx is used solely to get the proxy.
                // This is how this overload differs from the one-argument version above.
                logCtx = logDataCenterService.GetLogDataCenterContext(logDataCenterId);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(logDataCenterService);
            }
            return logCtx;
        }

        /// <summary>
        /// 验证并注册账套日志库信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="logDataCenter">账套日志库信息</param>
        /// <returns>注册结果</returns>
        public static ResultInfo<AbstarctDataCenterInfo> ValidateAndRegistLogDataCenter(Context ctx, AbstarctDataCenterInfo logDataCenter)
        {
            ResultInfo<AbstarctDataCenterInfo> retInfo = null;
            ILogDataCenterService logDataCenterService = ServiceFactory.GetService<ILogDataCenterService>(ctx);
            try
            {
                // The validated and registered log database info is returned inside the ResultInfo
                // exactly as the service builds it.
                retInfo = logDataCenterService.ValidateAndRegistLogDataCenter(logDataCenter);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(logDataCenterService);
            }
            return retInfo;
        }
    }
}
