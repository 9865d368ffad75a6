namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MsgType
    {
        /// <summary>
        /// 工作流消息
        /// </summary>
        WorkflowMessage,

        /// <summary>
        /// 普通消息
        /// </summary>
        CommonMessage,

        /// <summary>
        /// 业务流消息
        /// </summary>
        BusinessFlowMessage,
        Warning = 3
    }
}
