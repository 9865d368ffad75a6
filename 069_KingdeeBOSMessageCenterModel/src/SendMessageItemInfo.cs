/*
 * A serializable message item extended with the receiver it goes to and its extension field data.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.MessageCenter.Model.Receiver;
using System;

namespace Kingdee.BOS.MessageCenter.Model
{
    [Serializable]
    public class SendMessageItemInfo : MessageItemInfo
    {
        /// <summary>
        /// 接收者
        /// </summary>
        public AbstractMessageReceiver Receiver { get; set; }

        /// <summary>
        /// 扩展字段数据
        /// </summary>
        public DataTableKeyValueCollection DataTableKeyValueCollection { get; set; }

    }

}
