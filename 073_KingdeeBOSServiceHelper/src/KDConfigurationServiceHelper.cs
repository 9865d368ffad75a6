/*
 * Reads configuration values through the service returned by
 * ServiceFactory.GetKDConfigurationService: an upload white list string and two on/off switches.
 * Each call opens the service for the given Context, passes that Context on, and closes the
 * service in finally.
 */
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper
{
    public static class KDConfigurationServiceHelper
    {
        public static string GetUploadWhiteList(Context ctx)
        {
            IKDConfigurationService service = ServiceFactory.GetKDConfigurationService(ctx);
            try
            {
                // The white list comes back as a single string. Any splitting or parsing is left
                // to the caller.
                return service.GetUploadWhiteList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 是否参数设置启用物料批号级管理自定义接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetIsEnableBatchControlFlex(Context ctx)
        {
            var service = ServiceFactory.GetKDConfigurationService(ctx);
            try
            {
                return service.GetIsEnableBatchControlFlex(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 是否参数设置启用移动终端地图功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetIsEnableMapOnMobile(Context ctx)
        {
            // ctx为空不抛异常
            if (ctx == null)
            {
                // Returning before GetKDConfigurationService means no service is opened or closed,
                // and a null Context reads as the feature being off.
                return false;
            }
            var service = ServiceFactory.GetKDConfigurationService(ctx);
            try
            {
                return service.GetIsEnableMapOnMobile(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
