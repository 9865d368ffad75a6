using System;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 系统提示消息发送参数会取得文本类型的类型模板渠道的消息模板
    /// </summary>
    [Serializable]
    public class NoticeSendMessageInfo : SendMessageInfo
    {
        
    }
}
