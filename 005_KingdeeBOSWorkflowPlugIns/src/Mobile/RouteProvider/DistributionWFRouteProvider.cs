/*
 * Mobile route hook for distributed workflow messages. It passes the route's pk id and custom
 * parameter to MobileWFProvider and replaces the pk id, form id and custom parameter with the
 * values that come back. It always routes to a mobile form with XMobile support. A null context or
 * route info is only logged and returned unchanged.
 */
using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile.RouteProvider

{
    public class DistributionWFRouteProvider : ICustomizeMobRouteProvider
    {
        public TranferInfo CustomizeRouteInfo(Context ctx, TranferInfo info)
        {
            if (ctx == null || info == null)
            {
                LoggerWithContext.Debug(ctx, "BOS MOBILE", string.Format("DistributionWFRouteProvider.CustomizeRouteInfo:{0}{1}", (ctx == null) ? " ctx is null" : string.Empty, (info == null) ? " info is null" : string.Empty));
                return info;
            }
            DistributionWF(ctx, info);
            return info;
        }

        private void DistributionWF(Context ctx, TranferInfo info)
        {
            string pkId = info.Pkid;
            // A null custom parameter is passed on as an empty string.
            string custparam = info.Custparam ?? string.Empty;
            MobileWFProvider mobileWFProvider = new MobileWFProvider(ctx);
            JSONObject distributionParameter = mobileWFProvider.GetDistributionParameter(pkId, custparam);
            // Each key missing from the returned parameters becomes an empty string, so none of
            // the old values survive.
            info.Custparam = (distributionParameter.ContainsKey("custparam") ? distributionParameter["custparam"].ToString() : "");
            info.Pkid = (distributionParameter.ContainsKey("pkId") ? distributionParameter["pkId"].ToString() : "");
            info.FormId = (distributionParameter.ContainsKey("formId") ? distributionParameter["formId"].ToString() : "");
            info.FormType = "mobileform";
            info.SupportXMobile = true;
        }
    }
}
