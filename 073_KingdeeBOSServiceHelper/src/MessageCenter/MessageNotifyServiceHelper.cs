/*
 * Manages per-user message reminder containers and pushes message items into them through the
 * message notify service. A service instance is opened and closed around every single call.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Contracts.MessageCenter;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.MessageCenter
{
    public class MessageNotifyServiceHelper
    {
        #region AddContainer 添加消息提醒容器
        /// <summary>
        /// The token and user id are forwarded together, and the container returned by the service
        /// is handed back without change.
        /// </summary>
        public static IMessageContainer AddContainer(Context ctx, string token, long userId)
        {
            IMessageNotifyService service = ServiceFactory.GetService<IMessageNotifyService>(ctx);
            try
            {
                return service.AddContainer(ctx, token, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region RemoveContainer 移除消息提醒容器
        /// <summary>
        /// This takes the same token and user id pair as AddContainer. It returns nothing, so the
        /// caller gets no result value from here.
        /// </summary>
        public static void RemoveContainer(Context ctx, string token, long userId)
        {
            IMessageNotifyService service = ServiceFactory.GetService<IMessageNotifyService>(ctx);
            try
            {
                service.RemoveContainer(ctx, token, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region AddMessage 向指定用户消息容器中添加指定的消息条目列表
        /// <summary>
        /// The whole item list goes in one call. No user id or token is passed here, so targeting
        /// comes from the items and the service.
        /// </summary>
        public static void AddMessage(Context ctx, List<MessageItem> items)
        {
            IMessageNotifyService service = ServiceFactory.GetService<IMessageNotifyService>(ctx);
            try
            {
                service.AddMessage(ctx, items);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
