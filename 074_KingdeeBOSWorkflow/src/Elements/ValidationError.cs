namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 验证错误信息
    /// </summary>
    public sealed class ValidationError
    {
        /// <summary>
        /// 错误来源节点Id
        /// </summary>
        public int ActivityId { get; internal set; }
        /// <summary>
        /// 错误来源节点名称
        /// </summary>
        public LocaleValue ActivityName { get; internal set; }
        /// <summary>
        /// 错误来源动作事件Id
        /// </summary>
        public int ActionEventId { get; internal set; }
        /// <summary>
        /// 错误来源动作事件名称
        /// </summary>
        public LocaleValue ActionEventName { get; internal set; }
        /// <summary>
        /// 错误来源位置
        /// </summary>
        public ErrorPosition Position { get; internal set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; internal set; }
        /// <summary>
        /// 错误来源标识
        /// </summary>
        public string Key { get; internal set; }
    }
}
