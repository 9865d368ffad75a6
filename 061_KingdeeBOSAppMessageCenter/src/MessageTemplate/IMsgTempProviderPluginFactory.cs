using Kingdee.BOS.Core.MessageCenter.MessageTemplate;

namespace Kingdee.BOS.App.MessageCenter.MessageTemplate
{
    /// <summary>
    /// 获取消息模板提供插件
    /// </summary>
    public interface IMsgTempProviderPluginFactory
    {
        /// <summary>
        /// 获取消息模板提供插件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgChannel">渠道标识</param>
        /// <returns>消息模板提供插件</returns>
        IMessageTemplateProviderPlugin Create(Context ctx, int msgChannel);
    }
}
