/*
 * Context extensions that read a fresh server configuration on each call. They report whether
 * business tips apply to this client type and whether the server, not the client, posts tip data.
 */
using Kingdee.BOS.Log;

namespace Kingdee.BOS.BizTipsInfo
{
    public static class KDContext_BizTips_Ext
    {
        public static bool IsBizTipsEnv(this Context ctx)
        {
            var tipsConfig = KDBizTipsServerConfig.GetServerConfig();
            
            return ctx != null
                    && tipsConfig.Enabled != false
                    && (ctx.ClientType == ClientType.Html || ctx.ClientType == ClientType.WPF || ctx.ClientType == ClientType.Silverlight);
        }

        public static bool IsBizTipsPostBySvr(this Context ctx)
        {
            var tipsConfig = KDBizTipsServerConfig.GetServerConfig();

            // The context is not used. The result becomes false as soon as the static failure flag
            // makes ByClient true.
            return !tipsConfig.ByClient;
        }
    }
}
