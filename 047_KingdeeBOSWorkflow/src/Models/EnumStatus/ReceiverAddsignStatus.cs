namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    /// <summary>
    /// Values are single bits, so a receiver may hold several at once when combined; zero means
    /// none of them.
    /// </summary>
    public enum ReceiverAddsignStatus
    {
        None = 0,
        /// <summary>
        /// 调用完成
        /// </summary>
        AsCreatorCompleted = 0x0001,
        /// <summary>
        /// 调用未完成
        /// </summary>
        AsCreatorUnCompleted = 0x0002,
        /// <summary>
        /// 被加签的
        /// </summary>
        AsAddsignReceiver = 0x0004,
    }
}
