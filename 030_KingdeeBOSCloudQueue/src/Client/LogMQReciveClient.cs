/*
 * Receives log messages as AlleTra_Log_Recive_App from this machine's server.
 */
namespace Kingdee.BOS.CloudQueue.Client
{
	public class LogMQReciveClient : AbstractMessageReciveClient<LogMQReciveClient>
	{
		public LogMQReciveClient() : base("AlleTra_Log_Recive_App")
		{
		}
	}
}
