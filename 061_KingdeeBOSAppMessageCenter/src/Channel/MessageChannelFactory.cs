/*
 * Resolves send-channel plugins by integer channel id. Both factories read the registrations of
 * type SendMesageChannel and return the one whose MessageChannel equals the key. The base factory
 * then instantiates that plugin and caches it. The two factories close the same generic base, so
 * they share one static cache. The provider returns a new MessageChannelFactory on each Get.
 */
using Kingdee.BOS.App.MessageCenter.MessagePlugin;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Channel
{
    public class MessageChannelSingelFactory : AbstractMessagePluginFactory<int, IMessageChannel>, IMessageChannelFactory
	{
		protected override MessagePluginInfo GetMessagePluginInfo(Kingdee.BOS.Context ctx, int key)
		{
			MessagePluginInfoCollecttion messagePluginInfoCollection = MessagePlugnInfoProvider.Instance.GetMessagePluginInfoCollection(ctx, MessagePluginType.SendMesageChannel);
			MessagePluginInfo messagePluginInfo = null;
			foreach (MessagePluginInfo messagePluginInfo2 in messagePluginInfoCollection)
			{
				// The loop does not stop at the first match, so when several registrations share a
				// channel id the last one wins. With no match, null is returned.
				if (messagePluginInfo2.MessageChannel == key)
				{
					messagePluginInfo = messagePluginInfo2;
				}
			}
			return messagePluginInfo;
		}
	}

	public class MessageChannelFactory : AbstractMessagePluginFactory<int, IMessageChannel>, IMessageChannelFactory
	{
		protected override MessagePluginInfo GetMessagePluginInfo(Kingdee.BOS.Context ctx, int key)
		{
			MessagePluginInfoCollecttion messagePluginInfoCollection = MessagePlugnInfoProvider.Instance.GetMessagePluginInfoCollection(ctx, MessagePluginType.SendMesageChannel);
			MessagePluginInfo messagePluginInfo = null;
			foreach (MessagePluginInfo messagePluginInfo2 in messagePluginInfoCollection)
			{
				// If several registrations match, the last one is kept. If none match, the base
				// factory caches null for this key.
				if (messagePluginInfo2.MessageChannel == key)
				{
					messagePluginInfo = messagePluginInfo2;
				}
			}
			return messagePluginInfo;
		}
	}

	/// <summary>
	/// 消息通道工厂提供者
	/// </summary>
	public class MessageChannelFactoryProvider
	{
		public static MessageChannelFactoryProvider Instance { get; set; }

		static MessageChannelFactoryProvider()
		{
			Instance = new MessageChannelFactoryProvider();
		}

		public IMessageChannelFactory Get(Kingdee.BOS.Context ctx)
		{
			// The ctx argument is not used. A new factory on each call still reuses cached
			// plugins, because the cache lives in the base class's static container, keyed by
			// context.
			return new MessageChannelFactory();
		}
	}
}
