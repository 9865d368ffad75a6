/*
 * Plain holders that pair a message item with the payload for a delivery channel: mail info plus
 * an error code, or cloud SMS info.
 */
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.BusinessEntity.Warn;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.MessageCenter.Channel.Entity
{
    public class MailMessageItem
    {
        public MailWarnMessageInfo MailMessageInfo
        {
            get;
            set;
        }

        public MessageItemInfo MessageItem
        {
            get;
            set;
        }

        /// <summary>
        /// 错误编码
        /// </summary>
        public int ErrorCode
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Unlike the mail holder, it carries no error code.
    /// </summary>
    public class MoblieMessageItem
    {
        public CloudSMSInfo CloudSMSInfo
        {
            get;
            set;
        }

        public MessageItemInfo MessageItem
        {
            get;
            set;
        }
    }
}
