/*
 * Forwards a configuration check for a data object to an IToolsService obtained from
 * ServiceFactory for the context, and closes the service in finally even when the call throws.
 */
using Kingdee.BOS;
using Kingdee.BOS.Mobile.Contract;

namespace Kingdee.BOS.Mobile.ServiceHelper
{
    using Kingdee.BOS.Orm.DataEntity;

    /// <summary>
    /// 工具服务助手
    /// </summary>
    public static class ToolsServiceHelper
    {

        public static DynamicObject ConfigCheck(Context ctx,DynamicObject dataObject)
        {
            IToolsService service = ServiceFactory.GetService<IToolsService>(ctx);
            try
            {
                return service.ConfigCheck(ctx, dataObject);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
