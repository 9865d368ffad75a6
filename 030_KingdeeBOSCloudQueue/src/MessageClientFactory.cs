/*
 * Picks the workflow receiver and sender by the configured MQModel: the string "MSMQ" selects the
 * local MSMQ clients, and any other value selects the MDS-based ones. GetNew methods build a fresh
 * client on each call. GetSingle and the log, data-log and message getters return per-type shared
 * singletons.
 */
using Kingdee.BOS.CloudQueue.Client;
using Kingdee.BOS.Core.Schedules;
using System;

namespace Kingdee.BOS.CloudQueue
{
	public class MessageClientFactory
	{
		public static IMessageReciveClient<AsyncMessage> GetNewWorkflowMsgReciveClient()
		{
			// Compared as a case-sensitive string with the enum name, so "msmq" or "CLOUDMQ" both
			// fall through to WorkflowMQReceiveClient.
			if (KDConfiguration.Current.MQModel.Equals(Enum_MQModel.MSMQ.ToString()))
			{
				return new WorkflowMSMQReceiveClient();
			}
			return new WorkflowMQReceiveClient();
		}

		public static IMessageSendClient<AsyncMessage> GetNewWorkflowMsgSendClient()
		{
			if (KDConfiguration.Current.MQModel.Equals(Enum_MQModel.MSMQ.ToString()))
			{
				return new WorkflowMSMQSendClient();
			}
			return new WorkflowMQSendClient();
		}

		public static IMessageReciveClient<AsyncMessage> GetSingleWorkflowMsgReciveClient()
		{
			if (KDConfiguration.Current.MQModel.Equals(Enum_MQModel.MSMQ.ToString()))
			{
				return WorkflowMSMQReceiveClient.GetInstance();
			}
			// Static members are per closed generic type, so this is the WorkflowMQReceiveClient
			// singleton, separate from the instances GetNewWorkflowMsgReciveClient returns.
			return AbstractMessageReciveClient<WorkflowMQReceiveClient>.GetInstance();
		}

		public static IMessageSendClient<AsyncMessage> GetSingleWorkflowMsgSendClient()
		{
			if (KDConfiguration.Current.MQModel.Equals(Enum_MQModel.MSMQ.ToString()))
			{
				return WorkflowMSMQSendClient.GetInstance();
			}
			return AbstractMessageSendClient<WorkflowMQSendClient>.GetInstance();
		}

		public static IMessageSendClient<AsyncMessage> GetLogMsgSendClient()
		{
			return AbstractMessageSendClient<LogMQSendClient>.GetInstance();
		}

		public static IMessageReciveClient<AsyncMessage> GetLogMsgReciveClient()
		{
			return AbstractMessageReciveClient<LogMQReciveClient>.GetInstance();
		}

		public static IMessageReciveClient<AsyncMessage> GetApmDataLogReciveClient()
		{
			return AbstractMessageReciveClient<ApmDataLogMqReciveClient>.GetInstance();
		}

		public static IMessageSendClient<AsyncMessage> GetMessageSendClient()
		{
			return AbstractMessageSendClient<MessageSendClient>.GetInstance();
		}
	}
}
