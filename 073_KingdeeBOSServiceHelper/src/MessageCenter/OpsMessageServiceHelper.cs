/*
 * Marks operations messages as read by delegating to IOpsMessageService. Each call uses one
 * service instance, which is closed in a finally block whether or not the call throws. The
 * single-id and array methods are independent of each other, and both return the service's
 * ResultInfo unchanged.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.ServiceHelper.MessageCenter
{
    /// <summary>
    /// 运营消息服务辅助类
    /// </summary>
	public class OpsMessageServiceHelper
    {
		/// <summary>
		/// 设置单条消息为已读
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="msgId">消息主键</param>
        public static ResultInfo CallBackOpsMsgReaded(Context ctx, long msgId)
        {
            IOpsMessageService service = ServiceFactory.GetService<IOpsMessageService>(ctx);
            try
            {
                return service.CallBackOpsMsgReaded(ctx, msgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

		/// <summary>
		/// 设置多条消息为已读
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="msgIds">消息主键</param>
        public static ResultInfo CallBackOpsMsgsReaded(Context ctx, long[] msgIds)
        {
            // The id array is forwarded as is, so handling of an empty or null array is left to
            // the service; the helper adds no checks.
            IOpsMessageService service = ServiceFactory.GetService<IOpsMessageService>(ctx);
            try
            {
                return service.CallBackOpsMsgsReaded(ctx, msgIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
