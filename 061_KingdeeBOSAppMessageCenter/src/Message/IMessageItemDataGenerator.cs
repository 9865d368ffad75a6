/*
 * Declares the contract for turning send data into message item data for a given context.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// Implementations receive a MessageSendData and a MessageVariableCollection and return a
    /// MessageItemDataCollection.
    /// </summary>
    public interface IMessageItemDataGenerator
    {
        /// <summary>
        /// 生成消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageData">消息的相关信息</param>
        /// <param name="messageVariables">消息变量服务</param>
        /// <returns>消息数据集合</returns>
        MessageItemDataCollection CreateMessageDataCollection(Context ctx, MessageSendData messageData,
            MessageVariableCollection messageVariables);
    }
}
