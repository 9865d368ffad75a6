using System.Collections.Generic;

namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 消息发送信息
    /// </summary>
    public interface IMessageSendInfo<out T>
        where T : IMsgMember
    {
        /// <summary>
        /// 接收人
        /// </summary>
        IEnumerable<T> Receivers { get; }
    }
}
