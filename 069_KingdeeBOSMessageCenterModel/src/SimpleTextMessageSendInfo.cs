/*
 * Send info for plain text messages: title and content in the default locale and as localized
 * values, plus JSON data passed back on callback.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.JSON;
using Kingdee.BOS.MessageCenter.Model.Receiver;
using System;

namespace Kingdee.BOS.MessageCenter.Model
{
    [Serializable]
    public class SimpleTextMessageSendInfo : AbstractMessageSendInfo
    {
        /// <summary>
        /// 回调时传递的数据
        /// </summary>
        public JSONObject CallBackContent { get; set; }

        /// <summary>
        /// 默认语言环境的消息内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 默认语言环境的消息标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public LocaleValue Content_L { get; set; }

        /// <summary>
        /// 消息标题
        /// </summary>
        public LocaleValue Title_L { get; set; }
    }


    /// <summary>
    /// Adds no members to SimpleTextMessageSendInfo.
    /// </summary>
    public class TestMessageSendInfo : SimpleTextMessageSendInfo
    {

    }
}
