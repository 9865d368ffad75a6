/*
 * Declares a proxy that holds subscribers and is notified with a context and one real-time message
 * item.
 */
using Kingdee.BOS;
namespace Kingdee.BOS.App.MessageCenter.RealTimeMessage
{
	public interface IRealTimeMessageProxy
	{
		void Add(IRealTimeMessageSubscriber subscriber);

		void Remove(IRealTimeMessageSubscriber subscriber);

		void Notify(Context ctx, RealTimeMessageItem rtMessageItem);
	}
}
