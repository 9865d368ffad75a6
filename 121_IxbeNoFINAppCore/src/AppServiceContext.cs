// Draft (049 helper): IxbeNo.FIN.App.Core.AppServiceContext, as 049's receivables patrol checks (ARCloudCheck) call it.
using System;
using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.FIN.App.Core
{
    public static class AppServiceContext
    {
        /// <summary>The application server's current time.</summary>
        public static DateTime GetSysDate(Context ctx)
        {
            return TimeServiceHelper.GetSystemDateTime(ctx);
        }
    }
}
