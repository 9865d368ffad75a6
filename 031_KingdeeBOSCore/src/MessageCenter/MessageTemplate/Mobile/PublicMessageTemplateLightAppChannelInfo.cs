using System;

using Kingdee.BOS;

namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate.Mobile
{
    /// <summary>
    /// 一般通知类消息模板渠道类型
    /// </summary>
    [Serializable]
    public class PublicMessageTemplateLightAppChannelInfo : SimpleTextTemplateChannelInfo
    {
        /// <summary>
        /// 连接地址
        /// </summary>
        public string LinkUrl {get;set;}
        
    }
}
