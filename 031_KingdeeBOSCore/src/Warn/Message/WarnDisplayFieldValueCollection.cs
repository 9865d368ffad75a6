/*
 * A list of display field values, each a WarnDisplayField carrying its Value, that also holds the
 * message-level content, title, processing status, data string and message IDs for one warning
 * message.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 预警消息值集合
    /// </summary>
    public class WarnDisplayFieldValueCollection:List<WarnDisplayFieldValue>
    {
        /// <summary>
        /// 预警消息提醒详细界面的预警消息描述及链接词
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 预警消息最简化显示（适用于轻应用标题及消息标题），
        ///是否作为标题显示所有标题信息(有些类型的系统如CRM因为原消息内部链接不能直接打开，因此需要在发送消息时额外添加链接，建议发送消息时，把消息描述和链接做分项，传入类)
        /// </summary>
        public string Title { get; set; }
        public int ProcessStatus { get; set; }
        /// <summary>
        /// 预警消息事件反馈时，由调用者设置，后续用于保存持久化存储
        /// </summary>
        public string Data { get; set; }
        /// <summary>
        /// 设置生成的消息Id(用于当个用户可能会有多个消息Id，关闭的时候，需要关联消息Id来关闭整条消息。轻应用是对个人发送最新消息生成的消息Id，但是会覆盖之前老的消息Id)
        /// </summary>
        public string MessageID { get; set; }

        public string FidMsgID { get; set; }


        public string GetValue(string key)
        {
            return string.Empty;
        }
    }

}
