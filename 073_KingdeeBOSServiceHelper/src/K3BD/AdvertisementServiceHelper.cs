/*
 * Fetches advertisement data through IAdvertisementService under the caller's context. The service
 * is closed in a finally block, and since there is no catch, any exception reaches the caller
 * directly.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.K3BD.Advertisements;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.K3BD;

namespace Kingdee.BOS.ServiceHelper.K3BD
{
    public class AdvertisementServiceHelper
    {
        /// <summary>
        /// 获取广告数据
        /// </summary>
        public static AdvData AcquireAdvertisement(Context ctx)
        {
            IAdvertisementService service = ServiceFactory.GetService<IAdvertisementService>(ctx);
            try
            {
                return service.AcquireAdvertisement(ctx);
            }
            finally
            {
                // Runs after the return value is computed and also when the service throws, so the
                // service is always released.
                ServiceFactory.CloseService(service);
            }
        }
    }
}
