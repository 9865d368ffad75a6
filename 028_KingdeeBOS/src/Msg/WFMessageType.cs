namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 工作流消息类型
    /// </summary>
    public enum WFMessageType
    {
        /// <summary>
        /// 空值，兼容旧的工作流消息
        /// </summary>
        None,
        /// <summary>
        /// 正常消息，默认
        /// </summary>
        DefaultMessage,
        /// <summary>
        /// 节点消息
        /// </summary>
        NodeMessage,
        /// <summary>
        /// 流转消息
        /// </summary>
        PassRoundMessage,
        /// <summary>
        /// 催办消息
        /// </summary>
        RemindMessage,
        /// <summary>
        /// 驳回消息
        /// </summary>
        FailedMessage,
        /// <summary>
        /// 沟通消息
        /// </summary>
        DiscussMessage,
        /// <summary>催办（同RemindMessage）</summary>
        Reminding = RemindMessage,
        /// <summary>催促. 7 is the next free number, chosen without evidence.</summary>
        Urge = 7
    }
}
