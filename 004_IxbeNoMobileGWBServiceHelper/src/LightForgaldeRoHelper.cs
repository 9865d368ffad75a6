/*
 * Static pass-through layer: each public method takes the caller's Context, resolves an
 * ILightForgaldeRo implementation through ServiceFactory, forwards its arguments unchanged to the
 * same-named service method, and returns that result as is. The methods share no state, so they
 * may be called in any order.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.Mobile.GWB.Objects;
using IxbeNo.Mobile.GWB.Contracts;
using System;
using System.Collections.Generic;

namespace IxbeNo.Mobile.GWB.ServiceHelper
{
    /// <summary>
    /// Each method obtains its own ILightForgaldeRo instance and closes it before returning, so no
    /// service instance is held between calls.
    /// </summary>
    public class LightForgaldeRoHelper
    {

        /// <summary>
        /// 获取轻表单元素类型
        /// </summary>
        public static DynamicObjectCollection GetAllElementTypeName(Context ctx)
        {
            var service = ServiceFactory.GetService<ILightForgaldeRo>(ctx);
            // The finally block runs whether the service call returns or throws, so the instance
            // is closed on both paths and any exception still reaches the caller.
            try
            {
                return service.GetAllElementTypeName(ctx);
            }
            finally
            {
                // The return expression above is evaluated before this runs, so the result is
                // already in hand when the service is closed.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 判断表单是否在工作台使用
        /// </summary>
        public static List<string> CheckWorkBenchLightForm(Context ctx, List<long> fIds)
        {
            var service = ServiceFactory.GetService<ILightForgaldeRo>(ctx);
            try
            {
                // fIds is handed over as the same list reference, not copied by this method, so
                // anything the service does to the list is visible to the caller.
                return service.CheckWorkBenchLightForm(ctx, fIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 校验移动登录页样式类型自定义表单的跳转关系
        /// </summary>
        public static string CheckLightFormReference(Context ctx, long fId)
        {
            var service = ServiceFactory.GetService<ILightForgaldeRo>(ctx);
            try
            {
                return service.CheckLightFormReference(ctx, fId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取轻工作台配置
        /// </summary>
        public static Dictionary<string, GWBConfig> GetGWBConfig(Context ctx, string[] eids)
        {
            var service = ServiceFactory.GetService<ILightForgaldeRo>(ctx);
            try
            {
                // The same context goes both to ServiceFactory and to the call itself, and eids is
                // forwarded here without any checks.
                return service.GetGWBConfig(ctx, eids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取轻工作台白名单
        /// </summary>
        public static Tuple<bool, string[]> GetGWBAllowFormIds(Context ctx)
        {
            var service = ServiceFactory.GetService<ILightForgaldeRo>(ctx);
            try
            {
                return service.GetGWBAllowFormIds(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

    }
}
