/*
 * Wraps an SFSMessageInfo in an AsyncMessage with the caller's context, the resource message type
 * and service type SFSMQ. It then sends it through the client from SFSCloudMQFactory.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Schedules;
using IxbeNo.Core.MFG.SFS.CloudMQ.Client;
using IxbeNo.Core.MFG.SFS.CloudMQ.Factory;
using IxbeNo.Core.MFG.SFS.CloudMQ.MessageInfo;

namespace IxbeNo.Core.MFG.SFS.CloudMQ.Sender
{
    /// <summary>
    /// 消息推送
    /// </summary>
    public class SFSMessageSender
    {
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageInfo">消息</param>
        public void Send(Context ctx, SFSMessageInfo messageInfo)
        {
            AsyncMessage msg = new AsyncMessage();
            bool isPrint = false;
            // Message type D sets the print flag passed to the factory.
            if (messageInfo.MessageType == "D")
                isPrint = true;
            var sendClient = SFSCloudMQFactory.GetSFSMQSendClient(isPrint);
            msg.Context = ctx;
            msg.MqMsgType = BOSEnums.Enu_MqMsgType.ResMsg;
            msg.DataInfo = messageInfo;
            msg.ServiceType = "SFSMQ";

            sendClient.SendMessage(msg);
        }
    }
}
