/*
 * Wraps three operations on cleaning service items: listing them, reading one by integer id and
 * saving changes to one. Each method gets an ICleaningServiceItemServer for the Context, forwards
 * the call, passes any exception back to the caller through the catch block, and closes the
 * service in finally.
 */
using Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.HealthCenter;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.HealthCenter
{
    /// <summary>
    /// THIS SDK接口
    /// </summary>
    public class CleaningServiceItemServerHelper
    {
        /// <summary>
        /// 获取清理服务项名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<CleaningServiceItem> GetCleaningServiceName(Context ctx)
        {
            var service = ServiceFactory.GetService<ICleaningServiceItemServer>(ctx);
            try
            {
                return service.GetCleaningServiceName(ctx);
            }
            catch (System.Exception ex)
            {
                // The caught exception is thrown again, so callers still see the failure; the
                // finally block below runs before it leaves this method.
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据id获取清理服务项
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static CleaningServiceItem GetCleaningServiceById(Context ctx, int id)
        {
            var service = ServiceFactory.GetService<ICleaningServiceItemServer>(ctx);
            try
            {
                // No check is made on id; any value, including zero or negative, goes to the
                // service.
                return service.GetCleaningServiceById(ctx,id);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新清理服务项
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool UpdataClearingService(Context ctx, CleaningServiceItem model)
        {
            var service = ServiceFactory.GetService<ICleaningServiceItemServer>(ctx);
            try
            {
                // The bool result comes from the service unchanged; model is not validated here.
                return service.UpdataClearingService(ctx, model);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
