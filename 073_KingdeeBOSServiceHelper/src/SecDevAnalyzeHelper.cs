/*
 * Calls AnalyzeSecDev on its service and closes that service in finally, even if the call throws.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// Security device analysis helper
    /// </summary>
    public static class SecDevAnalyzeHelper
    {
        public static DynamicObjectCollection AnalyzeSecDev(Context ctx)
        {
            var serv = ServiceFactory.GetService<IGetSecDevAnalyzeService>(ctx);
            try
            {
                // Unlike the other helpers, this passes ctx.GetQueryDBContext() to the service
                // instead of ctx itself.
                return serv.AnalyzeSecDev(ctx.GetQueryDBContext());
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
    }
}
