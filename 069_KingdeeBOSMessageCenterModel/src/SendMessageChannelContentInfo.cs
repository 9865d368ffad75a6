/*
 * Channel content info extended with a collection of extension field data for sending.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.MessageCenter.Model.Receiver;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.MessageCenter.Model
{
    public class SendMessageChannelContentInfo : MessageChannelContentInfo
    {
        /// <summary>
        /// 扩展字段数据
        /// </summary>
        public DataTableKeyValueCollection DataTableKeyValueCollection { get; set; }
    }
}
