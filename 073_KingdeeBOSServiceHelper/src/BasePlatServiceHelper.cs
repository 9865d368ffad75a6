/*
 * Static wrappers around IBasePlatService for platform-level settings: whether individualization
 * applies, the platform system parameters, and admin-only login. Each method gets the service for
 * the context, forwards the call and closes the service in a finally block, so it is released even
 * on failure.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Resource;


namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 基本服务接口
    /// </summary>
    public static class BasePlatServiceHelper
    {
        /// <summary>
        /// 判断是否个性化
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsGetIndividuation(Context ctx)
        {
            IBasePlatService bsSrv = ServiceFactory.GetService<IBasePlatService>(ctx);
            try
            {
                return bsSrv.IsGetIndividuation(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(bsSrv);
            }
        }

        /// <summary>
        /// 获取平台参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public static BasePlatSystemParamInfo GetBasePlatSysParam(Context ctx)
        {
            IBasePlatService bsSrv = ServiceFactory.GetService<IBasePlatService>(ctx);
            try
            {
                // The parameter object is returned as produced, and nothing is cached here, so
                // each call goes back to the service.
                return bsSrv.GetBasePlatSysParam(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(bsSrv);
            }
        }
      

        /// <summary>
        /// 强制：禁止系统用户普通登录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isOnlyAdminLogin"></param>
        /// <returns></returns>
        public static ResultInfo SetOnlyAdminLogin(Context ctx, bool isOnlyAdminLogin)
        {
            IBasePlatService bsSrv = ServiceFactory.GetService<IBasePlatService>(ctx);
            try
            {
                // Both true and false are forwarded unchanged. The returned ResultInfo carries the
                // service's outcome and is not checked here.
                return bsSrv.SetOnlyAdminLogin(ctx, isOnlyAdminLogin);
            }
            finally
            {
                ServiceFactory.CloseService(bsSrv);
            }
        }
    }
}
