/*
 * Declares a publisher that pushes one real-time message under a context.
 */
using Kingdee.BOS;
namespace Kingdee.BOS.App.MessageCenter.RealTimeMessage
{
	public interface IRealTimeMessagePublisher
	{
		void PushMessage(Context ctx, RealTimeMessageItem rtMessageItem);
	}
}
