/*
 * Flattens a message template into a lighter result that carries its number, message type and
 * object type next to the template itself.
 */
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.MessageCenter.Model;
using System;

namespace Kingdee.BOS.App.MessageCenter.Data.Model
{
    /// <summary>
    /// 消息模板信息结果集
    /// </summary>
    public class MessageTemplateInfoResult
    {
        /// <summary>
        /// 模板Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 模板代码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// 对象类型
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 消息模板
        /// </summary>
        public MessageTemplateInfo MessageTemplateInfo { get; set; }

        /// <summary>
        /// 转换成消息信息结果
        /// </summary>
        /// <returns></returns>
        public static MessageTemplateInfoResult Convert(MessageTemplateInfo messageTemplateInfo)
        {
            // A null template yields null rather than an empty result. Id is not copied from the
            // template, so it stays 0 unless it is set afterwards.
            if (messageTemplateInfo == null)
                return null;
            return new MessageTemplateInfoResult()
            {
                MsgType = messageTemplateInfo.MsgType,
                Number = messageTemplateInfo.Number,
                ObjectTypeId = messageTemplateInfo.ObjectTypeId,
                MessageTemplateInfo = messageTemplateInfo
            };
        }
    }
}
