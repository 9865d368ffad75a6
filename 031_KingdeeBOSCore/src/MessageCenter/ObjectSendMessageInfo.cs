using System;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 标识在某个业务对象主键的消息
    /// </summary>
    [Serializable]
    public class ObjectSendMessageInfo : SendMessageInfo
    {
        /// <summary>
        /// 业务态主键
        /// </summary>
        public string PkId { get; set; }
        
    }
}
