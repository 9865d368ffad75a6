using System;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 简单文本消息发送参数
    /// </summary>
    [Serializable]
    public class SimpleTextSendMessageInfo : SendMessageInfo
    {
        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content { get; set; }
    }
}
