/*
 * Asks a remote mobile menu service to create a menu for an account, either with no extra address
 * or with a site address the caller supplies.
 */
using System;
using System.ServiceModel;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Mobile
{
    public class KDWeiboMenuServiceProxy : BaseServiceProxy
    {
        protected override String ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.Mobile.KDWeiboMenuService";
            }
        }

        public Kingdee.BOS.Core.Objects.WeiXin.KDWeiXinResult CreateMenu(Object acctId)
        {
            // The account id is sent in its string form, so acctId must not be null; calling
            // ToString on null throws before any remote call is made.
            return this.ExecuteService<Kingdee.BOS.Core.Objects.WeiXin.KDWeiXinResult>("CreateMenu", new Object[] { acctId.ToString() });
        }

        public Kingdee.BOS.Core.Objects.WeiXin.KDWeiXinResult CreateMenuWithServerUrl(Object acctId, String serviceSite)
        {
            return this.ExecuteService<Kingdee.BOS.Core.Objects.WeiXin.KDWeiXinResult>("CreateMenuWithServerUrl", new Object[] { acctId.ToString(),serviceSite});
        }
    }
}
