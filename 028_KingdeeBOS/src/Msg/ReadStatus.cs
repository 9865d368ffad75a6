namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 消息阅读状态
    /// </summary>
    public enum ReadStatus
    {
        // 未阅读
        Unread = 0,
        // 已阅读
        Readed = 1,
        /// <summary>同Unread</summary>
        UNREAD = Unread,
        /// <summary>同Readed</summary>
        READ = Readed
    }
}
