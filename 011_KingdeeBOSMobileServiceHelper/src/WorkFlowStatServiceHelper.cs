/*
 * Provides workflow statistics for a time window by calling IWorkFlowStatService. It can return an
 * overall WorkFlowStat, or the processes or users with the highest cost, limited by count; the
 * user query is also filtered by client type. Each method gets its own service from ServiceFactory
 * and closes it in finally, so no instance is shared between calls and each one is released even
 * when the call throws.
 */
using Kingdee.BOS.Mobile.Contract;
using Kingdee.BOS.Mobile.Stat;

namespace Kingdee.BOS.Mobile.ServiceHelper
{
    using Kingdee.BOS.Orm.DataEntity;

    /// <summary>
    /// 工作流统计服务助手
    /// </summary>
    public static class WorkFlowStatServiceHelper
    {

        public static WorkFlowStat GetWorkFlowStat(Context ctx, StatTimeType timeType)
        {
            IWorkFlowStatService service = ServiceFactory.GetService<IWorkFlowStatService>(ctx);
            try
            {
                return service.GetWorkFlowStat(ctx, timeType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        public static DynamicObjectCollection GetMaxCostProcs(Context ctx,StatTimeType timeType,int count)
        {
            IWorkFlowStatService service = ServiceFactory.GetService<IWorkFlowStatService>(ctx);
            try
            {
                // The count is passed through unchanged; no range check is done here.
                return service.GetMaxCostProcs(ctx, timeType, count);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

    

        public static DynamicObjectCollection GetMaxCostUsers(Context ctx, StatTimeType timeType,StatClientType clientType, int count)
        {
            IWorkFlowStatService service = ServiceFactory.GetService<IWorkFlowStatService>(ctx);
            try
            {
                // The client type narrows the user statistics, and the count is forwarded without
                // checks.
                return service.GetMaxCostUsers(ctx, timeType, clientType, count);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
