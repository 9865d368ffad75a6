/*
 * Sends workflow messages to AlleTra_Workflow_Recive_App on this machine's server. Each send
 * connects first and runs with the ambient transaction suppressed, completing the scope only if
 * the send succeeded.
 */
using Kingdee.BOS.Core.Schedules;

namespace Kingdee.BOS.CloudQueue.Client
{
	public class WorkflowMQSendClient : AbstractMessageSendClient<WorkflowMQSendClient>
	{
		public WorkflowMQSendClient() : base("AlleTra_Workflow_Send_App", "AlleTra_Workflow_Recive_App")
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
