// IxbeNo.FIN.HS.ServiceHelper: the stock service of SCM as the costing plug-ins call it: SCM's stock close service
// (102 IStockCloseService, served by 058 StockCloseService through 102's ServiceFactory).
using System.Collections.Generic;
using Kingdee.BOS;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.FIN.HS.ServiceHelper
{
    public static class SCGaldeRoHelperForFIN
    {
        /// <summary>For each owner organisation: the organisations whose stock may go negative (as SCM's stock close reads them).</summary>
        public static Dictionary<long, List<long>> GetAccountMinusForOrgs(Context ctx, List<long> ownerOrgIds, string trans)
        {
            IStockCloseService service = ServiceFactory.GetService<IStockCloseService>(ctx);
            try
            {
                return service.GetAccountMinusForOrgs(ctx, ownerOrgIds, trans);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
