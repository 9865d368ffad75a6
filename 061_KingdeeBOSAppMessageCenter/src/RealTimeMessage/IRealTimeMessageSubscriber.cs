/*
 * Declares a subscriber that receives a real-time message with its context.
 */
using Kingdee.BOS;
namespace Kingdee.BOS.App.MessageCenter.RealTimeMessage
{
	public interface IRealTimeMessageSubscriber
	{
		void ReceiveMessage(Context ctx, RealTimeMessageItem messageItem);
	}
}
