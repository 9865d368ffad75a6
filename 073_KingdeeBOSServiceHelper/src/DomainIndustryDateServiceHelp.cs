/*
 * Triggers the GetIndustryInfo and GetDomainInfo operations of IDomainIndustryDateService for a
 * Context. Both return nothing, so their effect lies entirely in the service.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper
{
    public static class DomainIndustryDateServiceHelp
    {
        /// <summary>
        /// Any exception is rethrown from the catch block, and the finally block closes the proxy
        /// as it leaves.
        /// </summary>
        public static void GetIndustryInfo(Context ctx)
        {
            IDomainIndustryDateService service = ServiceFactory.GetService<IDomainIndustryDateService>(ctx);
            try {
                service.GetIndustryInfo(ctx);
            }
            catch (System.Exception ex) {
                throw ex;
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Same structure as GetIndustryInfo, but calls GetDomainInfo.
        /// </summary>
        public static void GetDomainInfo(Context ctx)
        {
            IDomainIndustryDateService service = ServiceFactory.GetService<IDomainIndustryDateService>(ctx);
            try {
                service.GetDomainInfo(ctx);
            }
            catch (System.Exception ex) {
                throw ex;
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }
    }

}
