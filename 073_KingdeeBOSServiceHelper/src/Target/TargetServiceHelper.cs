/*
 * Runs and inspects indicators through ITargetService. Each static method borrows the service from
 * ServiceFactory for the given context, forwards its string ID unchanged and closes the service in
 * a finally block, even when the call throws. The two methods share no state and can be called in
 * either order.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Target;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Target;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.Target
{
    /// <summary>
    /// 指标服务
    /// </summary>
    public class TargetServiceHelper
    {

        /// <summary>
        /// 手工指标运行，生成结果集并保存.
        /// </summary>
        /// <param name="ctx">当前登录上下文.</param>
        /// <param name="targetId">指标Id.</param>
        /// <returns>ResultInfo.</returns>
        public static ResultInfo ManualRun(Context ctx, string targetId)
        {
            ITargetService r = ServiceFactory.GetService<ITargetService>(ctx);
            try
            {
                // The ResultInfo from the service is returned without being inspected, so any
                // failure it reports is left for the caller to check.
                return r.ManualRun(ctx, targetId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        ///  获取指标的使用对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="objectId">指标Id</param>
        /// <returns>List</returns>
        public static List<TargetUseObjectModel> GetTargetUseObjectList(Context ctx, string objectId)
        {
            ITargetService r = ServiceFactory.GetService<ITargetService>(ctx);
            try
            {
                return r.GetTargetUseObjectList(ctx, objectId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }
    }
}
