/*
 * List of plugin rows that can return a new list holding only the enabled entries whose PluginType
 * equals the given enum's integer value, in their original order.
 */
using Kingdee.BOS.Core.MessageCenter;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.MessagePlugin
{
	public class MessagePluginInfoCollecttion : List<MessagePluginInfo>
	{
		public MessagePluginInfoCollecttion GetMessagePluginInfoCollecttion(MessagePluginType messagePluginType)
		{
			MessagePluginInfoCollecttion lst = new MessagePluginInfoCollecttion();

			foreach (var item in this)
			{
				if (item.PluginType == (int)messagePluginType && item.IsEnabled)
					lst.Add(item);
			}
			return lst;
		}
	}
}
