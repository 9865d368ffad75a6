/*
 * Gets app information for a cloud app id from IOtherOpenService, passing the context through and
 * closing the service afterwards.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Mobile.Contract;
namespace Kingdee.BOS.Mobile.ServiceHelper
{
    public static class OtherOpenServiceHelper
    {
        public static DynamicObject GetAppInfo(Context ctx, int cloudAppId)
        {
            IOtherOpenService service = ServiceFactory.GetService<IOtherOpenService>(ctx);
            try
            {
                return service.GetAppInfo(ctx, cloudAppId);
            }
            finally
            {
                // Runs whether GetAppInfo returns or throws.
                ServiceFactory.CloseService(service);
            }
        }
    }
}
