namespace Kingdee.BOS.Msg
{

    /// <summary>
    /// 消息发送信息，带单据信息的
    /// </summary>
    public interface IMessageSendWithBillInfo<out T> : IMessageSendInfo<T>
        where T : IMsgMember
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        string KeyValue { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        string ObjectTypeId { get; set; }
    }
}
