/*
 * Context-keyed store that MessagePlugnInfoProvider uses to cache plugin collections.
 */
using Kingdee.BOS.DataCenterContainer;

namespace Kingdee.BOS.App.MessageCenter.MessagePlugin
{
	public class MessagePluginInfoContainer : DataCenterContainer<MessagePluginInfoCollecttion>
	{
	}
}
