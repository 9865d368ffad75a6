/*
 * Receives workflow messages as AlleTra_Workflow_Recive_App from this machine's server.
 */
namespace Kingdee.BOS.CloudQueue.Client
{
	public class WorkflowMQReceiveClient : AbstractMessageReciveClient<WorkflowMQReceiveClient>
	{
		public WorkflowMQReceiveClient() : base("AlleTra_Workflow_Recive_App")
		{
		}
	}
}
