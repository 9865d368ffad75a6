/*
 * Receives general messages as AlleTra_Message_Recive_App from this machine's server.
 */
namespace Kingdee.BOS.CloudQueue.Client
{
	public class MessageReciveClient : AbstractMessageReciveClient<MessageReciveClient>
	{
		public MessageReciveClient() : base("AlleTra_Message_Recive_App")
		{
		}
	}
}
