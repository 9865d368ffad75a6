/*
 * Extension methods on Context that decide whether reads use the query database. GetQueryContext
 * checks the connection again while ctx is still marked connected, writes the result to
 * ctx.QueryDBIsConnect, then returns GetQueryDBContext. SwitchQueryContext sets that flag to false
 * after a failed read. GetListQueryContext first checks a global setting.
 */
using System;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper.Report
{
    /// <summary>
    /// Context取查询库相关功能
    /// </summary>
    public static class ReportQueryDbUtil
    {
        /// <summary>
        /// GetQueryContext(),如果查询库配置了参数则判断是否连接到查询库,没有连接目标查询库而切换了返回主库Context,只考虑通过Context取数据库的套路.
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Context GetQueryContext(this Context ctx)
        {
            // The check runs only when a query DB is configured and the context is still flagged
            // as connected; once the flag is false, it isn't checked again here.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ctx.QueryDBId) && ctx.QueryDBIsConnect)
            {
                bool QueryDBIsConnect = DataCenterService.GetQueryDbIsableConnect(ctx, ctx.QueryDBId);
                // Writing the result back to ctx keeps a failed check on this context.
                ctx.QueryDBIsConnect = QueryDBIsConnect;
                if (!QueryDBIsConnect)
                    LoggerWithContext.Error(ctx, "QueryDbCtxSwitch", "DataCenterService.GetQueryDbIsableConnect()查询库状态异常,切换到主库", null);
            }
            return ctx.GetQueryDBContext();
        }

        /// <summary>
        /// 列表取数使用的Context
        /// 一般是用GetQueryContext总闸,但云报表是用KDConfiguration.Current.ListDisableQueryDb总闸
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Context GetListQueryContext(this Context ctx)
        {
            // When the global ListDisableQueryDb setting is on, ctx is returned unchanged with no
            // connection check.
            if (KDConfiguration.Current.ListDisableQueryDb)
            {
                return ctx;
            }
            return ctx.GetQueryContext();
        }
        /// <summary>
        /// 查询库数据库主库切换
        /// </summary>
        /// <param name="e"></param>
        /// <param name="errorMsg"></param>
        public static void SwitchQueryContext(this Context ctx, Exception e, string errorMsg = null)
        {
            // Has the same guard, so the error is logged only while the flag is still true; later
            // calls make no log entry.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ctx.QueryDBId) && ctx.QueryDBIsConnect)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(errorMsg))
                {
                    errorMsg = "查询库取数异常,切换到主库";
                }
                LoggerWithContext.Error(ctx, "QueryDbCtxSwitch", errorMsg, e);

                ctx.QueryDBIsConnect = false;
            }
        }
    }
}
