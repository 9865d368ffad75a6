using Kingdee.BOS.Core.MessageCenter;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Message.Service
{
    /// <summary>
    /// 消息服务处理接口
    /// </summary>
    public interface IMessageServiceHandler
    {
        /// <summary>
        /// 消息被读取之前进行处理
        /// </summary>
        /// <param name="ctx">环境信息</param>
        /// <param name="messageItemEntityInfos">消息实体信息列表</param>
        void BeforeMessageReaded(Context ctx, List<MessageItemEntityInfo> messageItemEntityInfos);

        /// <summary>
        /// 消息被读取之后进行处理
        /// </summary>
        /// <param name="ctx">环境信息</param>
        /// <param name="messageItemEntityInfos">消息实体信息列表</param>
        void AfterMessageReaded(Context ctx, List<MessageItemEntityInfo> messageItemEntityInfos);
    }
}
