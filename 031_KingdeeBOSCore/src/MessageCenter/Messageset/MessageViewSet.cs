namespace Kingdee.BOS.Core.MessageCenter.Messageset
{
    /// <summary>
    /// OpenMsgPlugin holds plug-in names separated by ';', for example "A;B".
    /// </summary>
    public class MessageViewSet
    {
        /// <summary>
        /// 开启 消息处理
        /// </summary>
        public bool OpenMsgObject { get; set; }
        /// <summary>
        /// 开启 消息个性化处理
        /// </summary>
        public bool OpenMsgCustom { get; set; }
        /// <summary>
        /// 详细消息中开启
        /// </summary>
        public bool OpenInDetailForm { get; set; }
        /// <summary>
        /// 是否弹出查看详情窗口
        /// </summary>
        public bool OpenInPopForm { get; set; }
        /// <summary>
        /// 个性化处理插件集合（以“;”隔开）
        /// </summary>
        public string OpenMsgPlugin { get; set; }
    }
}
