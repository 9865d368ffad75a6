using System;

using Kingdee.BOS;

namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate.Mobile
{
    /// <summary>
    /// 操作类消息模板渠道类型
    /// </summary>
    [Serializable]
    public class OperateMessageTemplateLightAppChannelInfo : SimpleTextTemplateChannelInfo
    {
        /// <summary>
        /// 链接目标地址，如流程审批传IFORM3的链接地址（移动端）
        /// </summary>
        public int OperateStyleType { get; set; }

        /// <summary>
        /// 链接地址
        /// </summary>
        public string LinkUrl {get;set;}
    }
}
