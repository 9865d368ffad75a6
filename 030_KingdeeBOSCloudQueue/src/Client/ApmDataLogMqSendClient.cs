/*
 * Sends data-log messages from Cloud_DataLog_Send_App to Cloud_DataLog_Recive_App through the
 * CloudDbServer entry in CloudMqSettings.xml.
 */
using Kingdee.BOS.Core.Schedules;

namespace Kingdee.BOS.CloudQueue.Client
{
	public class ApmDataLogMqSendClient : AbstractMessageSendClient<ApmDataLogMqSendClient>
	{
		private static volatile ApmDataLogMqSendClient _client;

		/// <summary>
		/// Hides the base GetInstance with its own volatile field, so calling
		/// AbstractMessageSendClient&lt;ApmDataLogMqSendClient&gt;.GetInstance() instead yields a
		/// separate instance.
		/// </summary>
		public static new ApmDataLogMqSendClient GetInstance()
		{
			if (ApmDataLogMqSendClient._client == null)
			{
				lock (typeof(ApmDataLogMqSendClient))
				{
					if (ApmDataLogMqSendClient._client == null)
					{
						ApmDataLogMqSendClient._client = new ApmDataLogMqSendClient();
					}
				}
			}
			return ApmDataLogMqSendClient._client;
		}

		public ApmDataLogMqSendClient() : base("Cloud_DataLog_Send_App", "Cloud_DataLog_Recive_App", "CloudDbServer", "CloudMqSettings.xml")
		{
		}
	}
}
