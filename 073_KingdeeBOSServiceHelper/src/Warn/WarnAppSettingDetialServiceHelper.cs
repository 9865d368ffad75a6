/*
 * Passes one WarnAppSettingDetial model to the IWarnAppSettingDetialService for the given context
 * and returns the int the service gives back. It opens and closes one service instance per call.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Warn.LlightApp;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Warn;

namespace Kingdee.BOS.ServiceHelper.Warn
{
    /// <summary>
    /// 轻应用方案详细设置表
    /// </summary>
    public class WarnAppSettingDetialServiceHelper
    {
        /// <summary>
        /// 添加轻应用应用方案明细设置
        /// </summary>
        /// <returns></returns>
        public static int AddGetWarnAppSettingDetial(Context ctx,WarnAppSettingDetial model)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingDetialService>(ctx);
            try
            {
                // The value is returned from inside the try, but the finally block still closes
                // the service before the caller gets it.
                return service.AddGetWarnAppSettingDetial(ctx, model);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
