using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;

namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// Layout keys for template tabs and entries; the Key values name form elements and the OrmKey
    /// values name the matching ORM entities. Stored metadata refers to them, so they must not
    /// change.
    /// </summary>
    public class MessageTemplateMetaConst
    {
        /// <summary>
        /// 业务通知页签唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string TabBusNoticeNewsKey = "FTAB_BUSNOTICENEWS";
        /// <summary>
        /// 预警页签唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string TabWarnNewsKey = "FTAB_WARNNEWS";
        /// <summary>
        /// 操作型通知页签唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string TabOperateNewsKey = "FTAB_OPERATENEWS";
        /// <summary>
        /// 公共消息页签唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string TabPublicNewsKey = "FTAB_PUBLICNEWS";
        /// <summary>
        /// 工作消息页签唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string TabMsgKey = "FTAB_MSG";
        /// <summary>
        /// 邮件页签唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string TabMailKey = "FTAB_MAIL";
        /// <summary>
        /// 轻应用页签唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string TabLightAppKey = "FTAB_LIGHTAPP";

        /// <summary>
        /// 业务通知内容表子单皮页签子单唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string BusNoticeNewsEntryKey = "FSubHeadBusNoticeEntity";
        /// <summary>
        /// Pairs with the key above; this and the other OrmKey constants carry the same
        /// must-not-change rule as their paired Key.
        /// </summary>
        public const string BusNoticeNewsEntryOrmKey = "BAS_BUSNOTICENEWSENTRY";

        /// <summary>
        /// 预警内容表子单皮页签子单唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string WarnNewsEntryKey = "FSubHeadWarnNewsEntity";
        public const string WarnNewsEntryOrmKey = "BAS_WARNNEWSENTRY";

        /// <summary>
        /// 操作型通知内容表子单皮页签子单唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string OperateNewsEntryKey = "FSubHeadOperateNewsEntity";
        public const string OperateNewsEntryOrmKey = "BAS_OPERATENEWSENTRY";

        /// <summary>
        /// 办公通知内容表子单皮页签子单唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string PublicNewsEntryKey = "FSubHeadPublicNewsEntity";
        public const string PublicNewsEntryOrmKey = "BAS_PUBLICNEWSENTRY";

        /// <summary>
        /// 工作消息内容表子单皮页签子单唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string MsgEntryKey = "FSubHeadMsgEntity";
        public const string MsgEntryOrmKey = "BAS_MSGENTRY";

        /// <summary>
        /// 邮件消息内容表子单皮页签子单唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string MailEntryKey = "FSubHeadMailEntity";
        public const string MailEntryOrmKey = "BAS_MAILENTRY";

        /// <summary>
        /// 轻应用消息内容表子单皮页签子单唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string LightAppEntryKey = "FSubHeadLightAppEntity";
        public const string LightAppEntryOrmKey = "BAS_LIGHTAPPENTRY";


        /// <summary>
        /// 业务通知内容子单唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string BusNoticeEntryEntityKey = "FBusNoticeEntryEntity";
        public const string BusNoticeEntryEntityOrmKey = "BAS_BUSNOTICEENTRYENTITY";

        /// <summary>
        /// 预警内容子单唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string WarnEntryEntityKey = "FWarnNewEntryEntity";
        public const string WarnEntryEntityOrmKey = "BAS_WARNNEWENTRYENTITY";

        /// <summary>
        /// 操作型通知内容子单唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string OperateEntryEntityKey = "FOperateEntryEntity";
        public const string OperateEntryEntityOrmKey = "BAS_OPERATEENTRYENTITY";

        /// <summary>
        /// 邮件消息内容子单唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string MailEntryEntityKey = "FMailEntryEntity";
        public const string MailEntryEntityOrmKey = "BAS_MAILENTRYENTITY";

        /// <summary>
        /// 轻应用消息内容子单唯一标识 (注意! 值不允许被修改)
        /// </summary>
        public const string LightAppEntryEntityKey = "FLightAppEntryEntity";
        public const string LightAppEntryEntityOrmKey = "BAS_LIGHTAPPENTRYENTITY";
    }
}
