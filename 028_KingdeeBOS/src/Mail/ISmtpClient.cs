using System.Collections.Generic;

namespace Kingdee.BOS.Mail
{
    /// <summary>
    /// Smtp客户端接口
    /// </summary>
    public interface ISmtpClient
    {
        /// <summary>
        /// 是否密送
        /// </summary>
        bool IsMailBCC { get; set; }

        /// <summary>
        /// 密送邮件地址
        /// </summary>
        List<string> BCC { get; set; }

        /// <summary>
        /// smtp发送
        /// </summary>
        bool Send(string from, string displayName, List<string> toList, List<string> ccList, string subject, string body, List<string> attachments, ref string error);

    }
}
