namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 右下角弹出的橱窗消息；ViewCommonAction.LowerRightPopMsssage 把它发给客户端
    /// </summary>
    public class LowerRightPopMsgEntity
    {
        /// <summary>
        /// 消息标识；同一标识指同一条消息
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 高度（至少190）
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 宽度（至少285）
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 标题图标
        /// </summary>
        public string TitleIcon { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 链接地址
        /// </summary>
        public string LinkUrl { get; set; }

        /// <summary>
        /// 链接文本
        /// </summary>
        public string LinkContent { get; set; }

        /// <summary>
        /// 样式
        /// </summary>
        public string StyleKey { get; set; }

        /// <summary>
        /// 分类标题
        /// </summary>
        public string CategoryTitle { get; set; }

        /// <summary>
        /// 分类标题是否为链接
        /// </summary>
        public bool CategoryIsLink { get; set; }

        /// <summary>
        /// 分类链接标记
        /// </summary>
        public string CategoryLinkTag { get; set; }

        /// <summary>
        /// 分类链接是否为“不再显示”功能
        /// </summary>
        public bool CategoryNotPopAgainFun { get; set; }

        /// <summary>
        /// 是否叠加显示
        /// </summary>
        public bool StackBroad { get; set; }

        /// <summary>
        /// 叠加显示的间隔（毫秒）
        /// </summary>
        public int StackBroadMillss { get; set; }

        /// <summary>
        /// 自动关闭间隔；不大于0时不自动关闭
        /// </summary>
        public int AutoCloseInterval { get; set; }

        /// <summary>
        /// 点击链接时是否触发链接事件
        /// </summary>
        public bool FireLinkEvent { get; set; }

        /// <summary>
        /// 链接标记，随链接事件传回
        /// </summary>
        public string LinkTag { get; set; }

        /// <summary>
        /// 接收链接事件的页面
        /// </summary>
        public string TargetPageId { get; set; }

        /// <summary>
        /// 用户行为记录的操作名
        /// </summary>
        public string UserBehaviorOpName { get; set; }
    }
}
