/*
 * Finds the service plugin description registered for a message handle. It reads the collection of
 * MessageServicePlugin descriptions and compares each handle with the one requested.
 */
using Kingdee.BOS.Util;

using Kingdee.BOS.App.MessageCenter.Setting;
using Kingdee.BOS.App.MessageCenter.MessagePlugin;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Plugin;

namespace Kingdee.BOS.App.MessageCenter.MessagePlugin.ServicePlugin
{
    /// <summary>
    /// 消息服务插件工厂
    /// </summary>
    public class MessageServicePluginFactory : AbstractMessagePluginFactory<string, IMessageServicePlugin>, IMessageServicePluginFactory
    {
        /// <summary>
        /// 获取消息插件信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgHandle">消息插件句柄</param>
        /// <returns>消息插件信息</returns>
        protected override MessagePluginInfo GetMessagePluginInfo(Context ctx, string msgHandle)
        {
            var messagePluginInfoCollection = MessagePlugnInfoProvider.Instance.GetMessagePluginInfoCollection(ctx, MessagePluginType.MessageServicePlugin);
            MessagePluginInfo ret = null;
            // Handles are compared ignoring case, and the loop does not stop on a match. When
            // several entries share a handle the last one wins; when none match the result is
            // null.
            foreach (var messagePluginInfo in messagePluginInfoCollection)
            {
                if (StringUtils.EqualsIgnoreCase(messagePluginInfo.MsgHandle, msgHandle))
                {
                    ret = messagePluginInfo;
                }
            }
            return ret;
        }
    }
}
