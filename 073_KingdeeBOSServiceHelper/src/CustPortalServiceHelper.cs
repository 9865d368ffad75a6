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
            // This proxy is never passed to CloseService, unlike the other helpers, so its
            // lifetime is left to whatever ServiceFactory.GetService returns.
            ICustPortalService service = ServiceFactory.GetService<ICustPortalService>(ctx);
            return service.GetPersonalCustPortalInfo(ctx, userId);
        }
    }
}
