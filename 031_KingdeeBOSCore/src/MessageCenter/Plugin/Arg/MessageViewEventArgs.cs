namespace Kingdee.BOS.Core.MessageCenter.Plugin.Arg
{
    /// <summary>
    /// 消息查看事件参数
    /// </summary>
    public class MessageViewEventArgs
    {
        /// <summary>
        /// Context can be set only through this constructor.
        /// </summary>
        public MessageViewEventArgs(Context ctx)
        {
            this.Context = ctx;
        }
        /// <summary>
        /// 登录者的上下文环境
        /// </summary>
        public Context Context { get; private set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public string PkId { get; set; }

        /// <summary>
        /// Details of the message being viewed.
        /// </summary>
        public MessageItemInfo MessageItem { get; set; }
    }
}
