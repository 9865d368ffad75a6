using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 普通文本消息发送参数，此方法会取普通文本类型消息模板渠道的消息模板
    /// </summary>
    [Serializable]
    public class NormalTextSendMessageInfo : SendMessageInfo
    {
        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 消息标题
        /// </summary>
        public string Title { get; set; }        
        /// <summary>
        /// 消息回调内容
        /// </summary>
        public JSONObject CallBackContent { get; set; }
    }
}
