/*
 * Application names come in send and receive pairs, and a sender addresses the matching receive
 * name, as LogMQSendClient does from AlleTra_Log_Send_App to AlleTra_Log_Recive_App.
 */
namespace Kingdee.BOS.CloudQueue
{
	public class QueueAPPConst
	{
		public const string ALLETRA_WORKFLOW_SEND_APP = "AlleTra_Workflow_Send_App";

		public const string ALLETRA_WORKFLOW_RECIVE_APP = "AlleTra_Workflow_Recive_App";

		public const string ALLETRA_BILLDATACACHE_SEND_APP = "AlleTra_BillDataCache_Send_App";

		public const string ALLETRA_BILLDATACACHE_RECIVE_APP = "AlleTra_BillDataCache_Recive_App";

		public const string ALLETRA_SCHEDULE_SEND_APP = "AlleTra_Schedule_Send_App";

		public const string ALLETRA_SCHEDULE_RECIVE_APP = "AlleTra_Schedule_Recive_App";

		public const string ALLETRA_WEBAPI_SEND_APP = "AlleTra_WebApi_Send_App";

		public const string ALLETRA_WEBAPI_RECIVE_APP = "AlleTra_WebApi_Recive_App";

		public const string ALLETRA_MESSAGE_SEND_APP = "AlleTra_Message_Send_App";

		public const string ALLETRA_MESSAGE_RECIVE_APP = "AlleTra_Message_Recive_App";

		public const string ALLETRA_LOG_SEND_APP = "AlleTra_Log_Send_App";

		public const string ALLETRA_LOG_RECIVE_APP = "AlleTra_Log_Recive_App";

		public const string CloudApmDataLogSendApp = "Cloud_DataLog_Send_App";

		public const string CloudApmDataLogReciveApp = "Cloud_DataLog_Recive_App";

		/// <summary>
		/// These are the server entry name and settings file that the data-log clients read. Those
		/// clients, like the others, pass their own identical literals rather than these constants,
		/// so a change here needs the same change in the client constructors.
		/// </summary>
		public const string CloudDbServerName = "CloudDbServer";

		public const string CloudConfigFileName = "CloudMqSettings.xml";
	}
}
