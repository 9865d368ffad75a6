/*
 * Saves a CRM activity by getting an ICRMMobileService for the context, forwarding the activity
 * with that same context, and closing the service whether the call returns or throws.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.Mobile.Contract;

namespace Kingdee.BOS.Mobile.ServiceHelper
{
    /// <summary>
    ///CRM相关服务
    /// </summary>
    public static class CRMMobileServiceHelper
    {
        /// <summary>
        /// 保存CRM活动（任务）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="activity"></param>
        /// <returns></returns>
        public static IOperationResult SaveCRMActivity(Context ctx, CRMActivityInfo activity)
        {
            ICRMMobileService service = ServiceFactory.GetCRMMobileService(ctx);
            try
            {
                return service.SaveCRMActivity(ctx, activity);
            }
            finally
            {
                // Runs even when the save throws, so the service is closed first and then the
                // result or exception reaches the caller.
                ServiceFactory.CloseService(service);
            }
        }
    }
}
