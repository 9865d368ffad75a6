/*
 * Contract shared by the MDS and MSMQ senders that MessageClientFactory returns.
 */
namespace Kingdee.BOS.CloudQueue
{
	public interface IMessageSendClient<T>
	{
		void SendMessage(T msg);

		void Connect();

		void DisConnect();

		bool IsConnected();
	}
}
