using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.CustPortal;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper
{
    public class CustPortalServiceHelper
    {
        /// <summary>
        /// 获取当前用户的CustPortal信息
        /// </summary>
        public static CustPortalInfo GetPersonalCustPortalInfo(Context ctx, long userId)
        {
            // This proxy is passed to CloseService once the call finishes, like the other
            // helpers.
            ICustPortalService service = ServiceFactory.GetService<ICustPortalService>(ctx);
            try
            {
                return service.GetPersonalCustPortalInfo(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
