// IxbeNo.FIN.App.Core.AppServiceContext, as 049's receivables patrol checks (ARCloudCheck) and 051/052's
// reports call it: the server time, the platform's services (from the service table of Kingdee.BOS.Contracts, made in
// process, as 022's AppServiceContext does) and the finance services (from IxbeNo.FIN.Contracts' table).
using System;
using System.Runtime.CompilerServices;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Contracts;

namespace IxbeNo.FIN.App.Core
{
    public static class AppServiceContext
    {
        /// <summary>The application server's current time.</summary>
        public static DateTime GetSysDate(Context ctx)
        {
            return TimeServiceHelper.GetSystemDateTime(ctx);
        }

        /// <summary>A platform or finance service by its contract.</summary>
        public static T GetService<T>()
        {
            // The finance contracts' table is filled when their ServiceFactory is first used.
            RuntimeHelpers.RunClassConstructor(typeof(IxbeNo.FIN.Contracts.ServiceFactory).TypeHandle);
            return Kingdee.BOS.App.ServiceHelper.GetService<T>();
        }

        public static IDBService DBService { get { return GetService<IDBService>(); } }
        public static IMetaDataService MetadataService { get { return GetService<IMetaDataService>(); } }
        public static ICommonService CommonService { get { return GetService<ICommonService>(); } }
    }
}
