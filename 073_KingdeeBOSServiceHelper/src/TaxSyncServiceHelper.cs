/*
 * Starts a manual tax-document download by passing a plan DynamicObject to ITaxSyncService, which
 * is borrowed from ServiceFactory for this one call.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceHelper
{
    public class TaxSyncServiceHelper
    {
        /// <summary>
        /// 手动执行税务票据下载.
        /// </summary>
        /// <param name="ctx">当前登录上下文.</param>
        /// <param name="plan">下载配置参数.</param>
        /// <returns>IOperationResult.</returns>
        public static IOperationResult ManualSyncTax(Context ctx, DynamicObject plan)
        {
            ITaxSyncService iTaxSyncService = ServiceFactory.GetService<ITaxSyncService>(ctx);
            try
            {
                return iTaxSyncService.ManualSyncTax(ctx,plan);
            }
            finally
            {
                // The null check skips CloseService when GetService returned null; in that case
                // the call inside the try has already thrown.
                if (iTaxSyncService != null)
                {
                    ServiceFactory.CloseService(iTaxSyncService);
                }
            }
        }

    }
}
