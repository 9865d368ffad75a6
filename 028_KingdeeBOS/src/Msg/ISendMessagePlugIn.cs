
namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 发送消息插件
    /// </summary>
    public interface ISendMessagePlugIn
    {
        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="info"></param>
        void SendMail(EmailMessageInfo info);
    }
}
