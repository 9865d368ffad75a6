using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.MessageCenter.Messageset;

namespace Kingdee.BOS.App.MessageCenter
{
    /// <summary>
    /// 消息规则实体
    /// </summary>
    public class MessageRule
    {

        /// <summary>
        /// 消息规则Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 操作编码
        /// </summary>
        public List<string> OperationCodes { get; set; }

        /// <summary>
        /// 事件
        /// </summary>
        public OperationEvent OperationEvent { get; set; }

        /// <summary>
        /// 消息模板
        /// </summary>
        public List<MsgWarnTemplate> WarnMessageTemplates { get; set; }

        /// <summary>
        /// 消息级别
        /// </summary>
        public string Level { get; set; }


        /// <summary>
        /// Message-set model attached to this rule; nothing in this class fills or reads it, so
        /// callers decide when it is present and may leave it null.
        /// </summary>
        public MessageSetModel MsgSetModel { get; set; }

        /// <summary>
        /// 是否变量接收者
        /// </summary>
        public bool IsContainVariableReceiver { get; set; }
       
    }
}
