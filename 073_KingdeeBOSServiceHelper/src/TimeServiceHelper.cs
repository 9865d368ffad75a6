/*
 * Reads and sets time and time-zone information through the ITimeService returned by
 * ServiceFactory.GetTimeService. The first five methods resolve the service and call it in a
 * single expression, returning the service's value directly. The last three keep the service in a
 * local, call it inside a try, and in finally close it only when it is not null. The class keeps
 * no state between calls.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 时间服务助手
    /// </summary>
    public class TimeServiceHelper
    {
        /// <summary>
        /// 根据时区获取时间
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="timezone">时区</param>
        /// <returns>时间</returns>
        public static DateTime GetDateTime(Context ctx,KDTimeZone timezone)
        {
            // timezone is forwarded as a KDTimeZone object; zones obtained from GetTimeZones or
            // GetTimeZoneByUTCTimeoffset have this type and can be passed straight in.
            return ServiceFactory.GetTimeService(ctx).GetDateTime(ctx, timezone);
        }

        /// <summary>
        /// 获取系统时间
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>时间</returns>
        public static DateTime GetSystemDateTime(Context ctx)
        {
            return ServiceFactory.GetTimeService(ctx).GetSystemDateTime(ctx);
        }

        /// <summary>
        /// 获取所有时区
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>时区</returns>
        public static List<KDTimeZone> GetTimeZones(Context ctx)
        {
            return ServiceFactory.GetTimeService(ctx).GetTimeZones(ctx);
        }

        /// <summary>
        /// 获取当前用户时间
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>时间</returns>
        public static DateTime GetUserDateTime(Context ctx)
        {
            // Only the context is passed, so which user's time is returned is worked out from ctx
            // by the service.
            return ServiceFactory.GetTimeService(ctx).GetUserDateTime(ctx);
        }

        /// <summary>
        /// 获取当前组织时间
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">组织ID</param>
        /// <returns>时间</returns>
        public static DateTime GetOrgDateTime(Context ctx, long orgId)
        {
            // orgId is a long and the only input besides ctx; the helper does not check that it is
            // positive.
            return ServiceFactory.GetTimeService(ctx).GetOrgDateTime(ctx, orgId);
        }

        /// <summary>
        /// 获得当前数据中心系统还是的时区.
        /// </summary>
        /// <param name="ctx">环境变量.</param>
        /// <returns>KDTimeZone.</returns>
        public static KDTimeZone GetDataCenterSysTimeZone(Context ctx)
        {
            ITimeService iTimeService = ServiceFactory.GetTimeService(ctx);
            try
            {
                // The same try/finally shape repeats in the two methods below.
                return iTimeService.GetDataCenterSysTimeZone(ctx);
            }
            finally
            {
                // The null check keeps finally from passing null to CloseService; if the service
                // had been null, the call in the try would already have thrown.
                if (iTimeService != null)
                {
                    ServiceFactory.CloseService(iTimeService);
                }
            }
        }
        /// <summary>
        /// 根据与UTC时间偏移值获取时区
        /// </summary>
        /// <param name="ctx">环境变量.</param>
        /// <param name="timeoffset">与UTC时间偏去值.</param>
        /// <returns>KDTimeZone.</returns>
        public static KDTimeZone GetTimeZoneByUTCTimeoffset(Context ctx, long timeoffset)
        {
            ITimeService iTimeService = ServiceFactory.GetTimeService(ctx);
            try
            {
                // timeoffset is passed as a long with no conversion, so it must already be in the
                // unit the service expects.
                return iTimeService.GetTimeZoneByUTCTimeoffset(ctx, timeoffset);
            }
            finally
            {
                if (iTimeService != null)
                {
                    ServiceFactory.CloseService(iTimeService);
                }
            }
        }

        /// <summary>
        /// 设置数据中心系统时区.
        /// </summary>
        /// <param name="ctx">当前登录上下文.</param>
        /// <param name="kdTimeZone">时区实体.</param>
        /// <returns>ResultInfo.</returns>
        public static ResultInfo SetDataCenterSysTimeZone(Context ctx, KDTimeZone kdTimeZone)
        {
            ITimeService iTimeService = ServiceFactory.GetTimeService(ctx);
            try
            {
                // The data-center zone is written through the service and its ResultInfo returned
                // unchanged. A later GetDataCenterSysTimeZone call asks the service again rather
                // than reading any copy kept here.
                return iTimeService.SetDataCenterSysTimeZone(ctx, kdTimeZone);
            }
            finally
            {
                if (iTimeService != null)
                {
                    ServiceFactory.CloseService(iTimeService);
                }
            }
        }
    }
}
