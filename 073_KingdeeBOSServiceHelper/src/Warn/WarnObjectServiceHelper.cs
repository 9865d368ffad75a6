/*
 * Returns registration plugin information for warn objects. It gets an IWarnObjectService for the
 * context and makes one call with the ids string.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Warn;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Warn.WarnObject;

namespace Kingdee.BOS.ServiceHelper.Warn
{
    /// <summary>
    /// 预警对象服务类
    /// </summary>
    public class WarnObjectServiceHelper
    {
        /// <summary>
        /// 获取预警对象注册插件信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ids">预警对象ID集合</param>
        /// <returns>预警对象注册插件信息</returns>
        public static List<WarnObjRegPluginModel> GetWarnObjRegPluginList(Context ctx, string ids)
        {
            var service = ServiceFactory.GetService<IWarnObjectService>(ctx);
            try
            {
                // The ids are passed as one string, not a list. Exceptions reach the caller
                // directly because there is no catch.
                return service.GetWarnObjRegPluginList(ctx, ids);
            }
            finally
            {
                // The finally block closes the service whether or not the call throws.
                ServiceFactory.CloseService(service);
            }
        }
    }
}
