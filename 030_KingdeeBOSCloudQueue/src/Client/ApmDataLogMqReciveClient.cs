/*
 * Receives data-log messages as Cloud_DataLog_Recive_App from the CloudDbServer entry in
 * CloudMqSettings.xml.
 */
using Kingdee.BOS.Core.Schedules;

namespace Kingdee.BOS.CloudQueue.Client
{
	public class ApmDataLogMqReciveClient : AbstractMessageReciveClient<ApmDataLogMqReciveClient>
	{
		public ApmDataLogMqReciveClient() : base("Cloud_DataLog_Recive_App", "CloudDbServer", "CloudMqSettings.xml")
		{
		}
	}
}
