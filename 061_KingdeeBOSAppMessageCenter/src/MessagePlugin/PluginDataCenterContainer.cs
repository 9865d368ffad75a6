/*
 * Data-center store whose held value is a concurrent dictionary mapping keys to plugin objects.
 */
using Kingdee.BOS.DataCenterContainer;
using System.Collections.Concurrent;

namespace Kingdee.BOS.App.MessageCenter.MessagePlugin
{
	public class PluginDataCenterContainer<TKey, TPlugin> : DataCenterContainer<ConcurrentDictionary<TKey, TPlugin>>
	{
	}
}
