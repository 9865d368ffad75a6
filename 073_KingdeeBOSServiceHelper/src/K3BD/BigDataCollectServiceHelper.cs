/*
 * Records and reads usage data for big-data collection: user role types, interface patterns and
 * daily online actions. Each method gets an IBigDataCollectService for the caller's context,
 * forwards its arguments, and closes the service in a finally block. There is no catch, so service
 * exceptions reach the caller unchanged, and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.K3BD;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.K3BD;

namespace Kingdee.BOS.ServiceHelper.K3BD
{
    public class BigDataCollectServiceHelper
    {
        /// <summary>
        /// 返回采集到的用户角色类型
        /// </summary>
        public static List<int> QueryFinRoleList(Context ctx)
        {
            // The role-type list is returned exactly as the service gives it, with no null check.
            IBigDataCollectService service = ServiceFactory.GetService<IBigDataCollectService>(ctx);
            try
            {
                return service.QueryFinRoleList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 用户角色类型采集
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="userId">用户Id</param>
        [Obsolete("userId格式不对使用新接口：RecordFinUserByLongId")]
        public static void RecordFinUser(Context ctx, int userId)
        {
            IBigDataCollectService service = ServiceFactory.GetService<IBigDataCollectService>(ctx);
            try
            {
                // Forwards an int user ID. The Obsolete attribute only produces a compiler
                // warning, so existing callers still reach the service through this path.
                service.RecordFinUser(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 用户角色类型采集
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="userId">用户Id</param>
        public static void RecordFinUserByLongId(Context ctx, long userId)
        {
            IBigDataCollectService service = ServiceFactory.GetService<IBigDataCollectService>(ctx);
            try
            {
                // The long-ID replacement for RecordFinUser: it takes the same steps but calls the
                // service's long-based method.
                service.RecordFinUserByLongId(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 大数据采集-界面模式
        /// </summary>
        public static void RecordUIPatterns(Context ctx, UIPatterns p)
        {
            IBigDataCollectService service = ServiceFactory.GetService<IBigDataCollectService>(ctx);
            try
            {
                // The UIPatterns object is passed through as given; the helper reads none of its
                // members.
                service.RecordUIPatterns(ctx, p);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 采集日常工作统计行为
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="action">工作统计行为</param>
        public static void RecordOnlineActions(Context ctx, OnlineActions action)
        {
            IBigDataCollectService service = ServiceFactory.GetService<IBigDataCollectService>(ctx);
            try
            {
                // The OnlineActions object goes to the service unchanged, and nothing is returned
                // to the caller.
                service.RecordOnlineActions(ctx, action);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
