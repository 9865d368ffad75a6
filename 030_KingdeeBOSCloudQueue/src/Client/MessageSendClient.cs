/*
 * Sends general messages to AlleTra_Message_Recive_App on this machine's server, connecting before
 * each send and suppressing the ambient transaction around it.
 */
using Kingdee.BOS.Core.Schedules;

namespace Kingdee.BOS.CloudQueue.Client
{
	public class MessageSendClient : AbstractMessageSendClient<MessageSendClient>
	{
		public MessageSendClient() : base("AlleTra_Message_Send_App", "AlleTra_Message_Recive_App")
		{
		}

		public override void SendMessage(AsyncMessage msg)
		{
			using (CommonTransactionScope commonTransactionScope = new CommonTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
			{
				this.Connect();
				base.SendMessage(msg);
				commonTransactionScope.Complete();
			}
		}
	}
}
