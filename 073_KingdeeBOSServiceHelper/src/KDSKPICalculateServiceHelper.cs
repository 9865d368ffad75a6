/*
 * Static helpers that start KPI calculation and fetch KPI results and book close dates through
 * IKDSKPICalculateService. Each method sets a local result to null and gets the service for the
 * Context. It assigns the result inside try, rethrows any exception, closes the service in
 * finally, and only then returns. An exception skips the final return, so a null result reaches
 * the caller only when the service itself returned null.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.Model;

namespace Kingdee.BOS.ServiceHelper
{
	public class KDSKPICalculateServiceHelper
	{
		public static IOperationResult AutoCalculate(Context ctx)
		{
			IOperationResult result = null;

            // The proxy comes from the dedicated factory method rather than generic GetService,
            // and is obtained outside the try, so a factory failure is never followed by
            // CloseService.
            IKDSKPICalculateService service = ServiceFactory.GetKDSKPICalculateService(ctx);
			try
			{
				result = service.AutoCalculate(ctx);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally { ServiceFactory.CloseService(service); }

			return result;
		}
        /// <summary>
        /// 预算执行情况分析KPI取数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="excuteTime">导航帐套的关帐情况, 如果线程中没有取到帐套导航的当前日期, 就取业务日期为最后关账日期</param>
        /// <returns></returns>
        public static IOperationResult AutoCalculate(Context ctx,DateTime excuteTime)
        {
            IOperationResult result = null;

            IKDSKPICalculateService service = ServiceFactory.GetKDSKPICalculateService(ctx);
            try
            {
                // No date logic runs here: excuteTime is passed to the service exactly as
                // received.
                result = service.AutoCalculate(ctx,excuteTime);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }

            return result;
        }

        /// <summary>
        /// GetKPITop and GetKPIOrg differ only in the argument after KPIID: an int TOP here, a list
        /// of org ids there. The remaining arguments (accounting system id, recalculation flag,
        /// query type and query time) are forwarded in the same order.
        /// </summary>
        public static List<KPIHtml5Item> GetKPITop(Context ctx, List<int> KPIID, int TOP, long acctSystemID, bool recaculate, int queryType,DateTime queryTime)
		{
			List<KPIHtml5Item> result = null;

            IKDSKPICalculateService service = ServiceFactory.GetKDSKPICalculateService(ctx);
			try
			{
                result = service.GetKPITop(ctx, KPIID, TOP, acctSystemID, recaculate, queryType, queryTime);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally { ServiceFactory.CloseService(service); }

			return result;
		}

        public static List<KPIHtml5Item> GetKPIOrg(Context ctx, List<int> KPIID, List<long> orgID, long acctSystemID, bool recaculate, int queryType,DateTime queryTime)
		{
            List<KPIHtml5Item> result = null;

            IKDSKPICalculateService service = ServiceFactory.GetKDSKPICalculateService(ctx);
            try
            {
                // The KPI id list and the org id list are handed over as the caller's own lists.
                // This helper does not check whether either is null or empty.
                result = service.GetKPIOrg(ctx, KPIID, orgID, acctSystemID, recaculate, queryType, queryTime);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }

            return result;
		}

        /// <summary>
        /// 获取账簿已关账日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctBookID"></param>
        /// <param name="calendarID"></param>
        /// <returns></returns>
        public static AcctCheckOutHtml5Item GetAcctCheckOutDate(Context ctx, List<long> acctBookID, long calendarID)
        {
            AcctCheckOutHtml5Item result = null;

            IKDSKPICalculateService service = ServiceFactory.GetKDSKPICalculateService(ctx);
            try
            {
                // acctBookID is a list but the result is a single AcctCheckOutHtml5Item, so any
                // combining of several books into one answer happens in the service.
                result = service.GetAcctCheckOutDate(ctx, acctBookID, calendarID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }

            return result;
        }
	}
}
