/*
 * Contract shared by MDS and MSMQ receivers: subscribe, then Connect.
 */
using Kingdee.BOS.Core.Schedules;

namespace Kingdee.BOS.CloudQueue
{
	public interface IMessageReciveClient<T>
	{
		event MSMessageRecivedHandle<T> MSMessageRecived;

		void Connect();

		void DisConnect();
	}
}
