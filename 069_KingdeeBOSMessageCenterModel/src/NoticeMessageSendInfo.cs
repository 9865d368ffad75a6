/*
 * Serializable send info for notice messages, adding a message template to the data inherited from
 * AbstractMessageSendInfo.
 */
using System;

using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.MessageCenter.Model
{
    [Serializable]
    public class NoticeMessageSendInfo : AbstractMessageSendInfo
    {
        /// <summary>
        /// 消息模版实体
        /// </summary>
        public MessageTemplateInfo MsgTemplateInfo { get; set; }
    }
}
