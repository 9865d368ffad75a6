/*
 * Declares an in-process interface that adds and removes per-user message containers, identified
 * by a token and user id, and adds message items to a list.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using System.ServiceModel.Channels;
namespace Kingdee.BOS.Contracts.MessageCenter
{
	/// <summary>
	/// Carries no WCF attributes; RemoveContainer takes the same context, token and user id as
	/// AddContainer but returns nothing.
	/// </summary>
	public interface IMessageNotifyService 
	{

        /// <summary>
        /// 添加消息写入通道
        /// </summary>
        /// <returns>消息容器</returns>
        IMessageContainer AddContainer(Context ctx,string token,long userId);

        /// <summary>
        /// 移除消息写入通道
        /// </summary>
        void RemoveContainer(Context ctx,string token,long userId);

        /// <summary>
        /// 添加消息到消息列表
        /// </summary>
        /// <param name="items">消息项</param>
        void AddMessage(Context ctx, List<MessageItem> items);
	}
}
