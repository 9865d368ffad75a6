namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate
{
    /// <summary>
    /// 消息模板提供插件
    /// </summary>
    public interface IMessageTemplateProviderPlugin
    {
        /// <summary>
        /// 获取消息模板渠道信息
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="msgTemplateId">模板ID</param>
        /// <param name="msgChannel">消息渠道类型</param>
        MessageTemplateChannelInfo GetMessageTemplateChannelInfo(Context ctx, string msgTemplateId, int msgChannel);
    }
}
