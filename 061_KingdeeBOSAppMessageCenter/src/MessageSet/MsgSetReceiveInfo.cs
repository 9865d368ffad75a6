/*
 * Holds the receivers of a message setting: user ids, phone numbers and email addresses, each list
 * starting empty rather than null.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// 消息配置的接收人信息: 接收用户、短信号码和邮件地址
    /// </summary>
    public class MsgSetReceiveInfo
    {
        public List<long> UserIds { get; set; } = new List<long>();

        public List<string> PhoneNums { get; set; } = new List<string>();

        public List<string> EmailAdds { get; set; } = new List<string>();
    }
}
