/*
 * A base parser whose GetMessageVariableValueCollection returns a new empty collection for any
 * input. Subclasses such as BusinessMessageVariableParser override it to fill in values from their
 * own data.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.BusinessEntity.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 消息变量值解析器
    /// </summary>
    public class MessageVariableParser
    {
        /// <summary>
        /// 解析元数据:获取消息变量值，即消息变量设置的“数据”
        /// </summary>
        /// <param name="messageVariables"></param>
        /// <param name="messageItemData"></param>
        /// <returns></returns>
        public virtual MessageVariableValueCollection GetMessageVariableValueCollection(MessageVariableCollection messageVariables, MessageItemData messageItemData)
        {
            // The collection is empty even when variables are passed, but callers always get a
            // non-null collection.
            MessageVariableValueCollection msgVariableValues = new MessageVariableValueCollection();

            return msgVariableValues;
        }

        /// <summary>
        /// 默认构造器
        /// </summary>
        public MessageVariableParser() { }
    }
}
