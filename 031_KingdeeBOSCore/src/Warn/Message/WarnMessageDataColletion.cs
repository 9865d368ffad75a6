/*
 * A list of key/value data sets, each tied to a message ID; both parts are set once in the
 * constructor and have private setters.
 */
using System.Collections.Generic;
namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 预警消息数据集合
    /// </summary>
    public class WarnMessageDataColletion:List<WarnMessageKeyValueData>
    {
        public WarnMessageDataColletion()
        {
            
        }
    }
    public class WarnMessageKeyValueData
    {
        /// <summary>
        /// 数据键-值
        /// </summary>
        public List<WarnMessageDataKeyValueItem> DataKeyValues { get; private set; }
        /// <summary>
        /// 消息Id
        /// </summary>
        public string MesssageId { get; private set; }

        public WarnMessageKeyValueData(List<WarnMessageDataKeyValueItem> dataKeyValues,string msgId)
        {
            // The list is kept as passed, so later changes by the caller show through
            // DataKeyValues.
            DataKeyValues = dataKeyValues;
            this.MesssageId = msgId;
        }
    }
}
