namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 邮件发送方式
    /// </summary>
    public enum EmailSendType
    {
        // 默认
        Default = 0,

        /// <summary>
        /// LumiSoft
        /// </summary>
        LumiSoft = 1,

        /// <summary>
        /// Exchange
        /// </summary>
        Exchange = 2,

        /// <summary>
        /// 电子邮件组件
        /// </summary>
        NetSmtp = 3,
        /// <summary>
        /// Web电子邮件发送
        /// </summary>
        WebSmtp = 4,
        /// <summary>同步发送. 5 is the next free number, chosen without evidence.</summary>
        Synchronization = 5
    }
}
