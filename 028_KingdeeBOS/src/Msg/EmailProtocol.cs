namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 邮件协议
    /// </summary>
    public enum EmailProtocol
    {
        /// <summary>
        /// Auto is 0, so a default value selects it.
        /// </summary>
        Auto,//Auto

        POP3,//POP3

        IMAP,//IMAP

        HTTP,//HTTP
        /// <summary>SMTP. 4 is the next free number, chosen without evidence.</summary>
        SMTP = 4
    }
}
