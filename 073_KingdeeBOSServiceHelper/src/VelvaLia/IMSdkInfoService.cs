/*
 * Exposes two static calls: a ticket request taking privatevalue, flag, bizNo and time, and a
 * team-name lookup by ticket. Each asks ServiceFactory for an IIMSdkInfoService bound to the
 * context, forwards its arguments unchanged, and closes the service in a finally block. No state
 * is kept between calls.
 */
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.VelvaliaAccess;
using Kingdee.BOS.Core.VelvaLia;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper.VelvaLia
{
    public static class IMSdkInfoService
    {

        public static NormalResult GetIMSdkTicket(Context ctx, string privatevalue, string flag, string bizNo, long time = 0)
        {
            // GetService sits outside the try, so if obtaining the service throws, the exception
            // reaches the caller and there is nothing to close.
            IIMSdkInfoService service = ServiceFactory.GetService<IIMSdkInfoService>(ctx);
            try
            {
                return service.GetIMSdkTicket(ctx, privatevalue, flag, bizNo, time);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static NormalResult GetTeamName(Context ctx, string ticket)
        {
            IIMSdkInfoService service = ServiceFactory.GetService<IIMSdkInfoService>(ctx);
            try
            {
                return service.GetTeamName(ctx, ticket);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
