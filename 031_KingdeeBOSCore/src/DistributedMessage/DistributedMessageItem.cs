namespace Kingdee.BOS.Core.DistributedMessage
{
    /// <summary>
    /// 分布式消息队列数据项
    /// </summary>
    public class DistributedMessageItem
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 消息处理程序名称
        /// </summary>
        public string HandlerName { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public string Paras { get; set; }
    }
}
