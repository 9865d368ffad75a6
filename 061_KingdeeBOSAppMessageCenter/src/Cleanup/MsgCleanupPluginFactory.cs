/*
 * Resolves the cleanup plugin for a channel id from registrations of type
 * MessageChannelCleanupPlugin. The provider returns a new factory on each Get. Created plugins are
 * cached by the base factory per context and channel id.
 */
using Kingdee.BOS.App.MessageCenter.MessagePlugin;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Plugin;
using IMessageChannelCleanupPlugin = Kingdee.BOS.Core.MessageCenter.Plugin.IMessageChannelCleanupPlugin;

namespace Kingdee.BOS.App.MessageCenter.Cleanup
{
    /// <summary>
    /// 清理插件工厂类
    /// </summary>
    public class MsgCleanupPluginFactory : AbstractMessagePluginFactory<int, IMessageChannelCleanupPlugin>, IMsgChannelCleanupPluginFactory
	{
		protected override MessagePluginInfo GetMessagePluginInfo(Kingdee.BOS.Context ctx, int key)
		{
			MessagePluginInfoCollecttion messagePluginInfoCollection = MessagePlugnInfoProvider.Instance.GetMessagePluginInfoCollection(ctx, MessagePluginType.MessageChannelCleanupPlugin);
			MessagePluginInfo messagePluginInfo = null;
			foreach (MessagePluginInfo messagePluginInfo2 in messagePluginInfoCollection)
			{
				// The last matching registration wins. Null means the channel has no cleanup
				// plugin, and that null is cached.
				if (messagePluginInfo2.MessageChannel == key)
				{
					messagePluginInfo = messagePluginInfo2;
				}
			}
			return messagePluginInfo;
		}
	}

	/// <summary>
	/// 消息通道清理插件工厂提供者
	/// </summary>
	public class MessageCleanupPluginFactoryProvider
	{
		public static MessageCleanupPluginFactoryProvider Instance { get; set; }

		static MessageCleanupPluginFactoryProvider()
		{
			Instance = new MessageCleanupPluginFactoryProvider();
		}

		public IMsgChannelCleanupPluginFactory Get(Kingdee.BOS.Context ctx)
		{
			// The ctx argument is not used. The cache still persists across factories, because it
			// is static in the base class.
			return new MsgCleanupPluginFactory();
		}
	}
}
