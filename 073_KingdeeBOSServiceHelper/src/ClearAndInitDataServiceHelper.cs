/*
 * Static entry points that forward the clear-and-initialize data check, the execution step and
 * auth-code verification to an IClearAndInitData service obtained from ServiceFactory for the
 * given Context. Each method keeps no state between calls and opens and closes its own service
 * instance.
 */
using Kingdee.BOS.BusinessEntity.ClearAndInitData;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper
{
    public class ClearAndInitDataServiceHelper
    {
        public static CheckResult Check(CheckArgs checkArgs, Context ctx)
        {
            // The service is obtained before the try, so if GetService throws there is no instance
            // to close and CloseService is never reached.
            IClearAndInitData clearAndInitDataService = ServiceFactory.GetService<IClearAndInitData>(ctx);
            try
            {
                return clearAndInitDataService.Check(checkArgs, ctx);
            }
            finally
            {
                // Runs whether Check returns or throws, so the instance goes back through
                // CloseService on both paths.
                ServiceFactory.CloseService(clearAndInitDataService);
            }
        }

        public static ExcuteResult Excute(ExcuteArgs excuteArgs, Context ctx)
        {
            IClearAndInitData clearAndInitDataService = ServiceFactory.GetService<IClearAndInitData>(ctx);
            try
            {
                return clearAndInitDataService.Excute(excuteArgs, ctx);
            }
            finally
            {
                ServiceFactory.CloseService(clearAndInitDataService);
            }
        }

        public static bool VerifyAuthCode(Context ctx, string authCode)
        {
            IClearAndInitData clearAndInitDataService = ServiceFactory.GetService<IClearAndInitData>(ctx);
            try
            {
                // The service's bool is returned unchanged, and authCode is passed on without any
                // check here.
                return clearAndInitDataService.VerifyAuthCode(ctx, authCode);
            }
            finally
            {
                ServiceFactory.CloseService(clearAndInitDataService);
            }
        }
    }
}
