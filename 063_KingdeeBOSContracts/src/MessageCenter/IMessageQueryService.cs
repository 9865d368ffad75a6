using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity;
using System.ServiceModel;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.Contracts.MessageCenter
{
    /// <summary>
    /// Queries are made for a userId that is passed in, which can differ from the user in ctx.
    /// </summary>
    public interface IMessageQueryService
    {
        /// <summary>
        /// 根据指定的消息过滤条件查询系统的最新消息项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">查询用户</param>
        /// <param name="messageQueryInfo">消息过滤条件</param>
        List<MessageInfo> QueryPagingUserMessageItemInfos(Context ctx, long userId, MessagePagingQueryInfo messageQueryInfo);

        /// <summary>
        /// 根据指定的消息过滤条件查询消息项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户ID</param>
        /// <param name="messageQueryInfo">消息过滤条件</param>
        List<MessageInfo> QueryUserMessageItemInfos(Context ctx, long userId, MessageQueryInfo messageQueryInfo);

        /// <summary>
        /// This counts with the same filter type as QueryUserMessageItemInfos, so a count and a
        /// list built from one filter cover the same messages.
        /// </summary>
        int GetUserMessagItemCount(Context ctx, long userId, MessageQueryInfo messageQueryInfo);

        /// <summary>
        /// 获取消息条信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息数组</param>
        List<MessageInfo> GetMessagItemInfos(Context ctx, long[] msgIds);

        /// <summary>
        /// 获取消息单据实例对应的消息模板渠道信息
        /// </summary>
        /// <param name="messageItemEntityInfo">消息单据实例</param>
        /// <returns>消息模板渠道信息</returns>
        MessageTemplateChannelInfo GetMessageItemTemplateChannelInfo(Context ctx, MessageItemEntityInfo messageItemEntityInfo);
    }
}
