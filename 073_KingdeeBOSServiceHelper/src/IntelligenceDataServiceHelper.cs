/*
 * Static helpers that forward to an IIntelligenceDataService resolved from the context and close
 * it in finally after the single call. One returns the service host URL as a string; the other
 * passes a string payload and returns a ResultInfo.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.JSON;


namespace Kingdee.BOS.ServiceHelper
{
    public class IntelligenceDataServiceHelper
    {
        public static string GetServiceHostUrl(Context ctx)
        {
            IIntelligenceDataService svr = ServiceFactory.GetService<IIntelligenceDataService>(ctx);
            try
            {
                return svr.GetServiceHostUrl(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// data is forwarded as an opaque string; this helper neither parses nor checks it.
        /// </summary>
        public static ResultInfo GetEntryDataAsyn(Context ctx, string data)
        {
            IIntelligenceDataService svr = ServiceFactory.GetService<IIntelligenceDataService>(ctx);
            try
            {
                return svr.GetEntryDataAsyn(ctx, data);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }
    }
}
