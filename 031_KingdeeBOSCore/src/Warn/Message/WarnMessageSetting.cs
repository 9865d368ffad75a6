/*
 * Holds a warning's configured message options: receivers, the data object behind the settings,
 * the send rule and modes, title and content templates with their formatted locale values, mobile
 * card settings and the per-channel send flags. It has no logic; every member is a plain property
 * that other code sets and reads.
 */
using Kingdee.BOS.Core.Warn.Enums;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Warn.Message
{
    public class WarnMessageSetting
    {
        /// <summary>
        /// Receivers and MailAddReceivers are separate member lists of the same type, so each may
        /// be set or left null independently.
        /// </summary>
        public WarnMessageMembers Receivers { get; set; }
        public WarnMessageMembers MailAddReceivers { get; set; }
        public DynamicObject WarnMessageSetDataObject { get; set; }
        public SendMessageRule SendMessageRule { get; set; }
        public WarnEnums.SendModes SendModes { get; set; }
        /// <summary>
        /// 消息标题
        /// </summary>
        public string TitleSetting { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string ContentSetting { get; set; }
        public string MobileMessageUrl { get; set; }
        public string MobileTemplateKey { get; set; }
        public int MobilePubAcctount { get; set; }
        public string MobileVarStyles { get; set; }

        public LocaleValue FormatTitle { get; set; }
        public LocaleValue FormatConent { get; set; }

        /// <summary>
        /// 发送 手机App 提醒
        /// </summary>
        public bool IsSSendMobileMsg { get; set; }
        /// <summary>
        /// 未处理提醒消息次数：0：只发送一次；>0：发送次数
        /// </summary>
        public int MobileMsgNumber { get; set; }
        /// <summary>
        /// 是否发送邮件 提醒
        /// </summary>
        public bool IsSendEMailMsg { get; set; }

        public bool IsSendQywxddMsg { get; set; }

        // 一处理就全消失
        public bool CanProcessMsg { get; set; }

        // 任意人处理
        public bool AnyUserProcess { get; set; }
    }
}
