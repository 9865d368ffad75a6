/*
 * Wraps the monitoring-alert message service: marking a message read, counting messages, fetching
 * the top N, and counting alerts per level and per type over a time range. Each method gets an
 * IHCMonitorWarnMessageService proxy for the Context, passes all filters on unchanged, and closes
 * the proxy in finally. Results come back as a JSONObject or JSONArray built by the service. The
 * helper does not read or reshape them.
 */
using System;

using Kingdee.BOS.Contracts;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceHelper.HealthCenter
{
    /// <summary>
    ///“运维预警”组件消息中心 -ServiceHelper 类。
    /// 与 “运维预警”组件消息中心 的相关操作    
    /// </summary>
    public class HCMonitorWarnMsgServiceHelper 
    {

        /// <summary>
        /// 更新消息状态为已读
        /// </summary>
        /// <param name="ctx">环境上下文</param>
        /// <param name="Id">消息id</param>
        public static void UpdateMessagsReadedStatus(Context ctx, int Id)
        {
            IHCMonitorWarnMessageService hCMonitorWarnMessageService = ServiceFactory.GetService<IHCMonitorWarnMessageService>(ctx);
            try
            {
                // Returns nothing, so a failure to mark the message can only show up as an
                // exception from the service.
                hCMonitorWarnMessageService.UpdateMessagsReadedStatus(ctx, Id);
            }
            finally 
            {
                ServiceFactory.CloseService(hCMonitorWarnMessageService);
            }
        }

        /// <summary>
        /// 获取消息总数(统计指定指标的消息数量)未读消息总数(必填未读消息，其余条件选填)
        /// </summary>
        /// <param name="ctx">环境上下文</param>
        /// <param name="hostId">主机Id</param>
        /// <param name="status">消息状态</param>
        /// <param name="warnType">指标类型</param>
        /// <param name="warnLevle">告警级别</param>
        /// <returns></returns>
        public static JSONObject GetMessagsCount(Context ctx, string hostId, int status, int warnType,int warnLevle)
        {
            IHCMonitorWarnMessageService hCMonitorWarnMessageService = ServiceFactory.GetService<IHCMonitorWarnMessageService>(ctx);
            try
            {
                // status, warnType and warnLevle are ints and are always sent. The helper cannot
                // mark them as unset, so the service decides which values mean "any".
                return hCMonitorWarnMessageService.GetMessagsCount(ctx, hostId, status, warnType, warnLevle);
            }
            finally
            {
                ServiceFactory.CloseService(hCMonitorWarnMessageService);
            }
        }

        /// <summary>
        /// 获取top N 未读告警消息(必填)
        /// </summary>
        /// <param name="ctx">环境上下文</param>
        /// <param name="topCount">top N</param>
        /// <param name="status">0代表未读</param>
        /// <returns></returns>
        public static JSONArray GetTopCountMessags(Context ctx, int topCount, string hostId, int status, int warnType, int warnLevle)
        {
            IHCMonitorWarnMessageService hCMonitorWarnMessageService = ServiceFactory.GetService<IHCMonitorWarnMessageService>(ctx);
            try
            {
                // topCount is passed as given, so 0 or a negative count is not rejected here.
                // hostId is a string and may be null.
                return hCMonitorWarnMessageService.GetTopCountMessags(ctx, topCount, hostId, status, warnType, warnLevle);
            }
            finally
            {
                ServiceFactory.CloseService(hCMonitorWarnMessageService);
            }
        }

        /// <summary>
        /// 获取指定时间段内，不同等级的告警数量  (必填开始时间和截至时间)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="hostId">主机Id</param>
        /// <param name="sTime">开始时间</param>
        /// <param name="eTime">截至时间</param>
        /// <returns></returns>
        public static JSONArray GetWarnMessagsLevleCount(Context ctx, string hostId, DateTime sTime, DateTime eTime)
        {
            IHCMonitorWarnMessageService hCMonitorWarnMessageService = ServiceFactory.GetService<IHCMonitorWarnMessageService>(ctx);
            try
            {
                // Takes non-nullable DateTime bounds, so both must be supplied. The helper does
                // not check that sTime comes before eTime.
                return hCMonitorWarnMessageService.GetWarnMessagsLevleCount(ctx, hostId, sTime, eTime);
            }
            finally
            {
                ServiceFactory.CloseService(hCMonitorWarnMessageService);
            }
        }

        /// <summary>
        /// 获取指定时间段内，告警消息，按告警类型.告警等级统计    (必填开始时间和截至时间)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="hostId"></param>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <returns></returns>
        public static JSONArray GetWarnMessagsCount(Context ctx, string hostId, DateTime? sTime, DateTime? eTime)
        {
            IHCMonitorWarnMessageService hCMonitorWarnMessageService = ServiceFactory.GetService<IHCMonitorWarnMessageService>(ctx);
            try
            {
                // The bounds are DateTime?, so null can be passed for either and is forwarded as
                // is. Unlike GetWarnMessagsLevleCount, the parameter types do not force both to be
                // set.
                return hCMonitorWarnMessageService.GetWarnMessagsCount(ctx, hostId, sTime, eTime);
            }
            finally
            {
                ServiceFactory.CloseService(hCMonitorWarnMessageService);
            }
        }
    }
}
