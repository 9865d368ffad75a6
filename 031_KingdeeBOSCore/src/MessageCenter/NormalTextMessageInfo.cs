using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 普通文本消息发送参数，此方法会取普通文本类型消息模板渠道的消息模板
    /// </summary>
    public class NormalTextMessageInfo
    {
        /// <summary>
        /// 接收者ID
        /// </summary>
        public long[] ReceiverIds { get; set; }
        /// <summary>
        /// 发送者ID
        /// </summary>
        public long SenderId { get; set; }
        /// <summary>
        /// 业务对象类型Id
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 消息等级
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// 消息类型,轻应用消息中心消息，@see MessengerMessageType
        /// </summary>
        public int MsgType { get; set; }        
        /// <summary>
        /// 消息序列号
        /// </summary>
        public string SerialNum { get; set; }
        /// <summary>
        /// 消息的回调内容
        /// </summary>
        public JSONObject CallBackContent { get; set; }
    }
}
