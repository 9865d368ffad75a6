using Kingdee.BOS;
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate
{
    /// <summary>
    /// 业务提示消息模板渠道类型,对应操作通知
    /// </summary>
    [Serializable]
    public class BusNoticeMessageTemplateChannelInfo : SimpleTextTemplateChannelInfo
    {
        /// <summary>
        /// 排序，方便提示消息按照类型筛选
        /// </summary>
        public int BusNoticeStyle { get; set; }
        
        
    }
}
