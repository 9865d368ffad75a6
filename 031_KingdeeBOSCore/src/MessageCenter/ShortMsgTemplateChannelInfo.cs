/*
 * Short-message channel of a message template. It holds the message text, an optional
 * merged-message text with its flag, and the business-data variables the text uses;
 * GetMessageVariables exposes those variables as a MessageVariableCollection.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.MessageCenter.Variable;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 短信消息模板渠道类型
    /// </summary>
    [Serializable]
    public class ShortMsgTemplateChannelInfo : MessageTemplateChannelInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ShortMsgTemplateChannelInfo()
        {
            // Starts with an empty list so that GetMessageVariables can read Count on a freshly
            // constructed instance.
            BusInfoMessageVariables = new List<BusinessInfoMessageVariable>();
        }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string MsgContent { get; set; }
        /// <summary>
        /// 是否合并消息
        /// </summary>
        public bool IsMergeMsg { get; set; }
        /// <summary>
        /// 合并消息内容
        /// </summary>
        public string MergeMsgContent { get; set; }
        /// <summary>
        /// 业务数据消息变量
        /// </summary>
        public IList<BusinessInfoMessageVariable> BusInfoMessageVariables { get; set; }

        /// <summary>
        /// 获取消息变量集合
        /// </summary>
        /// <returns></returns>
        public override MessageVariableCollection GetMessageVariables()
        {
            // Each call builds a new collection holding the same variable objects. Add drops null
            // entries, and an empty list yields an empty collection.
            MessageVariableCollection messageVariables = new MessageVariableCollection();
            if (BusInfoMessageVariables.Count <= 0)
            {
                return messageVariables;
            }
            foreach (BusinessInfoMessageVariable variable in BusInfoMessageVariables)
            {
                messageVariables.Add(variable);
            }
            return messageVariables;
        }
    }
}
