/*
 * Exposes business-chart operations to callers through static methods that each borrow an
 * IBusinessChartService for the given context. The pattern is the same everywhere: get the service
 * from ServiceFactory, forward the arguments unchanged, return the service's result, and close the
 * service in a finally block so it is released even when the call throws. No state is kept between
 * calls, so the methods can be called in any order.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;

using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// Each method opens and closes its own service instance, so callers do not manage the service
    /// lifetime.
    /// </summary>
    public static class BusinessChartServiceHelper
    {
        /// <summary>
        /// 获取当前图表的最小定位值
        /// </summary>
        /// <returns></returns>
        public static int GetMinChartDisplayIndex(Context ctx)
        {
            // The service is obtained before the try block; if GetService itself throws, there is
            // nothing to close.
            IBusinessChartService service = ServiceFactory.GetService<IBusinessChartService>(ctx);
            try
            {
                return service.GetMinChartDisplayIndex(ctx);
            }
            finally
            {
                // The finally block runs after the return value is computed, so the result is
                // returned only after the service is closed.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取当前用户业务图表列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetCurrentUserBusinessChartList(Context ctx)
        {
            IBusinessChartService service = ServiceFactory.GetService<IBusinessChartService>(ctx);
            try
            {
                // The collection is returned as the service produced it; the user is taken from
                // ctx, not from a separate argument.
                return service.GetCurrentUserBusinessChartList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 复制图表数据给指定用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isCopyEnyway">不管创建时间命中与否一律复制</param>
        /// <returns></returns>
        public static OperationResult CopyBusinessChartForUser(Context ctx, bool isCopyEnyway = false)
        {
            IBusinessChartService service = ServiceFactory.GetService<IBusinessChartService>(ctx);
            try
            {
                // isCopyEnyway defaults to false; when true, the parameter comment says charts are
                // copied whatever their creation time.
                return service.CopyBusinessChartForUser(ctx, isCopyEnyway);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取图表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessChartObj"></param>
        /// <param name="formMetadata"></param>
        /// <returns></returns>
        public static JSONObject GetBusinessChartData(Context ctx, DynamicObject businessChartObj, FormMetadata formMetadata = null)
        {
            IBusinessChartService service = ServiceFactory.GetService<IBusinessChartService>(ctx);
            try
            {
                // formMetadata defaults to null and is forwarded as is; deciding what to do
                // without metadata is up to the service.
                return service.GetBusinessChartData(ctx, businessChartObj, formMetadata);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取图表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessChartObj"></param>
        /// <param name="filterObject"></param>
        /// <param name="formMetadata"></param>
        /// <returns></returns>
        public static JSONObject GetBusinessChartData(Context ctx, DynamicObject businessChartObj, FilterObject filterObject, FormMetadata formMetadata = null)
        {
            IBusinessChartService service = ServiceFactory.GetService<IBusinessChartService>(ctx);
            try
            {
                // This overload also forwards a FilterObject, so the data can be built with the
                // caller's filter and not only the chart's own settings.
                return service.GetBusinessChartData(ctx, businessChartObj, filterObject, formMetadata);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取业务图表过虑sql条件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessChartObj"></param>
        /// <returns></returns>
        public static string GetFilterString(Context ctx, DynamicObject businessChartObj)
        {
            IBusinessChartService service = ServiceFactory.GetService<IBusinessChartService>(ctx);
            try
            {
                // Returns the SQL condition text built by the service for this chart.
                return service.GetFilterString(ctx, businessChartObj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取业务图表过虑sql条件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessChartObj"></param>
        /// <param name="filterObject"></param>
        /// <returns></returns>
        public static string GetFilterString(Context ctx, DynamicObject businessChartObj, FilterObject filterObject)
        {
            IBusinessChartService service = ServiceFactory.GetService<IBusinessChartService>(ctx);
            try
            {
                // Same as the other overload, but the caller's FilterObject is also passed in when
                // the condition is built.
                return service.GetFilterString(ctx, businessChartObj, filterObject);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存图长名判断是否已经存在相同名词
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkid"></param>
        /// <param name="chartName"></param>
        /// <returns></returns>
        public static bool IsExistsSameName(Context ctx, string chartName, string pkid = null)
        {
            IBusinessChartService service = ServiceFactory.GetService<IBusinessChartService>(ctx);
            try
            {
                // chartName comes first and pkid second in the signature; pkid defaults to null
                // and is forwarded unchanged.
                return service.IsExistsSameName(ctx, chartName, pkid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
